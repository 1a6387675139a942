/*
 * Extracts every entry of an archive into a folder with Ionic.Zip and leaves files that already
 * exist untouched. Any exception, such as an unreadable archive, is caught and reported as false.
 */
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;
using Ionic.Zip;
using System.Diagnostics.CodeAnalysis;

namespace ZalraLix
{
    [SuppressMessage("Microsoft.Design", "CA1053:StaticHolderTypesShouldNotHaveConstructors")]
    public class ZipWrapper
    {
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool Extract(string sourceFile, string destinationDirectory)
        {
            try
            {
                using (var file = Ionic.Zip.ZipFile.Read(sourceFile))
                {
                    file.ExtractAll(destinationDirectory, Ionic.Zip.ExtractExistingFileAction.DoNotOverwrite);
                }
                return true;
            }
            catch 
            { 
                return false;
            }
        }
    }
}
