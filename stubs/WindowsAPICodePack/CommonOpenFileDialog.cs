/*
 * Stand-in for the WindowsAPICodePack dialogs (namespace WindowsAPICodePack.Dialogs) (the registry here does not serve it): the
 * CommonOpenFileDialog members the project calls. A folder picker hands on to WPF's
 * OpenFolderDialog, a file picker to WPF's OpenFileDialog; FileName is the chosen path.
 */
using Microsoft.Win32;

namespace WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
    }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public string Title { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            bool? ok;
            if (IsFolderPicker)
            {
                var dialog = new OpenFolderDialog { Title = Title };
                ok = dialog.ShowDialog();
                FileName = dialog.FolderName;
            }
            else
            {
                var dialog = new OpenFileDialog { Title = Title };
                ok = dialog.ShowDialog();
                FileName = dialog.FileName;
            }
            return ok == true ? CommonFileDialogResult.Ok : CommonFileDialogResult.Cancel;
        }
    }
}
