using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace BaseCode6
{
	/// <summary>
	/// The current database and the shape of its tables. Every table begins with the system fields
	/// and is created from its table object's design lists.
	/// </summary>
	internal static class mData
	{
		/// <summary>An SQL condition: callers join it to theirs with AND.</summary>
		internal const string FILTER_ACTIVE = "IsActive = 'Yes' AND IsDeleted = 'No'";
		internal const string SystemFields = "KeyID|IsActive|IsDeleted|IsEdited|Editor|EditDate";
		internal static string CurrentConnectionString = "";

		/// <summary>
		/// A DataTable with one column a field, typed as SQLite hands the field's type back.
		/// </summary>
		internal static DataTable CreateEmptyTable(ref string fldNames, ref string fldTypes, string tableName, bool addEmptyRow)
		{
			DataTable tbl = new DataTable(tableName);
			string[] fN = fldNames.Split('|');
			string[] fT = fldTypes.Split('|');
			for (int i = 0; i <= fN.GetUpperBound(0); i++)
			{
				switch (fT[i])
				{
					case "NUMERIC":
						tbl.Columns.Add(fN[i], typeof(decimal));
						break;
					case "INT":
						tbl.Columns.Add(fN[i], typeof(int));
						break;
					case "DATETIME":
						tbl.Columns.Add(fN[i], typeof(DateTime));
						break;
					case "IMAGE":
						tbl.Columns.Add(fN[i], typeof(byte[]));
						break;
					default:
						tbl.Columns.Add(fN[i], typeof(string));
						break;
				}
			}
			return tbl;
		}

		/// <summary>
		/// Lets the user pick a database file, or name a new one when allowNewFile. A source file
		/// (sourceOnly) is only opened: nothing in it is touched and the current database stays.
		/// Otherwise the file gets its missing tables and becomes the current database. Returns the
		/// connection string, also left in connString; "" when cancelled or the file can't be used.
		/// </summary>
		internal static string CreateOrOpenDatabaseByUser(ref string connString, bool allowNewFile, bool sourceOnly)
		{
			connString = "";
			try
			{
				FileDialog dlg = allowNewFile ? new SaveFileDialog { OverwritePrompt = false, Title = "Open or Create a Database" } : (FileDialog)new OpenFileDialog { Title = "Open a Database" };
				using (dlg)
				{
					dlg.Filter = "Database files (*.db)|*.db|All files (*.*)|*.*";
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						connString = sourceOnly ? "Data Source=" + dlg.FileName + ";Version=3;" : OpenDatabase(dlg.FileName);
					}
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
			}
			return connString;
		}

		/// <summary>
		/// Makes dbFile the current database, creating the file and each missing table. Returns
		/// its connection string, or "" when a table could not be created.
		/// </summary>
		internal static string OpenDatabase(string dbFile)
		{
			string connString = "Data Source=" + dbFile + ";Version=3;";
			foreach (string tableName in new[] { gApp._tblAppraisals, gApp._tblAppraisalItems, gApp._tblContacts, gBase._tblSysSettings, gBase._tblSysLabels, gBase._tblSysAttach, gBase._tblSysNotes })
			{
				bool isNew = false;
				objTbl tbl = gBase.ReferenceToTableObject(ref isNew, tableName);
				string[] fN = tbl._fldNames.Split('|');
				string[] fT = tbl._fldTypes.Split('|');
				string[] fL = tbl._fldLengths.Split('|');
				List<string> columns = new List<string>();
				for (int i = 0; i <= fN.GetUpperBound(0); i++)
				{
					columns.Add(fN[i] + " " + (fT[i] == "VARCHAR" ? "VARCHAR(" + fL[i] + ")" : fT[i]) + (fN[i] == "KeyID" ? " PRIMARY KEY" : ""));
				}
				if (gData.ExecuteSql(connString, "CREATE TABLE IF NOT EXISTS " + tableName + " (" + string.Join(", ", columns) + ")") < 0)
				{
					return "";
				}
			}
			CurrentConnectionString = connString;
			return connString;
		}
	}
}
