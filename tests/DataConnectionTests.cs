/*
 * Integration tests for DataConnection on a live local MySQL database. xUnit builds a new instance
 * for each test, and the constructor drops and recreates the items table, so every test starts
 * empty with ids counting from 1. Tests queue binary parameters, run commands, then check rows,
 * ids and adapter settings.
 */
using System;
using System.Data;
using MySql.Data.MySqlClient;
using Xunit;

namespace ObdeRa {
	public class DataConnectionTests {

		private DataConnection db = new DataConnection("localhost","obdera","obdera","obdera");

		public DataConnectionTests(){
			db.NonQ("DROP TABLE IF EXISTS items");
			db.NonQ("CREATE TABLE items (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(50), data BLOB)");
		}

		[Fact]
		public void NonQReturnsRowsAffected(){
			Assert.Equal(1,db.NonQ("INSERT INTO items (name) VALUES ('a')"));
			db.NonQ("INSERT INTO items (name) VALUES ('b')");
			// Both rows change to 'c', so the UPDATE reports two affected rows.
			Assert.Equal(2,db.NonQ("UPDATE items SET name='c'"));
		}

		[Fact]
		public void GetTableReturnsBinaryParameters(){
			byte[] bytes = new byte[] {0,1,2,255};
			db.AddBinaryParameter("text");
			db.AddBinaryParameter(bytes);
			db.NonQ("INSERT INTO items (name,data) VALUES (?param1,?param2)");
			DataTable table = db.GetTable("SELECT name,data FROM items");
			Assert.Equal("text",table.Rows[0]["name"]);
			Assert.Equal(bytes,(byte[])table.Rows[0]["data"]);
		}

		[Fact]
		public void ParametersApplyToNextCommandOnly(){
			db.AddBinaryParameter("a");
			db.AddBinaryParameter(new byte[] {1});
			db.NonQ("INSERT INTO items (name,data) VALUES (?param1,?param2)");
			db.NonQ("INSERT INTO items (name) VALUES ('b')");
			db.AddBinaryParameter("a");
			// The query fails on the missing table; the test expects its queued "a" to be dropped,
			// so the next query binds only "b".
			Assert.Throws<MySqlException>(() => db.GetTable("SELECT id FROM missing WHERE name=?param1"));
			db.AddBinaryParameter("b");
			DataTable table = db.GetTable("SELECT id FROM items WHERE name=?param1");
			Assert.Single(table.Rows);
			// Row 'a' took id 1 and row 'b' id 2.
			Assert.Equal(2,Convert.ToInt32(table.Rows[0]["id"]));
		}

		[Fact]
		public void GetLastInsertIDGivesSuccessiveIds(){
			db.NonQ("INSERT INTO items (name) VALUES ('a')");
			int first = db.GetLastInsertID();
			db.NonQ("INSERT INTO items (name) VALUES ('b')");
			db.NonQ("UPDATE items SET name='c'");
			// The pool drops idle connections, so the next command may run on a fresh one.
			MySqlConnection.ClearAllPools();
			Assert.Equal(1,first);
			// The expected id is the second insert's, so neither the UPDATE nor the fresh
			// connection may change it.
			Assert.Equal(2,db.GetLastInsertID());
		}

		[Fact]
		public void CreateNewAdapterFillsFromSelect(){
			db.NonQ("INSERT INTO items (name) VALUES ('a')");
			// The command brings its own connection, built from the same credentials the class is
			// given.
			MySqlCommand cmd = new MySqlCommand("SELECT name FROM items",new MySqlConnection("Server=localhost;Database=obdera;User ID=obdera;Password=obdera"));
			MySqlDataAdapter adapter = db.CreateNewAdapter(cmd);
			DataTable table = new DataTable();
			adapter.Fill(table);
			// The adapter is expected to set the select command's timeout to 100000 seconds.
			Assert.Equal(100000,adapter.SelectCommand.CommandTimeout);
			Assert.Equal("a",table.Rows[0]["name"]);
		}

	}
}
