using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace BaseCode6
{
	/// <summary>
	/// The fields of one table object's record page, laid out from its design lists: a row for
	/// each visible ("x") field, labelled from _fldLabels, with "+N" in _fldGroups putting the
	/// next N fields on the same row. Fields without a control keep their values here too.
	/// </summary>
	internal class ctrlFlds : UserControl
	{
		internal objTbl _tbl;
		internal readonly Dictionary<string, Control> _ctrls = new Dictionary<string, Control>();
		private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

		internal ctrlFlds(objTbl tbl)
		{
			_tbl = tbl;
			AutoScroll = true;
			string[] fN = tbl._fldNames.Split('|');
			string[] fL = tbl._fldLabels.Split('|');
			string[] fT = tbl._fldTypes.Split('|');
			string[] fV = tbl._fldVisible.Split('|');
			string[] fC = tbl._fldControls.Split('|');
			string[] fW = tbl._fldWidths.Split('|');
			string[] fG = tbl._fldGroups.Split('|');
			int top = 8;
			for (int i = 0; i <= fN.GetUpperBound(0); i++)
			{
				if (fV[i] != "x")
				{
					continue;
				}
				int extra = fG[i].StartsWith("+") ? (int)Conversion.Val(fG[i].Substring(1)) : 0;
				Func<int, double> weight = j => j < fW.Length && Conversion.Val(fW[j]) > 0 ? Conversion.Val(fW[j]) : 1;
				List<int> rowFields = new List<int>();
				double totalWidth = 0;
				for (int j = i; j <= Math.Min(i + extra, fN.GetUpperBound(0)); j++)
				{
					if (fV[j] == "x")
					{
						rowFields.Add(j);
						totalWidth += weight(j);
					}
				}
				Controls.Add(new Label { Text = fL[i], Location = new Point(8, top + 3), Size = new Size(160, 18) });
				int left = 172;
				int height = 22;
				foreach (int j in rowFields)
				{
					int width = (int)(440 * weight(j) / totalWidth) - 4;
					Control ctrl = NewControl(fN[j], fT[j], fC[j], width);
					ctrl.Location = new Point(left, top);
					Controls.Add(ctrl);
					left += width + 4;
					height = Math.Max(height, ctrl.Height);
				}
				top += height + 6;
				i += extra;
			}
			foreach (string fld in tbl._colorFields.Split('|'))
			{
				if (_ctrls.ContainsKey(fld))
				{
					_ctrls[fld].ContextMenu = new ContextMenu(new[] { new MenuItem("Color...", (s, e) => _tbl.RunToolsOption(fld, "", GetFieldValue(fld), 800, GetFieldValue("KeyID"))) });
					_ctrls[fld].Validated += (s, e) => ShowColors();
				}
			}
		}

		/// <summary>
		/// The control of one field, by its type and its _fldControls entry; it is kept under the
		/// field's name, and what is placed on the page is returned.
		/// </summary>
		private Control NewControl(string fld, string fldType, string ctrlType, int width)
		{
			if (fldType == "IMAGE")
			{
				PictureBox pic = new PictureBox { Size = new Size(width, 90), BorderStyle = BorderStyle.FixedSingle, SizeMode = PictureBoxSizeMode.Zoom, Cursor = Cursors.Hand };
				pic.Click += (s, e) => LoadImage(fld);
				_ctrls[fld] = pic;
				return pic;
			}
			if (ctrlType == "chktxt")
			{
				_ctrls[fld] = new CheckBox { Width = width };
				return _ctrls[fld];
			}
			if (ctrlType.StartsWith("cbo"))
			{
				ComboBox cbo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDown, Width = width, Tag = "" };
				cbo.SelectionChangeCommitted += (s, e) => ChooseValue(fld, Convert.ToString(cbo.SelectedItem));
				cbo.Validated += (s, e) =>
				{
					if (cbo.Text != (string)cbo.Tag)
					{
						ChooseValue(fld, cbo.Text);
					}
				};
				_ctrls[fld] = cbo;
				if (ctrlType != "cbo-refresh")
				{
					return cbo;
				}
				Panel panel = new Panel { Size = new Size(width, 26) };
				Button btn = new Button { Text = "...", Dock = DockStyle.Right, Width = 32 };
				btn.Click += (s, e) => EditLookup(fld);
				cbo.Dock = DockStyle.Fill;
				panel.Controls.Add(cbo);
				panel.Controls.Add(btn);
				return panel;
			}
			TextBox txt = new TextBox { Width = width, ReadOnly = ctrlType == "txt-ro" };
			if (ctrlType.StartsWith("txt-m"))
			{
				txt.Multiline = true;
				txt.ScrollBars = ScrollBars.Vertical;
				txt.Height = 22 + 20 * (ctrlType.Length - 4);
			}
			_ctrls[fld] = txt;
			return txt;
		}

		/// <summary>
		/// A combo value chosen by the user (action 200).
		/// </summary>
		private void ChooseValue(string fld, string value)
		{
			_ctrls[fld].Tag = value;
			_tbl.RunToolsOption(fld, "", value, 200, GetFieldValue("KeyID"));
			ShowColors();
		}

		/// <summary>
		/// The "..." button: adds or edits the record the field looks up (action 400), lists the
		/// choices again (300) and takes the field's value as chosen (200).
		/// </summary>
		private void EditLookup(string fld)
		{
			_tbl.RunToolsOption(fld, "", GetFieldValue(fld), 400, GetFieldValue("KeyID"));
			_tbl.RunToolsOption(fld, "", "", 300, GetFieldValue("KeyID"));
			ChooseValue(fld, GetFieldValue(fld));
		}

		private void LoadImage(string fld)
		{
			try
			{
				using (OpenFileDialog dlg = new OpenFileDialog { Title = "Choose an Image", Filter = "Images|*.png;*.jpg;*.jpeg;*.gif;*.bmp|All files (*.*)|*.*" })
				{
					if (dlg.ShowDialog() == DialogResult.OK)
					{
						SetImage(fld, File.ReadAllBytes(dlg.FileName));
					}
				}
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
			}
		}

		/// <summary>
		/// A field's value as text: "Yes" or "No" for a check box.
		/// </summary>
		internal string GetFieldValue(string fieldName)
		{
			Control ctrl;
			string value;
			if (!_ctrls.TryGetValue(fieldName, out ctrl))
			{
				return _values.TryGetValue(fieldName, out value) ? value : "";
			}
			if (ctrl is CheckBox)
			{
				return ((CheckBox)ctrl).Checked ? "Yes" : "No";
			}
			return ctrl is PictureBox ? "" : ctrl.Text;
		}

		/// <summary>
		/// Shows a value in a field, as a number of fieldFormat ("n0", "n2") when it is one. It is
		/// not taken as the user's choice.
		/// </summary>
		internal void SetFieldValue(string fieldValue, string fieldName, string fieldFormat)
		{
			Control ctrl;
			decimal number;
			if ((fieldFormat == "n0" || fieldFormat == "n2") && decimal.TryParse(fieldValue, out number))
			{
				fieldValue = number.ToString(fieldFormat == "n2" ? "0.00" : "0");
			}
			if (!_ctrls.TryGetValue(fieldName, out ctrl))
			{
				_values[fieldName] = fieldValue;
			}
			else if (ctrl is CheckBox)
			{
				((CheckBox)ctrl).Checked = fieldValue == "Yes";
			}
			else if (!(ctrl is PictureBox))
			{
				ctrl.Text = fieldValue;
				ctrl.Tag = fieldValue;
			}
		}

		internal object GetImage(string fieldName)
		{
			Control ctrl;
			return _ctrls.TryGetValue(fieldName, out ctrl) && ctrl.Tag is byte[] ? ctrl.Tag : DBNull.Value;
		}

		internal void SetImage(string fieldName, object data)
		{
			Control ctrl;
			if (_ctrls.TryGetValue(fieldName, out ctrl))
			{
				ctrl.Tag = data as byte[];
				((PictureBox)ctrl).Image = data is byte[] ? Image.FromStream(new MemoryStream((byte[])data)) : null;
			}
		}

		/// <summary>
		/// Fills a combo's list, keeping its text; specialFld puts a blank choice first.
		/// </summary>
		internal void FillComboListBox(ArrayList list, string fieldName, bool specialFld, bool leftAlign)
		{
			Control ctrl;
			if (list == null || !_ctrls.TryGetValue(fieldName, out ctrl) || !(ctrl is ComboBox))
			{
				return;
			}
			ComboBox cbo = (ComboBox)ctrl;
			string text = cbo.Text;
			cbo.Items.Clear();
			if (specialFld)
			{
				cbo.Items.Add("");
			}
			cbo.Items.AddRange(list.ToArray());
			cbo.Text = text;
		}

		/// <summary>
		/// The System_Settings_ID under which the colour of one value of a field is kept.
		/// </summary>
		internal static string ColorSettingID(string tableName, string fieldName, string fieldValue)
		{
			return "Color|" + tableName + "|" + fieldName + "|" + fieldValue;
		}

		/// <summary>
		/// Shows each colour field in the colour kept for the value it holds.
		/// </summary>
		internal void ShowColors()
		{
			foreach (string fld in _tbl._colorFields.Split('|'))
			{
				if (!_ctrls.ContainsKey(fld))
				{
					continue;
				}
				string settingKey = gBase.ReadKeyByNavigatorValue(gBase._tblSysSettings, "System_Settings_ID", ColorSettingID(_tbl._tableName, fld, GetFieldValue(fld)), false);
				string argb = settingKey.Length > 0 ? gBase.ReadFieldValueByKey(gBase._tblSysSettings, "Setting_Value", settingKey, false) : "";
				if (argb.Length > 0)
				{
					_ctrls[fld].BackColor = Color.FromArgb((int)Conversion.Val(argb));
				}
				else
				{
					_ctrls[fld].ResetBackColor();
				}
			}
		}
	}
}
