using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseCode6
{
	/// <summary>
	/// A small window that tells the user what a long job is doing.
	/// </summary>
	internal static class gWait
	{
		private static Form _waitForm;
		private static Label _waitLabel;

		/// <summary>
		/// Shows the window with text, or updates it when it is open; "" closes it.
		/// </summary>
		internal static void ShowProgressBar(string text)
		{
			try
			{
				if (text.Length == 0)
				{
					if (_waitForm != null)
					{
						_waitForm.Dispose();
					}
					_waitForm = null;
					return;
				}
				if (_waitForm == null)
				{
					_waitForm = new Form { Text = "Please Wait", Size = new Size(380, 110), FormBorderStyle = FormBorderStyle.FixedToolWindow, StartPosition = FormStartPosition.CenterScreen, ShowInTaskbar = false, TopMost = true };
					_waitLabel = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
					_waitForm.Controls.Add(_waitLabel);
					_waitForm.Show();
				}
				_waitLabel.Text = text;
				_waitForm.Refresh();
			}
			catch (Exception ex)
			{
				gLogs.WriteToLog(ref ex);
			}
		}
	}
}
