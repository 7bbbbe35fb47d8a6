/*
 * Checks the record rules of the appraisal and item tables: the defaults and auto-number of a new
 * record, the fields calculated on save, the validation the page applies, and the recalculation of
 * an appraisal when its items are saved. Each test opens a new database, so the auto-numbers start
 * again from their first value.
 */
using System;
using System.Data;
using BaseCode6;
using Xunit;

namespace Appraisals.Tests
{
	public class RecordTests
	{
		private static string AddAppraisal(string customer)
		{
			return TestDb.Add("Appraisals", "Contacts_ID", customer, "Appraisal_Description", "A ring", "Appraisal_Date", "2026-12-05");
		}

		[Fact]
		public void SavingAnAppraisalFillsItsDefaultsAndCalculations()
		{
			TestDb.Open();
			objAppraisal appraisals = TestDb.Table<objAppraisal>("Appraisals");
			// On an empty table MAX returns null, so Reference_No is the table's start plus one;
			// the expected "100001" means the start is 100000. It is stored as text because the
			// column is a string.
			DataRow row = appraisals.CreateNewRecord(true);
			Assert.Equal("Yes", row["IsActive"]);
			Assert.Equal("Appraisal", row["Appraisal_Title"]);
			Assert.Equal(DateTime.Today, row["Appraisal_Date"]);
			Assert.Equal("100001", row["Reference_No"]);
			row["Contacts_ID"] = "Acme Jewels - Bob Smith";
			row["Appraisal_Description"] = "A ring";
			row["Appraisal_Date"] = new DateTime(2026, 12, 5);
			row["Invoice_Amount"] = 500.00m;
			row["Payment_Received_Amount"] = 200.00m;
			Assert.Equal(1, appraisals.SaveDataRow(ref row, true));

			string keyID = (string)row["KeyID"];
			string date = new DateTime(2026, 12, 5).ToShortDateString();
			Assert.Equal("December", TestDb.Read("Appraisals", "Appraisal_Month", keyID));
			Assert.Equal("2026", TestDb.Read("Appraisals", "Appraisal_Year", keyID));
			Assert.Equal("Acme Jewels", TestDb.Read("Appraisals", "Customer_Name", keyID));
			// Ref_No_Date joins the reference number and the short date with " - ".
			Assert.Equal("100001 - " + date, TestDb.Read("Appraisals", "Ref_No_Date", keyID));
			Assert.Equal(date + " - Acme Jewels (100001)", TestDb.Read("Appraisals", "Appraisals_ID", keyID));
			Assert.Equal("A ring", TestDb.Read("Appraisals", "Invoice_Description", keyID));
			// The balance is the invoice amount minus the payment received: 500 − 200 = 300.
			Assert.Equal(300m, decimal.Parse(TestDb.Read("Appraisals", "Balance_Due_Amount", keyID)));
			// The next number is the saved maximum plus one: 100001 + 1.
			Assert.Equal("100002", appraisals.CreateNewRecord(true)["Reference_No"]);
		}

		[Fact]
		public void ThePageRefusesARecordThatBreaksARule()
		{
			TestDb.Open();
			objAppraisal appraisals = TestDb.Table<objAppraisal>("Appraisals");
			using (fPage page = new fPage(appraisals, true, ""))
			{
				Func<string, string, bool> validWith = (field, value) =>
				{
					// Each check starts from a blank record and fills the two fields the rules
					// need, so only the one field under test can cause a refusal. Passing false
					// stops the validation from prompting.
					page.ShowRecord("");
					page._cFlds.SetFieldValue("Acme - Bob", "Contacts_ID", "");
					page._cFlds.SetFieldValue("A ring", "Appraisal_Description", "");
					page._cFlds.SetFieldValue(value, field, "");
					DataRow row = page.ReadPageRecord();
					return appraisals.ValidateDataRow(ref row, true, false);
				};
				Assert.True(validWith("Invoice_Amount", "500.00"));
				Assert.False(validWith("Contacts_ID", ""));
				// A 51-character title is refused.
				Assert.False(validWith("Appraisal_Title", new string('x', 51)));
				Assert.False(validWith("Invoice_Date", "not a date"));
				Assert.False(validWith("Invoice_Amount", "five hundred"));
			}
		}

		[Fact]
		public void SavingItemsRecalculatesTheirAppraisal()
		{
			TestDb.Open();
			string appraisalKey = AddAppraisal("Acme - Bob");
			objAppraisalItms items = TestDb.Table<objAppraisalItms>("Appraisal_Items");
			DataRow first = items.CreateNewRecord(true);
			// The first item gets number 1 and a quantity of 1 by default.
			Assert.Equal("1", first["Item_No"]);
			Assert.Equal(1, first["Item_Qty"]);
			first["Appraisals_KeyID"] = appraisalKey;
			first["Item_Name"] = "Watch";
			first["Item_Qty"] = 2;
			first["Item_Value"] = 100.00m;
			Assert.Equal(1, items.SaveDataRow(ref first, true));
			string secondKey = TestDb.Add("Appraisal_Items", "Appraisals_KeyID", appraisalKey, "Item_Name", "Ring", "Item_Qty", "1", "Item_Value", "50.50");
			// The ID is the item number and the item name: "2 - Ring".
			Assert.Equal("2 - Ring", TestDb.Read("Appraisal_Items", "Appraisal_Items_ID", secondKey));
			// The count adds the quantities (2 + 1 = 3), while the total adds the item values
			// without multiplying by quantity (100.00 + 50.50). Each item save passes the parent
			// row to the appraisal, which recalculates these totals.
			Assert.Equal("3", TestDb.Read("Appraisals", "Number_of_Items", appraisalKey));
			Assert.Equal(150.50m, decimal.Parse(TestDb.Read("Appraisals", "Total_Value", appraisalKey)));

			// A deleted item drops out of both figures, leaving quantity 1 and total 50.50.
			first["IsDeleted"] = "Yes";
			Assert.Equal(1, items.SaveDataRow(ref first, false));
			Assert.Equal("1", TestDb.Read("Appraisals", "Number_of_Items", appraisalKey));
			Assert.Equal(50.50m, decimal.Parse(TestDb.Read("Appraisals", "Total_Value", appraisalKey)));
		}
	}
}
