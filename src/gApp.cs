/*
 * Starts the program: it opens the database named by the first argument, or one the user picks or
 * names, and then shows a small main window. Its buttons open the record pages of the two
 * appraisal tables or run the data import. OpenPage keeps one page per table by reusing the table
 * object that gBase holds.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace BaseCode6
{
	/// <summary>
	/// The program's tables and its start: the database named on the command line, or one the
	/// user picks, then the main window.
	/// </summary>
	internal static class gApp
	{
		internal const string _tblContacts = "Contacts";
		internal const string _tblAppraisals = "Appraisals";
		internal const string _tblAppraisalItems = "Appraisal_Items";

		[STAThread]
		internal static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			string connString = "";
			if (args.Length > 0)
			{
				connString = mData.OpenDatabase(args[0]);
				if (connString.Length == 0)
				{
					MessageBox.Show("The database " + args[0] + " could not be opened. Please check the Error Logs for details.", "Appraisals", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				}
			}
			else
			{
				// A new file may be named here, and because sourceOnly is false the chosen file
				// gets its missing tables and becomes the current database.
				mData.CreateOrOpenDatabaseByUser(ref connString, true, false);
			}
			// Empty after a failed open or a cancelled dialog, so the program ends without showing
			// a window.
			if (connString.Length == 0)
			{
				return;
			}
			Form mainForm = new Form { Text = "Appraisals - " + Path.GetFileName(new Mono.Data.Sqlite.SqliteConnectionStringBuilder(connString).DataSource), Size = new Size(420, 110), StartPosition = FormStartPosition.CenterScreen };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, Padding = new Padding(8) };
			AddButton(buttons, "Appraisals", (s, e) => OpenPage(_tblAppraisals));
			AddButton(buttons, "Appraisal Items", (s, e) => OpenPage(_tblAppraisalItems));
			AddButton(buttons, "Import Version 5 Data", (s, e) => gConvertV5.ImportVersion5Data());
			mainForm.Controls.Add(buttons);
			Application.Run(mainForm);
		}

		internal static void AddButton(Control parent, string caption, EventHandler onClick)
		{
			Button btn = new Button { Text = caption, AutoSize = true };
			btn.Click += onClick;
			parent.Controls.Add(btn);
		}

		/// <summary>
		/// Shows the record page of a table, bringing it forward when it is open already.
		/// </summary>
		private static void OpenPage(string tableName)
		{
			bool isNew = false;
			objTbl tbl = gBase.ReferenceToTableObject(ref isNew, tableName);
			// A page sets itself as tbl._fPage when built and clears it when closed, so a live
			// reference means that page is still open.
			if (tbl._fPage != null && !tbl._fPage.IsDisposed)
			{
				tbl._fPage.Activate();
			}
			else
			{
				new fPage(tbl, true, "").Show();
			}
		}
	}
}
