using Microsoft.Win32;
using System.Diagnostics;

namespace ProjectModule
{
	public partial class ProjectModule
	{
		/// <summary>
		/// Lets the user pick a saved report file and opens it with the program the system has for
		/// that kind of file.
		/// </summary>
		private void OpenReport()
		{
			var dlg = new OpenFileDialog();
			dlg.Filter = (stringsRD["lblAllFiles"] as string ?? "*.*") + "|*.*";
			if (dlg.ShowDialog() == true)
			{
				Process.Start(new ProcessStartInfo(dlg.FileName) { UseShellExecute = true });
			}
		}
	}
}
