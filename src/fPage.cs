using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace BaseCode6
{
	/// <summary>
	/// The record page of one table object: the list of its records, the record's fields, "New",
	/// "Save" and the table's option buttons. Without the list it serves as the record editor.
	/// </summary>
	internal class fPage : Form
	{
		internal objTbl _tbl;
		internal ctrlFlds _cFlds;
		internal string _keyID = "";
		internal bool _isNewRecord;
		private ListBox _list;
		private readonly ArrayList _listKeys = new ArrayList();
		/// <summary>The table's columns as text, so that what the user typed can be checked before it is converted.</summary>
		private readonly DataTable _pageTbl;

		internal fPage(objTbl tbl, bool showList, string keyID)
		{
			_tbl = tbl;
			Text = tbl._formTitle.Length > 0 ? tbl._formTitle : tbl._tableName.Replace("_", " ");
			Size = new Size(showList ? 940 : 660, 640);
			StartPosition = FormStartPosition.CenterScreen;
			_pageTbl = tbl._newTbl.Clone();
			foreach (DataColumn col in _pageTbl.Columns)
			{
				if (col.DataType != typeof(byte[]))
				{
					col.DataType = typeof(string);
				}
			}
			_cFlds = new ctrlFlds(tbl) { Dock = DockStyle.Fill };
			Controls.Add(_cFlds);
			if (showList)
			{
				_list = new ListBox { Dock = DockStyle.Left, Width = 280, IntegralHeight = false };
				_list.SelectedIndexChanged += (s, e) =>
				{
					if (_list.SelectedIndex >= 0 && (string)_listKeys[_list.SelectedIndex] != _keyID)
					{
						ShowRecord((string)_listKeys[_list.SelectedIndex]);
					}
				};
				Controls.Add(_list);
			}
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 38, Padding = new Padding(4) };
			gApp.AddButton(buttons, "New", (s, e) => ShowRecord(""));
			gApp.AddButton(buttons, "Save", (s, e) => SaveRecord());
			foreach (string option in tbl._optionBtns.Split('|'))
			{
				string caption = option.Replace("//", "").TrimEnd('+');
				if (caption == "-")
				{
					buttons.Controls.Add(new Label { Width = 16 });
				}
				else if (caption.Length > 0)
				{
					gApp.AddButton(buttons, caption, (s, e) => _tbl.RunToolsOption("", caption, "", 0, _keyID));
				}
			}
			Controls.Add(buttons);
			FormClosed += (s, e) =>
			{
				if (_tbl._fPage == this)
				{
					_tbl._fPage = null;
					_tbl._cFlds = null;
				}
			};
			_tbl._fPage = this;
			_tbl._cFlds = _cFlds;
			_tbl.FillLists(ref _cFlds);
			FillRecordList();
			ShowRecord(keyID.Length == 0 && _listKeys.Count > 0 ? (string)_listKeys[0] : keyID);
		}

		/// <summary>
		/// Lists the records that are not deleted by their navigator value, in _defSort order.
		/// </summary>
		private void FillRecordList()
		{
			if (_list == null)
			{
				return;
			}
			DataTable tbl = gData.ReadDataTable(_tbl.ActiveConnection(), "SELECT KeyID, " + _tbl._navigatorFld + " FROM " + _tbl._tableName + " WHERE IsDeleted = 'No' ORDER BY " + _tbl._defSort, "", _tbl._tableName);
			_listKeys.Clear();
			_list.Items.Clear();
			if (tbl != null)
			{
				foreach (DataRow row in tbl.Rows)
				{
					_listKeys.Add(objTbl.ToText(row[0]));
					_list.Items.Add(objTbl.ToText(row[1]));
				}
			}
		}

		/// <summary>
		/// Shows the record with keyID, or a new record when keyID is "" or not found.
		/// </summary>
		internal void ShowRecord(string keyID)
		{
			DataRow row = keyID.Length > 0 ? _tbl.ReadDataRowByFilter("KeyID = @p0", keyID) : null;
			_isNewRecord = row == null;
			if (_isNewRecord)
			{
				row = _tbl.CreateNewRecord(true);
			}
			_keyID = objTbl.ToText(row["KeyID"]);
			string[] fN = _tbl._fldNames.Split('|');
			string[] fT = _tbl._fldTypes.Split('|');
			string[] fF = _tbl._fldFormats.Split('|');
			for (int i = 0; i <= fN.GetUpperBound(0); i++)
			{
				if (fT[i] == "IMAGE")
				{
					_cFlds.SetImage(fN[i], row[fN[i]]);
				}
				else
				{
					_cFlds.SetFieldValue(objTbl.ToText(row[fN[i]]), fN[i], fF[i]);
				}
			}
			_cFlds.ShowColors();
			if (_list != null)
			{
				_list.SelectedIndex = _listKeys.IndexOf(_keyID);
			}
		}

		/// <summary>
		/// The record as the page holds it, every value as text (images as bytes).
		/// </summary>
		internal DataRow ReadPageRecord()
		{
			DataRow row = _pageTbl.NewRow();
			foreach (DataColumn col in _pageTbl.Columns)
			{
				row[col] = col.DataType == typeof(byte[]) ? _cFlds.GetImage(col.ColumnName) : _cFlds.GetFieldValue(col.ColumnName);
			}
			return row;
		}

		/// <summary>
		/// Checks and saves the record, then shows the list and the saved record again; the record
		/// editor closes with OK instead.
		/// </summary>
		internal void SaveRecord()
		{
			DataRow row = ReadPageRecord();
			if (!_tbl.ValidateDataRow(ref row, _isNewRecord, true))
			{
				return;
			}
			if (_tbl.SaveDataRow(ref row, _isNewRecord) == 0)
			{
				MessageBox.Show("The record could not be saved. Please check the Error Logs for details.", "Not Saved", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				return;
			}
			_keyID = objTbl.ToText(row["KeyID"]);
			if (Modal)
			{
				DialogResult = DialogResult.OK;
				return;
			}
			FillRecordList();
			ShowRecord(_keyID);
			_tbl.FillLists(ref _cFlds);
		}
	}
}
