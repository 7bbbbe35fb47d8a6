/*
 * The Contacts table's design as parallel pipe-separated lists, one entry per field at the same
 * position in every list, set before base.InitializeDesign runs.
 */
namespace BaseCode6
{
	/// <summary>
	/// Layout for the Contacts table: the address book that appraisals take their customers and insurers from (by Contact_Type).
	/// </summary>
	internal class objContacts : objTbl
	{
		internal override void InitializeDesign()
		{
			_tableName = gApp._tblContacts;
			_fldNames = "KeyID|IsActive|IsDeleted|IsEdited|Editor|EditDate|Contacts_ID|Contact_Type|Company_Name|Primary_Contact|Full_Address|City_Name|State_Name|Country_State|Main_Email_Address|Phone_Number|Is_Our_Company|Needs_Attention|Sales_Tax_Exempt|Sales_Tax_No|Finance_Terms|Customer_Year|Discount_Rate_1|Discount_Rate_2|Commission_Rate_1|Commission_Rate_2|Contact_Links|Contact_Age|Contact_Birthday|Contact_Next_Birthday|Alternate_Billing_ID|Alternate_Billing_KeyID|Alternate_Billing_Address|Copy_Tag|Image_1";
			_fldLabels = "System Key|Record Is Active|Marked for Deletion|Is Edited|Last Editor|Last Edited On|Contact ID|Contact Type|Company Name|Primary Contact|Full Address|City / State|||Email Address|Phone Number|||||||||||||||||||";
			_fldTypes = "VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|NUMERIC|VARCHAR|VARCHAR|VARCHAR|VARCHAR|TEXT|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|NUMERIC|NUMERIC|NUMERIC|NUMERIC|INT|INT|DATETIME|DATETIME|VARCHAR|VARCHAR|TEXT|VARCHAR|IMAGE";
			_fldLengths = "100|4|4|4|50|0|255|100|100|100|0|50|50|50|100|50|4|4|4|50|50|20|0|0|0|0|0|0|0|0|255|100|0|50|0";
			_fldFormats = "sys|sys|sys|sys|sys|sys|||||||||||||||||n2|n2|n2|n2|n0|n0|d|d|||||";
			// Only Company_Name is required, so a record with it blank is refused on save.
			_fldRequired = "||||||||x||||||||||||||||||||||||||";
			// Contact_Type has no visible control, so it keeps its value in ctrlFlds' plain value
			// store.
			_fldVisible = "|x|x||||x|x|x|x|x|x|x||x|x|||||||||||||||||||";
			_fldCalcs = "|@DEFAULT(Yes)|@DEFAULT(No)|@DEFAULT(Yes)|@EDITOR|@EDITDATENUM|@TEXT([Company_Name] - [Primary_Contact])||||||||||||||||||||||||||||";
			// "txt-mm" gives Full_Address a multiline box of 22 + 20 × (6 − 4) = 62 pixels;
			// "cbo-add" is a combo without the "..." button.
			_fldControls = "txt|chktxt|chktxt|txt|txt|txt|txt-ro|cbo-add|txt|txt|txt-mm|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt|txt";
			// "+1" on City_Name puts State_Name on the same row under the "City / State" label.
			_fldGroups = "|||||||||||+1|||||||||||||||||||||||";
			base.InitializeDesign();
		}
	}
}
