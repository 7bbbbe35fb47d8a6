using System;
using System.Data;
using Mono.Data.Sqlite;

namespace BaseCode6
{
	/// <summary>
	/// Reads and writes a database file. Values reach the SQL as parameters @p0, @p1, ... in the
	/// order they are handed in.
	/// </summary>
	internal static class gData
	{
		/// <summary>
		/// The rows of sql as a DataTable named tableName, or null when the query fails (a missing
		/// table or column, say); the failure is logged with logNote.
		/// </summary>
		internal static DataTable ReadDataTable(string connString, string sql, string logNote, string tableName, params object[] args)
		{
			try
			{
				using (SqliteConnection conn = new SqliteConnection(connString))
				using (SqliteDataAdapter adapter = new SqliteDataAdapter(NewCommand(conn, sql, args)))
				{
					DataTable tbl = new DataTable(tableName);
					adapter.Fill(tbl);
					return tbl;
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, logNote.Length > 0 ? logNote : sql);
				return null;
			}
		}

		/// <summary>
		/// Runs a statement and returns the rows it changed, or -1 when it fails.
		/// </summary>
		internal static int ExecuteSql(string connString, string sql, params object[] args)
		{
			try
			{
				using (SqliteConnection conn = new SqliteConnection(connString))
				using (SqliteCommand cmd = NewCommand(conn, sql, args))
				{
					conn.Open();
					return cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex, true, sql);
				return -1;
			}
		}

		private static SqliteCommand NewCommand(SqliteConnection conn, string sql, object[] args)
		{
			SqliteCommand cmd = new SqliteCommand(sql, conn);
			for (int i = 0; i < args.Length; i++)
			{
				cmd.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
			}
			return cmd;
		}
	}
}
