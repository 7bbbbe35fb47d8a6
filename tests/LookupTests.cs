/*
 * Drives objAppraisal's RunToolsOption against an open fPage on a new test database, then reads
 * the page fields, the combo lists and the stored rows. The tests cover the customer and insurer
 * lists filtered by contact type, the keys and addresses copied from a chosen contact, a contact
 * created through the editor dialog, the item names brought back in line with the appraisal, the
 * customer's sticky note, and a colour kept for one field value. TestDb.OnNextDialog registers
 * code that runs inside the next dialog the call opens.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using BaseCode6;
using Xunit;

namespace Appraisals.Tests
{
	public class LookupTests
	{
		[Fact]
		public void CustomerAndInsurerListTheirOwnContactsAndKeepTheirKeysApart()
		{
			TestDb.Open();
			string customer = TestDb.Add("Contacts", "Company_Name", "Acme", "Primary_Contact", "Ann", "Contact_Type", "Customer", "Full_Address", "1 Main St");
			string insurer = TestDb.Add("Contacts", "Company_Name", "Shield", "Primary_Contact", "Sam", "Contact_Type", "Insurer", "Full_Address", "9 Side Rd");
			// "Both" holds both types, so it appears in both lists; "Gone" is inactive, so it
			// appears in neither.
			TestDb.Add("Contacts", "Company_Name", "Both", "Primary_Contact", "Bo", "Contact_Type", "Customer, Insurer");
			TestDb.Add("Contacts", "Company_Name", "Gone", "Primary_Contact", "Gil", "Contact_Type", "Customer", "IsActive", "No");
			objAppraisal appraisals = TestDb.Table<objAppraisal>("Appraisals");
			using (fPage page = new fPage(appraisals, true, ""))
			{
				ctrlFlds fields = page._cFlds;
				// Entries read "Company - Contact", sorted, with a blank entry first.
				Assert.Equal(new[] { "", "Acme - Ann", "Both - Bo" }, ((ComboBox)fields._ctrls["Contacts_ID"]).Items.Cast<string>());
				Assert.Equal(new[] { "", "Both - Bo", "Shield - Sam" }, ((ComboBox)fields._ctrls["InsurerID"]).Items.Cast<string>());

				appraisals.RunToolsOption("Contacts_ID", "", "Acme - Ann", 200, page._keyID);
				appraisals.RunToolsOption("InsurerID", "", "Shield - Sam", 200, page._keyID);
				Assert.Equal(customer, fields.GetFieldValue("Contacts_KeyID"));
				Assert.Equal("1 Main St", fields.GetFieldValue("Customer_Address"));
				Assert.Equal(insurer, fields.GetFieldValue("InsurerKeyID"));
				Assert.Equal("9 Side Rd", fields.GetFieldValue("Insurer_Address"));

				// Clearing the insurer empties only the insurer's key and leaves the customer's
				// key alone.
				appraisals.RunToolsOption("InsurerID", "", "", 200, page._keyID);
				Assert.Equal("", fields.GetFieldValue("InsurerKeyID"));
				Assert.Equal(customer, fields.GetFieldValue("Contacts_KeyID"));

				// Fills the contact editor that the next call opens and saves it; the new contact
				// becomes the appraisal's insurer.
				TestDb.OnNextDialog(editor =>
				{
					ctrlFlds contact = ((fPage)editor)._cFlds;
					contact.SetFieldValue("Nord", "Company_Name", "");
					contact.SetFieldValue("Nia", "Primary_Contact", "");
					contact.SetFieldValue("Insurer", "Contact_Type", "");
					TestDb.Click(editor, "Save");
				});
				appraisals.RunToolsOption("InsurerID", "", "", 400, page._keyID);
				Assert.Equal("Nord", TestDb.Read("Contacts", "Company_Name", fields.GetFieldValue("InsurerKeyID")));
				Assert.Equal(customer, fields.GetFieldValue("Contacts_KeyID"));
			}
		}

		[Fact]
		public void UpdateAppraisalsIDNamesRenamesTheItems()
		{
			TestDb.Open();
			objAppraisal appraisals = TestDb.Table<objAppraisal>("Appraisals");
			string appraisalKey = TestDb.Add("Appraisals", "Contacts_ID", "Acme - Ann", "Appraisal_Description", "Rings");
			// The item copies the appraisal's current Appraisals_ID when it is added, so it keeps
			// the old customer's name after the rename below.
			string itemKey = TestDb.Add("Appraisal_Items", "Appraisals_KeyID", appraisalKey, "Appraisals_ID", TestDb.Read("Appraisals", "Appraisals_ID", appraisalKey), "Item_Name", "Ring");
			var appraisal = appraisals.ReadDataRowByFilter("KeyID = @p0", appraisalKey);
			appraisal["Contacts_ID"] = "Zenith - Zoe";
			Assert.Equal(1, appraisals.SaveDataRow(ref appraisal, false));
			Assert.Contains("Acme", TestDb.Read("Appraisal_Items", "Appraisals_ID", itemKey));

			// The option is picked by its button text and given the appraisal's key rather than a
			// field.
			appraisals.RunToolsOption("", "Update Appraisals_ID Names", "", 0, appraisalKey);
			Assert.Equal(TestDb.Read("Appraisals", "Appraisals_ID", appraisalKey), TestDb.Read("Appraisal_Items", "Appraisals_ID", itemKey));
			Assert.Contains("Zenith", TestDb.Read("Appraisal_Items", "Appraisals_ID", itemKey));
		}

		[Fact]
		public void TheCustomersStickyNoteIsSavedAndReadBack()
		{
			TestDb.Open();
			string customer = TestDb.Add("Contacts", "Company_Name", "Acme", "Primary_Contact", "Ann", "Contact_Type", "Customer");
			objAppraisal appraisals = TestDb.Table<objAppraisal>("Appraisals");
			using (fPage page = new fPage(appraisals, true, ""))
			{
				appraisals.RunToolsOption("Contacts_ID", "", "Acme - Ann", 200, page._keyID);
				TestDb.OnNextDialog(note =>
				{
					note.Controls.OfType<TextBox>().Single().Text = "Prefers morning calls";
					TestDb.Click(note, "OK");
				});
				// The first call opens the note dialog and saves the text; the second call, below,
				// must show the same text again.
				appraisals.RunToolsOption("", "Sticky Notes", "", 0, page._keyID);

				string shown = null;
				TestDb.OnNextDialog(note =>
				{
					shown = note.Controls.OfType<TextBox>().Single().Text;
					note.Close();
				});
				appraisals.RunToolsOption("", "Sticky Notes", "", 0, page._keyID);
				Assert.Equal("Prefers morning calls", shown);
			}
			// The note is stored against the customer's KeyID, not the appraisal's.
			Assert.Equal(customer, gBase.ReadFieldValueByKey("System_Notes", "Parent_KeyID", gBase.ReadKeyByNavigatorValue("System_Notes", "Note_Text", "Prefers morning calls", false), false));
		}

		[Fact]
		public void AColourPickedForAValueShowsOnEveryRecordHoldingIt()
		{
			TestDb.Open();
			string first = TestDb.Add("Appraisals", "Contacts_ID", "Acme - Ann", "Appraised_By", "Jane");
			string second = TestDb.Add("Appraisals", "Contacts_ID", "Acme - Ann", "Appraised_By", "Jane");
			string other = TestDb.Add("Appraisals", "Contacts_ID", "Acme - Ann", "Appraised_By", "Bob");
			objAppraisal appraisals = TestDb.Table<objAppraisal>("Appraisals");
			using (fPage page = new fPage(appraisals, true, first))
			{
				Control appraisedBy = page._cFlds._ctrls["Appraised_By"];
				Color plain = appraisedBy.BackColor;
				TestDb.OnNextDialog(dialog => TestDb.Click(dialog, "OK"));
				// Choosing OK keeps a colour for the value "Jane". The page then colours the field
				// on every record that holds that value and keeps the plain colour elsewhere.
				appraisals.RunToolsOption("Appraised_By", "", "Jane", 800, first);
				Color picked = appraisedBy.BackColor;
				Assert.NotEqual(plain, picked);
				page.ShowRecord(other);
				Assert.Equal(plain, appraisedBy.BackColor);
				page.ShowRecord(second);
				Assert.Equal(picked, appraisedBy.BackColor);
			}
		}
	}
}
