/*
 * Remembers one folder per StorageLocation in the current user settings. ShowRememberedDialog
 * opens the dialog in the folder last stored for that location. Only when the user confirms with
 * OK does it store the chosen file's folder back. A cancelled dialog leaves the stored folder
 * unchanged.
 */
using ZalraLix;

namespace ZalraLix.UI
{
    public static class FileDialogManager
    {
        static void InitDialog(System.Windows.Forms.FileDialog fileDialog, StorageLocation loc)
        {
            // With no stored folder for loc, the dialog keeps whatever InitialDirectory it already
            // had.
            if (GlobalSettings.CurrentUserSettings.LastUsedFolders.ContainsKey(loc)) fileDialog.InitialDirectory = GlobalSettings.CurrentUserSettings.LastUsedFolders[loc];
        }

        static void SaveCurrentDialogLocation(System.Windows.Forms.FileDialog fileDialog, StorageLocation loc)
        {
            // Stores the folder part of the chosen path, overwriting any earlier entry for loc.
            GlobalSettings.CurrentUserSettings.LastUsedFolders[loc] = System.IO.Path.GetDirectoryName(fileDialog.FileName);
        }

        internal static System.Windows.Forms.DialogResult ShowRememberedDialog(System.Windows.Forms.FileDialog fileDialog, StorageLocation loc)
        {
            InitDialog(fileDialog, loc);
            var res = fileDialog.ShowDialog();
            if (res == System.Windows.Forms.DialogResult.OK)
            {
                SaveCurrentDialogLocation(fileDialog, loc);
            }
            return res;
        }
    }
}
