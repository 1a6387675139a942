using System;

namespace ZalraLix
{
    /// <summary>
    /// Tells the user that a show file is in the plain XML format of older versions, which this
    /// version does not open.
    /// </summary>
    internal static class OldFormatNotice
    {
        public static void Show(string file)
        {
            Dialogs.ShowMessage(L.Loc("This show was saved in the format of an older version and cannot be opened here:")
                + Environment.NewLine + file);
        }
    }
}
