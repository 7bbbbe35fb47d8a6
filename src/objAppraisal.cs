/*
 * Describes the Appraisals table to the shared objTbl framework and handles its form actions. The
 * constructor fills private design strings, and InitializeDesign copies them into the inherited
 * fields and builds an empty table once. FillLists walks the control list and, for each combo
 * marked cbo-refresh, calls RunToolsOption with action 300 to load contact choices. RunToolsOption
 * resolves customer and insurer lookups into their key and address fields, opens the contact
 * editor, and handles the two option-button captions. ParentChildRecordSaved recalculates the
 * appraisal after an item row is saved.
 */
using System;
using System.Collections;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Data;
using DataReports;
using DataReports.EventTypes;
using LorsaRix.Common;
using LorsaRix.Common.GuiTools;
using LorsaRix.Common.Tools;
using LorsaRix.Common.Clipboard;
using LorsaRix.Common.Images;
using LorsaRix.Common.Zip;

namespace BaseCode6
{
	internal class objAppraisal : objTbl
	{
		/// <summary>
		/// Design settings, one string per setting; the list-valued ones are pipe-separated with
		/// one segment per field in _fldNamesEx order, so FillLists can index the control list and
		/// the name list by the same position. InitializeDesign is the only reader, copying each
		/// into its inherited counterpart.
		/// </summary>
		private string _tableNameEx;
		private string _fldNamesEx;
		private string _fldLabelsEx;
		private string _fldTypesEx;
		private string _fldLengthsEx;
		private string _fldFormatsEx;
		private string _fldRequiredEx;
		private string _fldVisibleEx;
		private string _fldCalcsEx;
		private string _fldControlsEx;
		private string _fldButtonsEx;
		private string _fldWidthsEx;
		private string _fldGroupsEx;
		private string _fldSectionsEx;
		private string _navigatorFldEx;
		private string _copyFieldEx;
		private string _dupCheckFldEx;
		private string _colorFldEx;
		private string _colorFieldsEx;
		private string _autoNumFieldEx;
		private int _autoNumStartEx;
		private string _column2FieldEx;
		private string _crossLinkFldEx;
		private string _defSortEx;
		private string _defLabelTemplateEx;
		private string _formTitleEx;
		private int _defaultColumnWidthEx;
		private int _defaultColumnWidthEx2;
		private string _filterFieldsEx;
		private string _typeAheadFieldsEx;
		private string _storageFolderSettingEx;
		private string _storageFieldEx;
		private string _parentTableEx;
		private string _parentKeyFldEx;
		private string _parentNavFldEx;
		private string _childTablesEx;
		private string _optionBtnsEx;
		private string _optionSheetBtnsEx;
		private string _newItemOptionsEx;

		public objAppraisal()
		{
			_tableNameEx = "Appraisals";
			// The parallel lists below line up with this one by position: Contacts_ID is segment
			// 7, labelled Customer ID, typed VARCHAR of length 255, with a cbo-refresh control.
			// Adding a field means adding a segment at the same place in every list.
			_fldNamesEx = "KeyID|IsActive|IsDeleted|IsEdited|Editor|EditDate|Contacts_ID|InsurerID|Customer_Address|Insurer_Address|Appraisal_Description|Appraisal_Title|Reference_No|Number_of_Items|Total_Value|Appraised_By|Appraisal_Date|Appraisal_Month|Appraisal_Year|Comments|Invoice_Date|Invoice_Amount|Invoice_Description|Payment_Received_Date|Payment_Received_Amount|Balance_Due_Amount|Contacts_KeyID|InsurerKeyID|Ref_No_Date|Customer_Name|Appraisals_ID";
			_fldLabelsEx = "System Key|Record Is Active|Marked for Deletion|Is Edited|Last Editor|Last Edited On|Customer ID|Insured By|Cust / Ins. Address||Description|Appraisal Title|Ref No / Count / Value|||Appraised By / Date||Appraisal Month|Appraisal Year|Comments|Date Invoiced / Amount||Invoice Description|Date Pymt. Rec'd / Amt / Due|||Contacts KeyID|Insurer KeyID|Ref No. / Date|Customer Name|Appraisals ID";
			_fldTypesEx = "VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|NUMERIC|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|INT|NUMERIC|VARCHAR|DATETIME|VARCHAR|VARCHAR|TEXT|DATETIME|NUMERIC|VARCHAR|DATETIME|NUMERIC|NUMERIC|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR";
			_fldLengthsEx = "100|4|4|4|50|0|255|255|255|255|255|50|50|0|0|100|0|20|20|0|0|0|255|0|0|0|50|50|100|100|255";
			_fldFormatsEx = "sys|sys|sys|sys|sys|sys||||||||n0|n2||d||||d|n2||d|n2|n2|||||";
			_fldRequiredEx = "||||||x||||x||||||x||||||||||||||";
			_fldVisibleEx = "|x|x||||x|x|x|x|x|x|x|x|x|x|x|g|g|x|x|x|x|x|x|x|||||";
			// Number_of_Items and Total_Value carry SELECT SUM queries over Item_Qty and
			// Item_Value of Appraisal_Items rows whose Appraisals_KeyID matches this record's
			// KeyID and that are not marked deleted, so these totals only move when child rows
			// change.
			_fldCalcsEx = "|@DEFAULT(Yes)|@DEFAULT(No)|@DEFAULT(Yes)|@EDITOR|@EDITDATENUM||||||@DEFAULT(Appraisal)||SELECT SUM(Item_Qty) AS Results FROM Appraisal_Items WHERE Appraisals_KeyID = '[KeyID]' AND IsDeleted = 'No'|SELECT SUM(Item_Value) AS Results FROM Appraisal_Items WHERE Appraisals_KeyID = '[KeyID]' AND IsDeleted = 'No'||@TODAY|@MONTHTEXT([Appraisal_Date])|@YEAR([Appraisal_Date])||||@IF([Invoice_Description] = '' ! [Appraisal_Description] ! [Invoice_Description])|||@NUMBER2([Invoice_Amount] - [Payment_Received_Amount])|||@TEXT([Reference_No] - [Appraisal_Date])|@LEFTDASH([Contacts_ID])|@TEXT([Appraisal_Date] - [Customer_Name] ([Reference_No]))";
			// Contacts_ID and InsurerID (segments 7 and 8) are the cbo-refresh controls, which is
			// what makes FillLists load their choices through action 300.
			_fldControlsEx = "txt|chktxt|chktxt|txt|txt|txt|cbo-refresh|cbo-refresh|txt-mm|txt-mm|txt-mm|txt|txt-ro|txt-ro|txt-ro|txt|txt|txt|txt|txt-m|txt|txt|txt-m|txt|txt|txt-ro|txt|txt|txt||txt";
			_fldButtonsEx = "||||||||||||||||||||||||||||||";
			_fldWidthsEx = "1|1|1|1|1|0.5|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1|1||1";
			_fldGroupsEx = "|1+|||||||+1||||+2|||+1|||||+1|||+2|||||||";
			_fldSectionsEx = "||||||||||||||||||||Customer Invoicing Information-@byg||||||||||";
			// Navigator, copy and duplicate-check fields, the default sort and the label template
			// all derive from the table name, so here they resolve to Appraisals_ID,
			// "Appraisals_ID ASC" and "[Appraisals_ID]".
			_navigatorFldEx = _tableNameEx + "_ID";
			_copyFieldEx = _tableNameEx + "_ID";
			_dupCheckFldEx = _tableNameEx + "_ID";
			_colorFldEx = "IsActive";
			_colorFieldsEx = "IsActive|Appraised_By|Appraisal_Month|Appraisal_Year";
			// Reference_No is auto-numbered from 100000 and is also the second-column field.
			_autoNumFieldEx = "Reference_No";
			_autoNumStartEx = 100000;
			_column2FieldEx = "Reference_No";
			_crossLinkFldEx = "";
			_defSortEx = _tableNameEx + "_ID ASC";
			_defLabelTemplateEx = "[" + _tableNameEx + "_ID]";
			// Only underscores are replaced; "Appraisals" has none, so the title stays
			// "Appraisals".
			_formTitleEx = _tableNameEx.Replace("_", " ");
			_defaultColumnWidthEx = 320;
			_defaultColumnWidthEx2 = 280;
			_filterFieldsEx = "IsActive|Contacts_ID|InsurerID|Appraisal_Month|Appraisal_Year|Appraised_By|Appraisal_Date|Invoice_Date";
			_typeAheadFieldsEx = "";
			_storageFolderSettingEx = "";
			_storageFieldEx = "";
			_parentTableEx = "";
			// These parent key and navigator names are the link columns of the Appraisal_Items
			// rows named in _childTablesEx, even though this table has no parent table of its own.
			_parentKeyFldEx = "Appraisals_KeyID";
			_parentNavFldEx = "Appraisals_ID";
			_childTablesEx = "Appraisal_Items";
			// The update caption is built from _navigatorFldEx, the same value RunToolsOption uses
			// in its caption comparison, so both follow the table name.
			_optionBtnsEx = "Sticky Notes//|-|Update " + _navigatorFldEx + " Names+";
			_optionSheetBtnsEx = _optionBtnsEx;
			_newItemOptionsEx = "";
		}

		/// <summary>
		/// Must run before FillLists and ValidateDataRow, because FillLists splits the inherited
		/// _fldNames and _fldControls and ValidateDataRow passes the inherited lists on.
		/// </summary>
		internal override void InitializeDesign()
		{
			try
			{
				_tableName = _tableNameEx;
				_fldNames = _fldNamesEx;
				_fldLabels = _fldLabelsEx;
				_fldTypes = _fldTypesEx;
				_fldLengths = _fldLengthsEx;
				_fldFormats = _fldFormatsEx;
				_fldRequired = _fldRequiredEx;
				_fldVisible = _fldVisibleEx;
				_fldCalcs = _fldCalcsEx;
				_fldControls = _fldControlsEx;
				_fldButtons = _fldButtonsEx;
				_fldWidths = _fldWidthsEx;
				_fldGroups = _fldGroupsEx;
				_fldSections = _fldSectionsEx;
				_navigatorFld = _navigatorFldEx;
				_copyField = _copyFieldEx;
				_dupCheckFld = _dupCheckFldEx;
				_colorFld = _colorFldEx;
				_colorFields = _colorFieldsEx;
				_autoNumField = _autoNumFieldEx;
				_autoNumStart = _autoNumStartEx;
				_column2Field = _column2FieldEx;
				_defSort = _defSortEx;
				_defLabelTemplate = _defLabelTemplateEx;
				_formTitle = _formTitleEx;
				_defaultColumnWidth = _defaultColumnWidthEx;
				_defaultColumnWidth2 = _defaultColumnWidthEx2;
				_filterFields = _filterFieldsEx;
				_crossLinkFld = _crossLinkFldEx;
				_parentTable = _parentTableEx;
				_parentKeyFld = _parentKeyFldEx;
				_parentNavFld = _parentNavFldEx;
				_childTables = _childTablesEx;
				_optionBtns = _optionBtnsEx;
				_optionSheetBtns = _optionSheetBtnsEx;
				_newItemOptions = _newItemOptionsEx;
				_storageFolderSetting = _storageFolderSettingEx;
				_storageField = _storageFieldEx;
				_typeAheadFields = _typeAheadFieldsEx;
				// The empty table is built from the field names and types only while _newTbl is
				// null; later calls reuse the existing one.
				if (_newTbl == null)
				{
					_newTbl = mData.CreateEmptyTable(ref _fldNames, ref _fldTypes, _tableName, false);
				}
			}
			catch (Exception ex)
			{
				// Failures are logged and swallowed, so a partly copied design can remain and
				// callers get no signal.
				ProjectData.SetProjectError(ex);
				gLogs.WriteToLog(ref ex, true, "");
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// This table uses the shared current connection string rather than one of its own.
		/// </summary>
		internal override string ActiveConnection()
		{
			return mData.CurrentConnectionString;
		}

		/// <summary>
		/// Closing only resets the Visual Basic project error state; nothing is released here.
		/// </summary>
		internal override void CloseTableObject()
		{
			try
			{
				ProjectData.ClearProjectError();
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Collects each field whose control is cbo-refresh or cbo-refresh- and has RunToolsOption
		/// load its combo through action 300, then hands the collected names to FillListBoxes. Here
		/// that is Contacts_ID and InsurerID, so fl ends holding those two names.
		/// </summary>
		internal override void FillLists(ref ctrlFlds cFlds)
		{
			ArrayList cl = new ArrayList();
			ArrayList fl = new ArrayList();
			string[] fN = _fldNames.Split('|');
			string[] fC = _fldControls.Split('|');
			try
			{
				string strFld = "";
				bool blnSpecialFld = true;
				bool blnLeftAlign = true;
				int i = 0;
				checked
				{
					// The loop runs to the control list's upper bound and reads the name list with
					// the same index, so a name list with fewer segments throws
					// IndexOutOfRangeException, which the catch logs.
					int endIndex = fC.GetUpperBound(0);
					for (i = 0; i <= endIndex; i++)
					{
						strFld = fN[i];
						blnSpecialFld = true;
						blnLeftAlign = true;
						if (Operators.CompareString(fC[i], "cbo-refresh", false) == 0 | Operators.CompareString(fC[i], "cbo-refresh-", false) == 0)
						{
							RunToolsOption(strFld, "", "", 300, "");
						}
						else
						{
							// Clearing strFld makes other fields fail the length test below, so
							// only cbo-refresh fields reach fl.
							strFld = "";
						}
						if (strFld.Length > 0)
						{
							fl.Add(strFld);
							if (cl != null && cl.Count > 0)
							{
								cFlds.FillComboListBox(cl, strFld, blnSpecialFld, blnLeftAlign);
								cl.Clear();
							}
						}
					}
					FillListBoxes(ref cFlds, ref fl);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				gLogs.WriteToLog(ref ex, true, "");
				ProjectData.ClearProjectError();
			}
			finally
			{
				if (cl != null)
				{
					cl.Clear();
					cl = null;
				}
				if (fl != null)
				{
					fl.Clear();
					fl = null;
				}
				fN = null;
				fC = null;
			}
		}

		/// <summary>
		/// Both arguments are ignored; a saved child row triggers a recalculation of the current
		/// appraisal, which is when the SUM calculations over Appraisal_Items can change.
		/// </summary>
		internal override void ParentChildRecordSaved(string childTableName, string parentKeyID)
		{
			try
			{
				RecalculateRecord(true);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				gLogs.WriteToLog(ref ex, true, "");
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Handles toolbar buttons by caption first, and only when no caption matches does it
		/// dispatch on ctrlAction. Exceptions are logged.
		/// </summary>
		internal override bool RunToolsOption(string fieldName, string buttonText, string fieldValue, int ctrlAction = 0, string currentKeyID = "")
		{
			bool functionReturnValue = false;
			try
			{
				// Captions are matched exactly and case-sensitively, since CompareString is called
				// with textCompare false.
				if (Operators.CompareString(buttonText, "Update " + _navigatorFldEx + " Names", false) == 0)
				{
					ChildTablesUpdateParentID(true);
				}
				else if (Operators.CompareString(buttonText, "Sticky Notes", false) == 0)
				{
					// The note call is given the customer's Contacts_KeyID and this table's name;
					// while no customer key is set nothing is shown.
					string strKeyID = _cFlds.GetFieldValue("Contacts_KeyID");
					if (strKeyID.Length > 0)
					{
						// _fPage is copied into a Form variable because a ref argument must match
						// the parameter type exactly, then cast back in case the call replaced it.
						Form ownerForm = _fPage;
						gBase.ShowSystemNote(ref ownerForm, strKeyID, _tableNameEx, true, true);
						_fPage = (fPage)ownerForm;
					}
				}
				else
				{
					// The empty cases accept those actions and do nothing; only 200, 300, 400 and
					// 800 act.
					switch (ctrlAction)
					{
						case 100:
							break;
						case 500:
							break;
						case 600:
							break;
						case 700:
							break;
						case 900:
							break;
						case 910:
							break;
						case 915:
							break;
						// Action 200 turns the text of a lookup field into a record key. Example:
						// InsurerID set to a contact's Contacts_ID value is looked up in the
						// contacts table by Contacts_ID, the key goes into InsurerKeyID, and that
						// contact's Full_Address is copied into Insurer_Address.
						case 200:
						{
							string tblLink = "";
							string keyFldName = "";
							string keyID = "";
							string navFldName = fieldName;
							if (Operators.CompareString(fieldName, _parentNavFld, false) == 0)
							{
								tblLink = _parentTable;
								keyFldName = _parentKeyFld;
							}
							else
							{
								// Any other field leaves the switch with nothing written.
								if (Operators.CompareString(fieldName, "Contacts_ID", false) != 0 & Operators.CompareString(fieldName, "InsurerID", false) != 0)
								{
									break;
								}
								// Customer and insurer both look up rows in the contacts table by
								// Contacts_ID; each keeps the key in its own field.
								tblLink = gApp._tblContacts;
								keyFldName = Operators.CompareString(fieldName, "InsurerID", false) == 0 ? "InsurerKeyID" : "Contacts_KeyID";
								navFldName = "Contacts_ID";
							}
							// An empty field value leaves keyID empty, so the key field is still
							// written and thereby cleared, while the address is left as it was.
							if (fieldValue.Length > 0)
							{
								keyID = gBase.ReadKeyByNavigatorValue(tblLink, navFldName, fieldValue, false);
							}
							_cFlds.SetFieldValue(keyID, keyFldName, "");
							if (keyID.Length > 0)
							{
								string strAddr = gBase.ReadFieldValueByKey(tblLink, "Full_Address", keyID, false);
								if (Operators.CompareString(fieldName, "Contacts_ID", false) == 0)
								{
									_cFlds.SetFieldValue(strAddr, "Customer_Address", "");
								}
								else
								{
									_cFlds.SetFieldValue(strAddr, "Insurer_Address", "");
								}
							}
							break;
						}
						// Action 300 loads combo choices; customer and insurer lists both come
						// from active Contacts_ID values in the contacts table, narrowed by
						// Contact_Type containing "Customer" or "Insurer".
						case 300:
						{
							ArrayList cl = null;
							if (Operators.CompareString(fieldName, _parentNavFld, false) == 0)
							{
								cl = gBase.ReadFieldList(_parentTable, fieldName, mData.FILTER_ACTIVE, "", false, false);
							}
							else if (Operators.CompareString(fieldName, "Contacts_ID", false) == 0)
							{
								cl = gBase.ReadFieldList(gApp._tblContacts, "Contacts_ID", "Contact_Type LIKE '%Customer%' AND " + mData.FILTER_ACTIVE, "", false, false);
							}
							else
							{
								// Fields other than these three get no list.
								if (Operators.CompareString(fieldName, "InsurerID", false) != 0)
								{
									break;
								}
								cl = gBase.ReadFieldList(gApp._tblContacts, "Contacts_ID", "Contact_Type LIKE '%Insurer%' AND " + mData.FILTER_ACTIVE, "", false, false);
							}
							_cFlds.FillComboListBox(cl, fieldName, true, true);
							cl.Clear();
							break;
						}
						// Action 400 opens the contact editor for a customer or insurer field; an
						// empty field value means a new contact, otherwise the existing key is
						// read from Contacts_KeyID or InsurerKeyID.
						case 400:
						{
							string tblLink = "";
							string keyFldName = "";
							bool isNewRecord = fieldValue.Length == 0;
							string keyID = "";
							if (Operators.CompareString(fieldName, "Contacts_ID", false) != 0 & Operators.CompareString(fieldName, "InsurerID", false) != 0)
							{
								break;
							}
							tblLink = gApp._tblContacts;
							keyFldName = Operators.CompareString(fieldName, "InsurerID", false) == 0 ? "InsurerKeyID" : "Contacts_KeyID";
							if (!isNewRecord)
							{
								keyID = _cFlds.GetFieldValue(keyFldName);
							}
							// keyID is passed by reference; a non-empty return is the contact's
							// navigator value.
							string navValue = gBase.AddEditRecord(ref keyID, isNewRecord, false, false, tblLink, "", "");
							if (navValue.Length > 0)
							{
								// The contact's navigator value returned by the editor is written
								// into the lookup field itself.
								_cFlds.SetFieldValue(navValue, fieldName, "");
								// For a new contact the key field is filled by looking the
								// returned Contacts_ID value up in the contacts table.
								if (isNewRecord)
								{
									keyID = gBase.ReadKeyByNavigatorValue(tblLink, "Contacts_ID", navValue, false);
									_cFlds.SetFieldValue(keyID, keyFldName, "");
								}
							}
							break;
						}
						// Action 800 hands the field and its current value to the shared color
						// dialog.
						case 800:
							gBase.ShowColorDialog(_cFlds, fieldName, fieldValue);
							break;
						default:
							break;
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				gLogs.WriteToLog(ref ex, true, "");
				functionReturnValue = false;
				ProjectData.ClearProjectError();
			}
			return functionReturnValue;
		}

		/// <summary>
		/// All checks are delegated to gBase.ValidateInput with the inherited design lists, so
		/// required marks, types, lengths and formats come from the constructor strings; an
		/// exception counts as a failed validation.
		/// </summary>
		internal override bool ValidateDataRow(ref DataRow dRow, bool isNewRecord, bool promptUser = true)
		{
			bool functionReturnValue = false;
			try
			{
				functionReturnValue = gBase.ValidateInput(ref dRow, _fldNames, _fldTypes, _fldLabels, _fldFormats, _fldLengths, _fldRequired, _fldCalcs, _fldControls, isNewRecord, promptUser);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				gLogs.WriteToLog(ref ex, true, "");
				functionReturnValue = false;
				ProjectData.ClearProjectError();
			}
			return functionReturnValue;
		}
	}
}
