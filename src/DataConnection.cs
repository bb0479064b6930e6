using System;
using System.Data;
using System.Data.Odbc;
using System.Xml.Serialization;
using System.Collections;
using System.Windows.Forms;
using MySql.Data.MySqlClient;

namespace ObdeRa {
	public class DataConnection {

		private string serverName = "";
		private string databaseName = "";
		private string mysqlUserName = "";
		private string mysqlPassword = "";
		private ArrayList parameters = new ArrayList();
		private long lastInsertID = 0;


		//Constructors-------------------------------------------------------------------
		public DataConnection(string pServerName,string pDatabaseName,string pMysqlUserName,string pMysqlPassword){
			serverName=pServerName;
			databaseName=pDatabaseName;
			mysqlUserName=pMysqlUserName;
			mysqlPassword=pMysqlPassword;
		} 

		public void AddBinaryParameter(Object parameter){
			parameters.Add(parameter);
		}

		/// <summary>
		/// Values queued by AddBinaryParameter are bound as ?param1, ?param2 and so on, in the
		/// order they were added, so the SQL must use those names. With three queued values the
		/// names run up to ?param3.
		/// </summary>
		private void Prepare(MySqlCommand cmd){
			if(parameters.Count>0){
				for(int i=0;i<parameters.Count;i++){
					cmd.Parameters.AddWithValue("?param"+(i+1),parameters[i]);
				}
				// The queue is cleared after binding, so the values apply to the next command
				// only, even when preparing it fails. With nothing queued, the command runs unprepared.
				parameters.Clear();
				cmd.Prepare();
			}
		}

		///<summary>Gets a new adapter with the select command specified.</summary>
		public MySqlDataAdapter CreateNewAdapter(MySqlCommand cmd) {
			// An adapter built from a command has only its SelectCommand set, so the other null
			// checks normally skip. The timeout of 100000 is in seconds.
			MySqlDataAdapter adapter=new MySqlDataAdapter(cmd);
			if(adapter.InsertCommand!=null){
				adapter.InsertCommand.CommandTimeout=100000;
			}
			if(adapter.SelectCommand!=null){
				adapter.SelectCommand.CommandTimeout=100000;
			}
			if(adapter.UpdateCommand!=null){
				adapter.UpdateCommand.CommandTimeout=100000;
			}
			return adapter;
		}

		public DataTable GetTable(string command) {
			//the code below is all highly fragile, so use caution
			string connectionString = "Server=" + serverName + ";Database=" + databaseName + ";User ID=" + mysqlUserName + ";Password=" + mysqlPassword + ";CharSet=utf8";
			MySqlConnection myCon;
			myCon = new MySqlConnection(connectionString);
			MySqlCommand myCom;
			myCom = new MySqlCommand(command);
			myCom.Connection = myCon;
			MySqlDataAdapter adapter = CreateNewAdapter(myCom);
			myCon.Open();
			try{
				// Prepare comes after Open because preparing a command needs an open connection.
				Prepare(myCom);
				DataTable table = new DataTable();
				adapter.Fill(table);
				return table;
			}finally{
				myCom.Dispose();
				myCon.Close();
				adapter.Dispose();
				myCon.Dispose();
			}
		}

		/// <summary>Used for example to execute an Update. Returns the number of rows affected.</summary>
		public int NonQ(string commands) {
			//the code below is all highly fragile, so use caution
			string connectionString = "Server=" + serverName + ";Database=" + databaseName + ";User ID=" + mysqlUserName + ";Password=" + mysqlPassword + ";CharSet=utf8";
			MySqlConnection myCon;
			myCon = new MySqlConnection(connectionString);
			MySqlCommand myCom;
			myCom = new MySqlCommand(commands);
			myCom.Connection = myCon;
			MySqlDataAdapter adapter = CreateNewAdapter(myCom);
			myCon.Open();
			try{
				Prepare(myCom);
				int retVal = myCom.ExecuteNonQuery();
				// Like LAST_INSERT_ID, kept until a later statement generates an id.
				if(myCom.LastInsertedId>0){
					lastInsertID=myCom.LastInsertedId;
				}
				return retVal;
			}finally{
				myCom.Dispose();
				myCon.Close();
				adapter.Dispose();
				myCon.Dispose();
			}
		}
		public int GetLastInsertID() {
			// Each command runs on a connection of its own, so the id of the last insert done
			// through NonQ is kept here rather than read back with LAST_INSERT_ID.
			return Convert.ToInt32(lastInsertID);
		}

	}


}
