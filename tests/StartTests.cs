/*
 * Checks that a fresh database file gets each table with the columns its table object lists, and
 * that a saved contact survives reopening the file.
 */
using BaseCode6;
using Mono.Data.Sqlite;
using Xunit;

namespace Appraisals.Tests
{
	public class StartTests
	{
		[Fact]
		public void OpeningANewFileCreatesTheSevenTablesWithTheirColumns()
		{
			string file = TestDb.Open();
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + file + ";Version=3;"))
			{
				conn.Open();
				foreach (string table in new[] { "Appraisals", "Appraisal_Items", "Contacts", "System_Settings", "System_Labels", "System_Attachments", "System_Notes" })
				{
					// The column names are joined with '|' so they can be compared with the table
					// object's _fldNames string.
					SqliteCommand cmd = new SqliteCommand("SELECT group_concat(name, '|') FROM pragma_table_info('" + table + "')", conn);
					Assert.Equal(TestDb.Table<objTbl>(table)._fldNames, cmd.ExecuteScalar());
				}
			}
			string keyID = TestDb.Add("Contacts", "Company_Name", "Acme");
			// Reopening the same file must succeed and keep the row saved above.
			Assert.NotEqual("", mData.OpenDatabase(file));
			Assert.Equal("Acme", TestDb.Read("Contacts", "Company_Name", keyID));
		}
	}
}
