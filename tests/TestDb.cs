using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using BaseCode6;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Appraisals.Tests
{
	/// <summary>
	/// A database file of the test's own, made current as the start makes it, with no table
	/// object left open from another test.
	/// </summary>
	internal static class TestDb
	{
		internal static string Open()
		{
			foreach (string table in new[] { "Appraisals", "Appraisal_Items", "Contacts", "System_Settings", "System_Labels", "System_Attachments", "System_Notes" })
			{
				gBase.CloseAppObject(table);
			}
			string file = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "appraisals-test-" + Guid.NewGuid().ToString("N"))).FullName, "data.db");
			Assert.NotEqual("", mData.OpenDatabase(file));
			return file;
		}

		internal static T Table<T>(string tableName) where T : objTbl
		{
			bool isNew = false;
			return (T)gBase.ReferenceToTableObject(ref isNew, tableName);
		}

		/// <summary>Saves a new record of tableName with the given field values; returns its KeyID.</summary>
		internal static string Add(string tableName, params string[] fieldsAndValues)
		{
			objTbl tbl = Table<objTbl>(tableName);
			DataRow row = tbl.CreateNewRecord(true);
			for (int i = 0; i < fieldsAndValues.Length; i += 2)
			{
				row[fieldsAndValues[i]] = fieldsAndValues[i + 1];
			}
			Assert.Equal(1, tbl.SaveDataRow(ref row, true));
			return (string)row["KeyID"];
		}

		internal static string Read(string tableName, string field, string keyID)
		{
			return gBase.ReadFieldValueByKey(tableName, field, keyID, false);
		}

		/// <summary>Clicks the button captioned text, wherever it lies on the form.</summary>
		internal static bool Click(Control parent, string text)
		{
			foreach (Control ctrl in parent.Controls)
			{
				if (ctrl is Button && ctrl.Text == text)
				{
					((Button)ctrl).PerformClick();
					return true;
				}
				if (Click(ctrl, text))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Runs act on the next modal window once it is shown, then returns.</summary>
		internal static void OnNextDialog(Action<Form> act)
		{
			Timer timer = new Timer { Interval = 200 };
			timer.Tick += (s, e) =>
			{
				foreach (Form dialog in Application.OpenForms)
				{
					if (dialog.Modal)
					{
						timer.Dispose();
						act(dialog);
						return;
					}
				}
			};
			timer.Start();
		}
	}
}
