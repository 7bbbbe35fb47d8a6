using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.VisualBasic;

namespace BaseCode6
{
	/// <summary>
	/// The base of every table object. A table file sets the design lists (pipe-separated, read by
	/// position) in InitializeDesign; this class reads, calculates and saves that table's records.
	/// </summary>
	internal abstract class objTbl
	{
		internal string _tableName = "", _fldNames = "", _fldLabels = "", _fldTypes = "", _fldLengths = "", _fldFormats = "", _fldRequired = "", _fldVisible = "";
		internal string _fldCalcs = "", _fldControls = "", _fldButtons = "", _fldWidths = "", _fldGroups = "", _fldSections = "";
		internal string _navigatorFld = "", _copyField = "", _dupCheckFld = "", _colorFld = "", _colorFields = "", _autoNumField = "", _column2Field = "";
		internal string _defSort = "", _defLabelTemplate = "", _formTitle = "", _filterFields = "", _crossLinkFld = "", _typeAheadFields = "";
		internal string _parentTable = "", _parentKeyFld = "", _parentNavFld = "", _childTables = "", _optionBtns = "", _optionSheetBtns = "", _newItemOptions = "";
		internal string _storageFolderSetting = "", _storageField = "", _parentRecordKeyID = "";
		internal int _autoNumStart, _defaultColumnWidth, _defaultColumnWidth2;
		internal DataTable _newTbl;
		internal ctrlFlds _cFlds;
		internal fPage _fPage;
		/// <summary>The record a child's save hands in; RecalculateRecord takes it before the page's.</summary>
		internal DataRow _currentRecord;

		/// <summary>
		/// The tables that don't override this name their records by [table]_ID.
		/// </summary>
		internal virtual void InitializeDesign()
		{
			_navigatorFld = _tableName + "_ID";
			_defSort = _navigatorFld + " ASC";
			_formTitle = _tableName.Replace("_", " ");
			if (_newTbl == null)
			{
				_newTbl = mData.CreateEmptyTable(ref _fldNames, ref _fldTypes, _tableName, false);
			}
		}

		internal virtual string ActiveConnection()
		{
			return mData.CurrentConnectionString;
		}

		internal virtual void CloseTableObject()
		{
		}

		internal virtual void FillLists(ref ctrlFlds cFlds)
		{
			ArrayList filled = new ArrayList();
			FillListBoxes(ref cFlds, ref filled);
		}

		internal virtual void ParentChildRecordSaved(string childTableName, string parentKeyID)
		{
		}

		internal virtual bool RunToolsOption(string fieldName, string buttonText, string fieldValue, int ctrlAction = 0, string currentKeyID = "")
		{
			return false;
		}

		internal virtual bool ValidateDataRow(ref DataRow dRow, bool isNewRecord, bool promptUser = true)
		{
			return gBase.ValidateInput(ref dRow, _fldNames, _fldTypes, _fldLabels, _fldFormats, _fldLengths, _fldRequired, _fldCalcs, _fldControls, isNewRecord, promptUser);
		}

		/// <summary>
		/// A new record with a new KeyID. With setDefaults it also gets the @DEFAULT and @TODAY
		/// values, the next auto-number and, on the page of a child table, the parent chosen there.
		/// </summary>
		internal DataRow CreateNewRecord(bool setDefaults)
		{
			DataRow row = null;
			try
			{
				row = _newTbl.NewRow();
				row["KeyID"] = Guid.NewGuid().ToString();
				if (setDefaults)
				{
					string[] fN = _fldNames.Split('|');
					string[] fC = _fldCalcs.Split('|');
					for (int i = 0; i <= fN.GetUpperBound(0); i++)
					{
						if (fC[i].StartsWith("@DEFAULT(") || fC[i] == "@TODAY")
						{
							CalculateField(row, fN[i], fC[i]);
						}
					}
					if (_autoNumField.Length > 0)
					{
						DataTable tbl = gData.ReadDataTable(ActiveConnection(), "SELECT MAX(CAST(" + _autoNumField + " AS INTEGER)) FROM " + _tableName, "", _tableName);
						object highest = tbl != null && tbl.Rows.Count > 0 ? tbl.Rows[0][0] : DBNull.Value;
						SetValue(row, _autoNumField, (highest == DBNull.Value ? _autoNumStart : Convert.ToInt64(highest)) + 1);
					}
					if (_fPage != null && _parentTable.Length > 0 && _parentRecordKeyID.Length > 0)
					{
						row[_parentKeyFld] = _parentRecordKeyID;
						row[_parentNavFld] = gBase.ReadFieldValueByKey(_parentTable, _parentNavFld, _parentRecordKeyID, false);
					}
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
			}
			return row;
		}

		/// <summary>
		/// The first record that filter (an SQL condition, with args as @p0, @p1, ...) selects, or null.
		/// </summary>
		internal DataRow ReadDataRowByFilter(string filter, params object[] args)
		{
			DataTable tbl = gData.ReadDataTable(ActiveConnection(), "SELECT * FROM " + _tableName + " WHERE " + filter + " LIMIT 1", "", _tableName, args);
			return tbl != null && tbl.Rows.Count > 0 ? tbl.Rows[0] : null;
		}

		/// <summary>
		/// Calculates the record, then inserts it or updates it by KeyID. Returns the rows written,
		/// 0 on failure. A child table then hands the saved row's parent to the parent object.
		/// </summary>
		internal int SaveDataRow(ref DataRow dRow, bool isNewRecord)
		{
			int saved = 0;
			try
			{
				CalculateRecord(dRow);
				List<string> names = new List<string>();
				List<string> marks = new List<string>();
				List<string> sets = new List<string>();
				List<object> values = new List<object>();
				foreach (string fld in _fldNames.Split('|'))
				{
					names.Add(fld);
					marks.Add("@p" + values.Count);
					sets.Add(fld + " = @p" + values.Count);
					values.Add(ToDbValue(dRow[fld], _newTbl.Columns[fld].DataType));
				}
				string sql;
				if (isNewRecord)
				{
					sql = "INSERT INTO " + _tableName + " (" + string.Join(", ", names) + ") VALUES (" + string.Join(", ", marks) + ")";
				}
				else
				{
					sql = "UPDATE " + _tableName + " SET " + string.Join(", ", sets) + " WHERE KeyID = @p" + values.Count;
					values.Add(ToText(dRow["KeyID"]));
				}
				saved = Math.Max(gData.ExecuteSql(ActiveConnection(), sql, values.ToArray()), 0);
				if (saved > 0 && _parentTable.Length > 0)
				{
					bool isNew = false;
					objTbl parent = gBase.ReferenceToTableObject(ref isNew, _parentTable);
					string parentKeyID = ToText(dRow[_parentKeyFld]);
					parent._currentRecord = parent.ReadDataRowByFilter("KeyID = @p0", parentKeyID);
					if (parent._currentRecord != null)
					{
						parent.ParentChildRecordSaved(_tableName, parentKeyID);
					}
					parent._currentRecord = null;
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
				saved = 0;
			}
			return saved;
		}

		/// <summary>
		/// Calculates the current record: the one handed in by a child's save, else the one the page
		/// shows with the page's values. Shows the results on the page when it shows that record,
		/// and saves the record when saveRecord.
		/// </summary>
		internal void RecalculateRecord(bool saveRecord)
		{
			try
			{
				DataRow row = _currentRecord;
				bool isNew = false;
				if (row == null && _fPage != null)
				{
					row = _fPage.ReadPageRecord();
					isNew = _fPage._isNewRecord;
				}
				if (row == null)
				{
					return;
				}
				if (saveRecord)
				{
					SaveDataRow(ref row, isNew);
				}
				else
				{
					CalculateRecord(row);
				}
				if (_fPage != null && !_fPage.IsDisposed && ToText(row["KeyID"]) == _fPage._keyID)
				{
					string[] fN = _fldNames.Split('|');
					string[] fC = _fldCalcs.Split('|');
					string[] fF = _fldFormats.Split('|');
					for (int i = 0; i <= fN.GetUpperBound(0); i++)
					{
						if (fC[i].Length > 0)
						{
							_cFlds.SetFieldValue(ToText(row[fN[i]]), fN[i], fF[i]);
						}
					}
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
			}
		}

		/// <summary>
		/// Sets the _parentNavFld of every row of each child table to its parent's current
		/// _navigatorFld value, matched by _parentKeyFld = KeyID, for all records (the one caller's case).
		/// </summary>
		internal void ChildTablesUpdateParentID(bool allRecords)
		{
			foreach (string childTable in _childTables.Split('|'))
			{
				if (childTable.Length > 0)
				{
					gData.ExecuteSql(ActiveConnection(), "UPDATE " + childTable + " SET " + _parentNavFld + " = (SELECT " + _navigatorFld + " FROM " + _tableName + " WHERE " + _tableName + ".KeyID = " + childTable + "." + _parentKeyFld + ") WHERE " + _parentKeyFld + " IN (SELECT KeyID FROM " + _tableName + ")");
				}
			}
		}

		/// <summary>
		/// Fills every combo field that isn't in filledFields with the values its column holds.
		/// </summary>
		internal void FillListBoxes(ref ctrlFlds cFlds, ref ArrayList filledFields)
		{
			string[] fN = _fldNames.Split('|');
			string[] fC = _fldControls.Split('|');
			for (int i = 0; i <= fN.GetUpperBound(0); i++)
			{
				if (fC[i].StartsWith("cbo") && !filledFields.Contains(fN[i]))
				{
					cFlds.FillComboListBox(gBase.ReadFieldList(_tableName, fN[i], "IsDeleted = 'No'", "", false, false), fN[i], false, true);
				}
			}
		}

		private void CalculateRecord(DataRow row)
		{
			string[] fN = _fldNames.Split('|');
			string[] fC = _fldCalcs.Split('|');
			for (int i = 0; i <= fN.GetUpperBound(0); i++)
			{
				if (fC[i].Length > 0)
				{
					CalculateField(row, fN[i], fC[i]);
				}
			}
		}

		/// <summary>
		/// One entry of the calculation list; [Field] stands for the row's value of that field.
		/// </summary>
		private void CalculateField(DataRow row, string fld, string calc)
		{
			object result;
			string inner = calc.IndexOf('(') > 0 && calc.EndsWith(")") ? calc.Substring(calc.IndexOf('(') + 1, calc.Length - calc.IndexOf('(') - 2) : calc;
			if (calc.StartsWith("@DEFAULT(") || calc == "@TODAY")
			{
				if (ToText(row[fld]).Length > 0)
				{
					return;
				}
				result = calc == "@TODAY" ? (object)DateTime.Today : inner;
			}
			else if (calc == "@EDITOR")
			{
				result = Environment.UserName;
			}
			else if (calc == "@EDITDATENUM")
			{
				result = DateTime.Now.ToString("yyyyMMddHHmmss");
			}
			else if (calc.StartsWith("SELECT "))
			{
				DataTable tbl = gData.ReadDataTable(ActiveConnection(), PutFields(row, calc, true), "", _tableName);
				result = tbl != null && tbl.Rows.Count > 0 && tbl.Rows[0]["Results"] != DBNull.Value ? tbl.Rows[0]["Results"] : 0;
			}
			else if (calc.StartsWith("@MONTHTEXT(") || calc.StartsWith("@YEAR("))
			{
				string date = PutFields(row, inner, false);
				result = Information.IsDate(date) ? Convert.ToDateTime(date).ToString(calc.StartsWith("@YEAR(") ? "yyyy" : "MMMM") : "";
			}
			else if (calc.StartsWith("@IF("))
			{
				string[] parts = inner.Split('!');
				string[] test = parts[0].Split('=');
				result = Literal(row, test[0]) == Literal(row, test[1]) ? Literal(row, parts[1]) : Literal(row, parts[2]);
			}
			else if (calc.StartsWith("@NUMBER2("))
			{
				string expression = Regex.Replace(inner, @"\[(\w+)\]", m =>
				{
					object value = FieldValue(row, m.Groups[1].Value);
					return "(" + (value == DBNull.Value ? 0m : Convert.ToDecimal(value)).ToString(CultureInfo.InvariantCulture) + ")";
				});
				result = Math.Round(Convert.ToDecimal(new DataTable().Compute(expression, "")), 2);
			}
			else if (calc.StartsWith("@LEFTDASH("))
			{
				string text = PutFields(row, inner, false);
				result = text.IndexOf(" - ") >= 0 ? text.Substring(0, text.IndexOf(" - ")) : text;
			}
			else
			{
				result = PutFields(row, calc.StartsWith("@TEXT(") ? inner : calc, false);
			}
			SetValue(row, fld, result);
		}

		/// <summary>
		/// text with each [Field] replaced by the row's value of it (dates as short dates), with its
		/// quotes doubled when sqlQuote.
		/// </summary>
		private string PutFields(DataRow row, string text, bool sqlQuote)
		{
			return Regex.Replace(text, @"\[(\w+)\]", m => row.Table.Columns.Contains(m.Groups[1].Value) ? (sqlQuote ? ToText(FieldValue(row, m.Groups[1].Value)).Replace("'", "''") : ToText(FieldValue(row, m.Groups[1].Value))) : m.Value);
		}

		/// <summary>
		/// A term of @IF: a quoted text, else the text with the fields put in.
		/// </summary>
		private string Literal(DataRow row, string term)
		{
			term = term.Trim();
			return term.Length >= 2 && term.StartsWith("'") && term.EndsWith("'") ? term.Substring(1, term.Length - 2) : PutFields(row, term, false);
		}

		/// <summary>
		/// The row's value of fld as the field's own type (a page's row holds text).
		/// </summary>
		private object FieldValue(DataRow row, string fld)
		{
			return ToDbValue(row[fld], _newTbl.Columns[fld].DataType);
		}

		private static void SetValue(DataRow row, string fld, object value)
		{
			Type dataType = row.Table.Columns[fld].DataType;
			row[fld] = dataType == typeof(string) ? ToText(value) : ToDbValue(value, dataType);
		}

		/// <summary>
		/// A value as the database column of dataType takes it: empty text is null there.
		/// </summary>
		internal static object ToDbValue(object value, Type dataType)
		{
			if (value == null || value == DBNull.Value || (value is string && dataType != typeof(string) && ((string)value).Trim().Length == 0))
			{
				return DBNull.Value;
			}
			return dataType == typeof(byte[]) || value is byte[] ? value : Convert.ChangeType(value, dataType);
		}

		/// <summary>
		/// A value as text: "" for null, dates as short dates.
		/// </summary>
		internal static string ToText(object value)
		{
			return value is DateTime ? ((DateTime)value).ToShortDateString() : Convert.ToString(value == DBNull.Value ? "" : value);
		}
	}
}
