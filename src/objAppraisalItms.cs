/*
 * Describes the Appraisal_Items table, the item rows of an appraisal, to the shared objTbl
 * framework. The constructor sets private design strings, which InitializeDesign copies into
 * inherited fields while building an empty table once. FillLists sends the one cbo-refresh- field,
 * Appraisals_ID, through RunToolsOption action 300 to list active appraisals. Action 200 then
 * turns a chosen Appraisals_ID into the parent key stored in Appraisals_KeyID and
 * _parentRecordKeyID, the same column the appraisal totals filter on.
 */
using System;
using System.Collections;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;
using System.Drawing;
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
	internal class objAppraisalItms : objTbl
	{
		/// <summary>
		/// Same layout as the appraisal object's settings: pipe-separated lists read by position
		/// against _fldNamesEx, copied to the inherited fields only by InitializeDesign.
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

		public objAppraisalItms()
		{
			_tableNameEx = "Appraisal_Items";
			// Positions line up across the lists: Appraisals_ID is segment 7, with label
			// Appraisal, a required mark, format nogrid and control cbo-refresh-.
			_fldNamesEx = "KeyID|IsActive|IsDeleted|IsEdited|Editor|EditDate|Appraisals_ID|Item_No|Unit_of_Measure|Item_Type|Item_Condition|Item_Qty|Item_Name|Item_Description|Item_Value|Comments|Image_1|Image_2|Appraisals_KeyID|Appraisal_Items_ID";
			_fldLabelsEx = "System Key|Record Is Active|Marked for Deletion|Is Edited|Last Editor|Last Edited On|Appraisal|Item No./Unit of Measure||Item Type / Condition||Quantity / Name||Description|Item Value|Comments|Image (1)|Image (2)|Appraisal Key|Appraisal Items_ID";
			_fldTypesEx = "VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|NUMERIC|VARCHAR|VARCHAR|VARCHAR|VARCHAR|VARCHAR|INT|VARCHAR|TEXT|NUMERIC|TEXT|IMAGE|IMAGE|VARCHAR|VARCHAR";
			_fldLengthsEx = "100|4|4|4|50|0|255|20|50|100|100|0|100|0|2|0|0|0|50|255";
			_fldFormatsEx = "sys|sys|sys|sys|sys|sys|nogrid|||||n0||nogrid|n2||nogrid|nogrid||";
			_fldRequiredEx = "||||||x|x||||x|x|||||||";
			_fldVisibleEx = "|x|x||||x|x|x|x|x|x|x|x|x|x|x|x||";
			// Item_Qty defaults to 1, and the last segment, for Appraisal_Items_ID, combines
			// Item_No and Item_Name.
			_fldCalcsEx = "|@DEFAULT(Yes)|@DEFAULT(No)|@DEFAULT(Yes)|@EDITOR|@EDITDATENUM||||||@DEFAULT(1)||||||||[Item_No] - [Item_Name]";
			// Only Appraisals_ID is cbo-refresh-, so FillLists requests a list for it alone; the
			// four cbo-add fields are not loaded by this class.
			_fldControlsEx = "txt|chktxt|chktxt|txt|txt|txt|cbo-refresh-|cbo-add|cbo-add|cbo-add|cbo-add|txt|txt|txt-mm|txt|txt-mmm|txt|txt|txt|txt";
			_fldButtonsEx = "|||||||||||||||||||";
			_fldWidthsEx = "1|1|1|1|1|0.5|1|1|1|1|1|1.2|1.8|1|0.5|1|1|1|1|1";
			_fldGroupsEx = "|1+||||||+1||+1||+1||||||||";
			_fldSectionsEx = "|||||||||||||||||||";
			// The navigator resolves to Appraisal_Items_ID, while copying is keyed on Item_Name
			// instead.
			_navigatorFldEx = _tableNameEx + "_ID";
			_copyFieldEx = "Item_Name";
			_dupCheckFldEx = _tableNameEx + "_ID";
			_colorFldEx = "IsActive";
			_colorFieldsEx = "IsActive|Item_Type|Unit_of_Measure|Item_Condition";
			// Item_No is auto-numbered from 0, unlike the appraisal's Reference_No, which starts
			// at 100000.
			_autoNumFieldEx = "Item_No";
			_autoNumStartEx = 0;
			_column2FieldEx = "Image_1";
			_crossLinkFldEx = "";
			_defSortEx = _tableNameEx + "_ID ASC";
			// Three pipe-separated parts: the Appraisals_ID value, the item's own ID after '#',
			// and its condition and value.
			_defLabelTemplateEx = "[Appraisals_ID]|#[Appraisal_Items_ID]|Condition: [Item_Condition] Value: $[Item_Value]";
			_formTitleEx = "Appraisal Item Details";
			_defaultColumnWidthEx = 340;
			_defaultColumnWidthEx2 = 320;
			_filterFieldsEx = "IsActive|Item_Type|Item_Qty|Unit_of_Measure|Item_Condition|Item_Value";
			_typeAheadFieldsEx = "";
			_storageFolderSettingEx = "";
			_storageFieldEx = "";
			// Parent rows are found in Appraisals by Appraisals_ID, and their key is written to
			// Appraisals_KeyID.
			_parentTableEx = "Appraisals";
			_parentKeyFldEx = "Appraisals_KeyID";
			_parentNavFldEx = "Appraisals_ID";
			_childTablesEx = "";
			_optionBtnsEx = "";
			_optionSheetBtnsEx = _optionBtnsEx;
			_newItemOptionsEx = "";
		}

		/// <summary>
		/// Must run before FillLists and ValidateDataRow, which read the inherited lists it sets;
		/// the empty table is created only while _newTbl is null.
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
				if (_newTbl == null)
				{
					_newTbl = mData.CreateEmptyTable(ref _fldNames, ref _fldTypes, _tableName, false);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				gLogs.WriteToLog(ref ex, true, "");
				ProjectData.ClearProjectError();
			}
		}

		/// <summary>
		/// Uses the shared current connection string.
		/// </summary>
		internal override string ActiveConnection()
		{
			return mData.CurrentConnectionString;
		}

		/// <summary>
		/// Closing only resets the Visual Basic project error state.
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
		/// Only Appraisals_ID passes the control test, so RunToolsOption loads active appraisals
		/// into its combo and FillListBoxes receives that one name.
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
					// The name list is read with the control list's index, so it must have at
					// least as many segments; otherwise the exception is logged by the catch.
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
		/// Only the parent lookup (actions 200 and 300) and the color dialog (action 800) do any
		/// work here. Exceptions are logged.
		/// </summary>
		internal override bool RunToolsOption(string fieldName, string buttonText, string fieldValue, int ctrlAction = 0, string currentKeyID = "")
		{
			bool functionReturnValue = false;
			try
			{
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
					case 200:
					{
						string tblLink = "";
						string keyFldName = "";
						string keyID = "";
						// Action 200 acts only on the parent navigator field: the Appraisals key
						// for the chosen value is written to Appraisals_KeyID and kept in
						// _parentRecordKeyID.
						if (Operators.CompareString(fieldName, _parentNavFld, false) != 0)
						{
							break;
						}
						tblLink = _parentTable;
						keyFldName = _parentKeyFld;
						// An empty value leaves keyID empty, clearing both the key field and
						// _parentRecordKeyID.
						if (fieldValue.Length > 0)
						{
							keyID = gBase.ReadKeyByNavigatorValue(tblLink, fieldName, fieldValue, false);
						}
						_cFlds.SetFieldValue(keyID, keyFldName, "");
						if (Operators.CompareString(fieldName, _parentNavFld, false) != 0)
						{
							break;
						}
						_parentRecordKeyID = keyID;
						break;
					}
					case 300:
					{
						ArrayList cl = null;
						// Action 300 lists active parent Appraisals_ID values; other fields get
						// nothing.
						if (Operators.CompareString(fieldName, _parentNavFld, false) != 0)
						{
							break;
						}
						cl = gBase.ReadFieldList(_parentTable, fieldName, mData.FILTER_ACTIVE, "", false, false);
						_cFlds.FillComboListBox(cl, fieldName, true, true);
						cl.Clear();
						break;
					}
					// Action 400 is accepted but does nothing here.
					case 400:
						break;
					case 800:
						gBase.ShowColorDialog(_cFlds, fieldName, fieldValue);
						break;
					default:
						break;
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
		/// Delegates every check to gBase.ValidateInput with the inherited design lists; an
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
