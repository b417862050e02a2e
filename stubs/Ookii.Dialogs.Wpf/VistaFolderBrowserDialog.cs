// Stand-in for Ookii.Dialogs.Wpf (not served by NuGet here): hands on to the folder browser of .NET Framework.
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; private set; }

        /// <summary>
        /// Shows the WinForms folder browser, not Ookii's Vista-style dialog.
        /// </summary>
        public bool? ShowDialog()
        {
            using (var dialog = new FolderBrowserDialog())
            {
                if (dialog.ShowDialog() != DialogResult.OK)
                    return false;
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
