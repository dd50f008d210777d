// Stand-in for Ookii.Dialogs.Wpf's VistaFolderBrowserDialog, over Windows Forms' FolderBrowserDialog.
using System;
using System.Windows.Forms;

namespace Ookii.Dialogs.Wpf
{
    public class VistaFolderBrowserDialog
    {
        public string SelectedPath { get; set; }
        public Environment.SpecialFolder RootFolder { get; set; } = Environment.SpecialFolder.Desktop;

        /// <summary>
        /// True when a folder was chosen; SelectedPath then holds it.
        /// </summary>
        public bool? ShowDialog()
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.RootFolder = RootFolder;
                dialog.SelectedPath = SelectedPath ?? string.Empty;
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                SelectedPath = dialog.SelectedPath;
                return true;
            }
        }
    }
}
