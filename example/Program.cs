/*
 * Runs a round trip through DataConnection against a local MySQL database: creates a table,
 * inserts one row from two binary parameters, then prints the affected row count, last insert id
 * and every stored row.
 */
using System;
using System.Data;

namespace ObdeRa {
	public class Program {

		public static void Main(){
			DataConnection db = new DataConnection("localhost","obdera","obdera","obdera");
			db.NonQ("CREATE TABLE IF NOT EXISTS example (id INT AUTO_INCREMENT PRIMARY KEY, name VARCHAR(50), data BLOB)");
			db.AddBinaryParameter("hello");
			db.AddBinaryParameter(new byte[] {0,1,2,255});
			// The placeholders take the values in the order they were added, so the text goes to
			// name and the bytes to data.
			int rows = db.NonQ("INSERT INTO example (name,data) VALUES (?param1,?param2)");
			Console.WriteLine("Rows affected: "+rows+", last insert id: "+db.GetLastInsertID());
			foreach(DataRow row in db.GetTable("SELECT id,name,data FROM example").Rows){
				// BitConverter prints the blob as dashed hex, for example 00-01-02-FF for the
				// bytes above.
				Console.WriteLine(row["id"]+" "+row["name"]+" "+BitConverter.ToString((byte[])row["data"]));
			}
		}

	}
}
