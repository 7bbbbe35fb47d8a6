using System;
using System.IO;
using Mono.Data.Sqlite;

namespace BaseCode6
{
	/// <summary>
	/// The error log: a text file, Error_Log.txt, beside the current database. Nothing here shows a
	/// message box, so a caller may log and go on.
	/// </summary>
	internal static class gLogs
	{
		internal static void WriteToLog(ref Exception ex, bool writeStackTrace = true, string extraInfo = "")
		{
			try
			{
				string dbFile = mData.CurrentConnectionString.Length > 0 ? new SqliteConnectionStringBuilder(mData.CurrentConnectionString).DataSource : "";
				string folder = dbFile.Length > 0 ? Path.GetDirectoryName(Path.GetFullPath(dbFile)) : Environment.CurrentDirectory;
				string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + ex.Message + (extraInfo.Length > 0 ? "  [" + extraInfo + "]" : "") + Environment.NewLine;
				if (writeStackTrace)
				{
					text += ex.StackTrace + Environment.NewLine;
				}
				File.AppendAllText(Path.Combine(folder, "Error_Log.txt"), text);
			}
			catch (Exception)
			{
				// the log itself could not be written: there is nowhere left to report it
			}
		}
	}
}
