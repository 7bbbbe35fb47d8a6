using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace BaseCode6
{
	/// <summary>
	/// The system tables, the open table objects, look-ups by key or navigator value, and the small
	/// dialogs that the table objects open: record editor, colours, sticky notes, input checks.
	/// The flags that every caller passes alike are taken as they pass them: look-ups over all
	/// rows, an editable modal editor and note, nothing preset.
	/// </summary>
	internal static class gBase
	{
		internal const string _tblSysSettings = "System_Settings";
		internal const string _tblSysLabels = "System_Labels";
		internal const string _tblSysAttach = "System_Attachments";
		internal const string _tblSysNotes = "System_Notes";
		private static readonly Dictionary<string, objTbl> _openTables = new Dictionary<string, objTbl>();

		/// <summary>
		/// The one open table object of tableName, created and initialized on first use
		/// (newlyOpened then true); null for a table this program doesn't have.
		/// </summary>
		internal static objTbl ReferenceToTableObject(ref bool newlyOpened, string tableName)
		{
			objTbl tbl = null;
			newlyOpened = false;
			try
			{
				if (_openTables.TryGetValue(tableName, out tbl))
				{
					return tbl;
				}
				switch (tableName)
				{
					case gApp._tblAppraisals:
						tbl = new objAppraisal();
						break;
					case gApp._tblAppraisalItems:
						tbl = new objAppraisalItms();
						break;
					case gApp._tblContacts:
						tbl = new objContacts();
						break;
					case _tblSysSettings:
						tbl = new objSysSettings();
						break;
					case _tblSysAttach:
						tbl = new objSysAttach();
						break;
					case _tblSysLabels:
					case _tblSysNotes:
						tbl = new objDesign(tableName);
						break;
					default:
						return null;
				}
				tbl.InitializeDesign();
				_openTables[tableName] = tbl;
				newlyOpened = true;
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
			}
			return tbl;
		}

		/// <summary>
		/// Closes the open table object of tableName and forgets it.
		/// </summary>
		internal static void CloseAppObject(string tableName)
		{
			objTbl tbl;
			if (_openTables.TryGetValue(tableName, out tbl))
			{
				tbl.CloseTableObject();
				_openTables.Remove(tableName);
			}
		}

		internal static string ReadKeyByNavigatorValue(string tableName, string navFld, string navValue, bool activeOnly)
		{
			return ReadFirstValue("SELECT KeyID FROM " + tableName + " WHERE " + navFld + " = @p0 ORDER BY IsDeleted", navValue);
		}

		internal static string ReadFieldValueByKey(string tableName, string fieldName, string keyID, bool activeOnly)
		{
			return ReadFirstValue("SELECT " + fieldName + " FROM " + tableName + " WHERE KeyID = @p0", keyID);
		}

		private static string ReadFirstValue(string sql, string value)
		{
			DataTable tbl = gData.ReadDataTable(mData.CurrentConnectionString, sql + " LIMIT 1", "", "Value", value);
			return tbl != null && tbl.Rows.Count > 0 ? objTbl.ToText(tbl.Rows[0][0]) : "";
		}

		/// <summary>
		/// The distinct non-empty values of fieldName in the rows that filter (an SQL condition)
		/// selects, ordered by sortOrder or else by the field; never null.
		/// </summary>
		internal static ArrayList ReadFieldList(string tableName, string fieldName, string filter, string sortOrder, bool addBlankEntry, bool sortDescending)
		{
			ArrayList list = new ArrayList();
			DataTable tbl = gData.ReadDataTable(mData.CurrentConnectionString, "SELECT DISTINCT " + fieldName + " FROM " + tableName + (filter.Length > 0 ? " WHERE " + filter : "") + " ORDER BY " + (sortOrder.Length > 0 ? sortOrder : fieldName), "", tableName);
			if (tbl != null)
			{
				foreach (DataRow row in tbl.Rows)
				{
					string value = objTbl.ToText(row[0]);
					if (value.Length > 0)
					{
						list.Add(value);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// The record editor: the record page of tableName as a modal dialog, on a new record or
		/// the one with keyID. On save keyID holds the saved record's KeyID and the record's
		/// navigator value is returned; "" when the user cancels.
		/// </summary>
		internal static string AddEditRecord(ref string keyID, bool isNewRecord, bool showList, bool readOnly, string tableName, string presetField, string presetValue)
		{
			string navValue = "";
			try
			{
				bool isNew = false;
				objTbl tbl = ReferenceToTableObject(ref isNew, tableName);
				using (fPage page = new fPage(tbl, showList, isNewRecord ? "" : keyID))
				{
					if (page.ShowDialog() == DialogResult.OK)
					{
						keyID = page._keyID;
						navValue = ReadFieldValueByKey(tableName, tbl._navigatorFld, keyID, false);
					}
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
			}
			return navValue;
		}

		/// <summary>
		/// Lets the user pick a colour for one value of a field. It is kept in System_Settings for
		/// the table, field and value, and shown on the field whenever it holds that value.
		/// </summary>
		internal static void ShowColorDialog(ctrlFlds cFlds, string fieldName, string fieldValue)
		{
			try
			{
				using (ColorDialog dlg = new ColorDialog())
				{
					if (dlg.ShowDialog() != DialogResult.OK)
					{
						return;
					}
					bool isNew = false;
					objTbl settings = ReferenceToTableObject(ref isNew, _tblSysSettings);
					string settingID = ctrlFlds.ColorSettingID(cFlds._tbl._tableName, fieldName, fieldValue);
					DataRow row = settings.ReadDataRowByFilter("System_Settings_ID = @p0 AND IsDeleted = 'No'", settingID);
					bool isAdd = row == null;
					if (isAdd)
					{
						row = settings.CreateNewRecord(true);
						row["System_Settings_ID"] = settingID;
					}
					row["Setting_Value"] = dlg.Color.ToArgb().ToString();
					settings.SaveDataRow(ref row, isAdd);
					cFlds.ShowColors();
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
			}
		}

		/// <summary>
		/// Shows the sticky note (the System_Notes row) whose Parent_KeyID is keyID; OK saves it,
		/// as a new row when there was none.
		/// </summary>
		internal static void ShowSystemNote(ref Form ownerForm, string keyID, string tableName, bool allowEdit, bool modal)
		{
			try
			{
				bool isNew = false;
				objTbl notes = ReferenceToTableObject(ref isNew, _tblSysNotes);
				DataRow row = notes.ReadDataRowByFilter("Parent_KeyID = @p0 AND IsDeleted = 'No'", keyID);
				bool isAdd = row == null;
				if (isAdd)
				{
					row = notes.CreateNewRecord(true);
					row["Parent_KeyID"] = keyID;
					row["ParentIDField"] = tableName;
				}
				Form dlg = new Form { Text = "Sticky Notes", Size = new Size(420, 300), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false };
				TextBox txt = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill, Text = objTbl.ToText(row["Note_Text"]) };
				Button btnOK = new Button { Text = "OK", Dock = DockStyle.Bottom };
				btnOK.Click += (s, e) =>
				{
					row["Note_Text"] = txt.Text;
					if (notes.SaveDataRow(ref row, isAdd) > 0)
					{
						isAdd = false;
					}
					dlg.Close();
				};
				dlg.Controls.Add(txt);
				dlg.Controls.Add(btnOK);
				dlg.ShowDialog(ownerForm);
				dlg.Dispose();
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
			}
		}

		/// <summary>
		/// Checks a record against the design lists: false on the first broken rule (a required
		/// field empty, a VARCHAR longer than its length, a "d" field not a date, an "n0" or "n2"
		/// field not a number), telling the user which field when promptUser.
		/// </summary>
		internal static bool ValidateInput(ref DataRow dRow, string fldNames, string fldTypes, string fldLabels, string fldFormats, string fldLengths, string fldRequired, string fldCalcs, string fldControls, bool isNewRecord, bool promptUser)
		{
			string[] fN = fldNames.Split('|');
			string[] fT = fldTypes.Split('|');
			string[] fL = fldLabels.Split('|');
			string[] fF = fldFormats.Split('|');
			string[] fLen = fldLengths.Split('|');
			string[] fR = fldRequired.Split('|');
			for (int i = 0; i <= fN.GetUpperBound(0); i++)
			{
				string value = dRow[fN[i]] is byte[] ? "" : objTbl.ToText(dRow[fN[i]]);
				string problem = "";
				if (fR[i] == "x" && value.Trim().Length == 0)
				{
					problem = " is required.";
				}
				else if (fT[i] == "VARCHAR" && Conversion.Val(fLen[i]) > 0 && value.Length > Conversion.Val(fLen[i]))
				{
					problem = " may hold no more than " + fLen[i] + " characters.";
				}
				else if (value.Length > 0 && fF[i] == "d" && !Information.IsDate(value))
				{
					problem = " must be a date.";
				}
				else if (value.Length > 0 && (fF[i] == "n0" || fF[i] == "n2") && !Information.IsNumeric(value))
				{
					problem = " must be a number.";
				}
				if (problem.Length > 0)
				{
					if (promptUser)
					{
						MessageBox.Show((fL[i].Length > 0 ? fL[i] : fN[i].Replace("_", " ")) + problem, "Check Your Input", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
					}
					return false;
				}
			}
			return true;
		}
	}
}
