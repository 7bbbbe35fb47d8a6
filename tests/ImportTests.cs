/*
 * Runs the gConvertV5 importers by reflection against a temporary SQLite file built in the older
 * layout, and checks the results in the database that TestDb opens. Each source table gets three
 * rows, and the third is marked deleted, so most importers are expected to return 2. Separate
 * tests check that a setting already in the target is updated rather than duplicated, that a
 * missing source table counts 0, and that a missing column returns -1 and is written to the error
 * log.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using BaseCode6;
using Mono.Data.Sqlite;
using Xunit;

namespace Appraisals.Tests
{
	public class ImportTests
	{
		/// <summary>
		/// The system columns that begin every table's _fldNames. Replace strips them only because
		/// each list starts with exactly this text.
		/// </summary>
		private const string Sys = "KeyID|IsActive|IsDeleted|IsEdited|Editor|EditDate|";

		/// <summary>
		/// A Version 5 file: each table holds rows 1 and 2, and row 3 marked deleted. Items 1 and 2
		/// belong to appraisal 1; a note shares its contact's KeyID.
		/// </summary>
		private static string MakeVersion5File(string leaveOutTable = "", string leaveOutColumn = "")
		{
			// Starts from the current Appraisals columns and drops the four that the import fills
			// from other source fields or defaults; Contacts_ID and Contacts_KeyID come from
			// Address_Book_ID and Address_Book_KeyID.
			string appraisalFields = string.Join("|", TestDb.Table<objTbl>("Appraisals")._fldNames.Replace(Sys, "").Split('|').Except(new[] { "Contacts_ID", "Contacts_KeyID", "Customer_Name", "Appraisal_Title" }));
			string[][] tables =
			{
				new[] { "System_Settings", "System_Settings_ID|Setting_Value|SystemDate" },
				new[] { "Label_Maker", "Label_Maker_ID|Label_Template" },
				new[] { "File_Attachments", "Parent_KeyID|File_Name" },
				new[] { "Address_Book", "Address_Book_ID|City|State|Contact_Types|Mailing_Address|Email_Address|Our_Company|Contact_Name_1|Company_Name|Phone_Number" },
				new[] { "Sticky_Notes", "Sticky_Notes_ID|Note_Text" },
				new[] { "Appraisals", "Address_Book_ID|Address_Book_KeyID|" + appraisalFields },
				new[] { "Appraisal_Items", TestDb.Table<objTbl>("Appraisal_Items")._fldNames.Replace(Sys, "") }
			};
			// A new file name for each call, so tests and calls never share a source file.
			string file = Path.Combine(Path.GetTempPath(), "version5-" + Guid.NewGuid().ToString("N") + ".db");
			using (SqliteConnection conn = new SqliteConnection("Data Source=" + file + ";Version=3;"))
			{
				conn.Open();
				foreach (string[] table in tables.Where(t => t[0] != leaveOutTable))
				{
					// leaveOutColumn removes one column from every table that has it, so passing
					// "City" leaves Address_Book without City.
					string[] columns = (Sys + table[1]).Split('|').Where(c => c != leaveOutColumn).ToArray();
					new SqliteCommand("CREATE TABLE " + table[0] + " (" + string.Join(", ", columns) + ")", conn).ExecuteNonQuery();
					for (int r = 1; r <= 3; r++)
					{
						// VALUES has no column list, so the parameters @p0, @p1 and so on must
						// follow the column order of the CREATE TABLE above.
						SqliteCommand insert = new SqliteCommand("INSERT INTO " + table[0] + " VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")", conn);
						for (int i = 0; i < columns.Length; i++)
						{
							insert.Parameters.AddWithValue("@p" + i, Value(table[0], columns[i], r));
						}
						insert.ExecuteNonQuery();
					}
				}
			}
			return "Data Source=" + file + ";Version=3;";
		}

		private static object Value(string table, string column, int r)
		{
			switch (column)
			{
				case "KeyID":
					// A note takes its contact's KeyID: note row 1 gets "Address_Book1", the same
					// KeyID as contact row 1.
					return (table == "Sticky_Notes" ? "Address_Book" : table) + r;
				case "IsActive":
					return "Yes";
				case "IsDeleted":
					return r == 3 ? "Yes" : "No";
				case "Address_Book_KeyID":
					return "Address_Book" + r;
				case "Appraisals_KeyID":
					// Every item row points at appraisal 1, so that appraisal has two live items
					// and one deleted item.
					return "Appraisals1";
				case "Contact_Types":
					return "Customer";
				case "Image_1":
				case "Image_2":
					return DBNull.Value;
			}
			if (column.EndsWith("_Date") || column == "SystemDate")
			{
				return "2020-01-0" + r;
			}
			// Number columns get r × 10, so the live rows hold 10 and 20 and the deleted row holds
			// 30.
			if (new[] { "EditDate", "Number_of_Items", "Total_Value", "Invoice_Amount", "Payment_Received_Amount", "Balance_Due_Amount", "Item_Qty", "Item_Value" }.Contains(column))
			{
				return r * 10;
			}
			// Any other column gets its own name plus the row number, for example "City1".
			return column + r;
		}

		private static int Import(string importer, string sourceConnString)
		{
			// Calls the non-public static importer named by the importer argument and returns its
			// count.
			return (int)typeof(gConvertV5).GetMethod(importer, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { sourceConnString });
		}

		private static string Count(string table, string condition)
		{
			return gBase.ReadFieldList(table, "COUNT(*)", condition, "1", false, false)[0].ToString();
		}

		[Fact]
		public void EveryTableIsCopiedWithItsFieldsMapped()
		{
			TestDb.Open();
			string source = MakeVersion5File();
			foreach (string importer in new[] { "ImportSystemSettings", "ImportLabels", "ImportAttachments", "ImportContacts", "ImportSystemNotes" })
			{
				Assert.Equal(2, Import(importer, source));
			}
			// The expected 4 matches the two live appraisals plus the two live items.
			Assert.Equal(4, Import("ImportAppraisals", source));

			Assert.Equal("City1", TestDb.Read("Contacts", "City_Name", "Address_Book1"));
			Assert.Equal("Mailing_Address2", TestDb.Read("Contacts", "Full_Address", "Address_Book2"));
			Assert.Equal("Yes", TestDb.Read("Contacts", "Needs_Attention", "Address_Book1"));
			// The new Contacts_ID is Company_Name, " - ", then Contact_Name_1.
			Assert.Equal("Company_Name1 - Contact_Name_11", TestDb.Read("Contacts", "Contacts_ID", "Address_Book1"));
			Assert.Equal("Address_Book1", TestDb.Read("Appraisals", "Contacts_KeyID", "Appraisals1"));
			Assert.Equal("Address_Book_ID1", TestDb.Read("Appraisals", "Contacts_ID", "Appraisals1"));
			Assert.Equal("Appraisal", TestDb.Read("Appraisals", "Appraisal_Title", "Appraisals2"));
			// The live items' Item_Qty of 10 + 20 gives 30; the deleted item's 30 is not counted.
			// Total_Value adds Item_Value in the same way.
			Assert.Equal("30", TestDb.Read("Appraisals", "Number_of_Items", "Appraisals1"));
			Assert.Equal(30m, decimal.Parse(TestDb.Read("Appraisals", "Total_Value", "Appraisals1")));
			Assert.Equal("2", Count("Appraisal_Items", "Appraisals_KeyID = 'Appraisals1'"));
			// The old Label_Maker_ID ends up at the start of Label_Title, and System_Labels_ID is
			// left empty.
			Assert.Equal("2", Count("System_Labels", "System_Labels_ID = '' AND Label_Title LIKE 'Label_Maker_ID%'"));
			Assert.Equal("2", Count("System_Attachments", "System_Attachments_ID = ''"));
			// The note's Parent_KeyID is the contact's KeyID, because the note shared it in the
			// source.
			Assert.Equal("1", Count("System_Notes", "Parent_KeyID = 'Address_Book1' AND System_Notes_ID = 'Sticky_Notes_ID1'"));
		}

		[Fact]
		public void ASettingAlreadyThereIsUpdatedAndTheRestAdded()
		{
			TestDb.Open();
			TestDb.Add("System_Settings", "System_Settings_ID", "System_Settings_ID1", "Setting_Value", "old", "SystemDate", "2019-05-05");
			Assert.Equal(2, Import("ImportSystemSettings", MakeVersion5File()));
			// The row whose ID matched is overwritten with the source value and has no SystemDate.
			// The count of 2 shows it was updated, not inserted again.
			Assert.Equal("1", Count("System_Settings", "System_Settings_ID = 'System_Settings_ID1' AND Setting_Value = 'Setting_Value1' AND SystemDate IS NULL"));
			Assert.Equal("2", Count("System_Settings", "1 = 1"));
		}

		[Fact]
		public void AMissingTableCountsNothingAndAMissingColumnFails()
		{
			string file = TestDb.Open();
			Assert.Equal(0, Import("ImportLabels", MakeVersion5File("Label_Maker")));
			Assert.Equal(-1, Import("ImportContacts", MakeVersion5File("", "City")));
			// The error log sits in the same folder as the database file that Open returns.
			Assert.Contains("City", File.ReadAllText(Path.Combine(Path.GetDirectoryName(file), "Error_Log.txt")));
		}
	}
}
