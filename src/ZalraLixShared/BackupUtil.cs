/*
 * Copies a file into a backup folder, creating the folder if needed and pruning the oldest-created
 * file once the folder holds too many.
 */
using System;
using System.Linq;
using System.IO;

namespace ZalraLixShared {
    public static class BackupUtil {
        public static void BackupNewFile(string file, string backupFolder, int maxNrOfBackups) {
            if(!Directory.Exists(backupFolder)) {
                Directory.CreateDirectory(backupFolder);
            }
            string[] files = Directory.GetFiles(backupFolder);
            // Deletes at most one file per call, and only when the count already exceeds
            // maxNrOfBackups; failures are ignored.
            if(files.Length > maxNrOfBackups) {
                try {
                    FileInfo fileInfo = (from f in files select new FileInfo(f)).OrderBy((FileInfo fi) => fi.CreationTime).FirstOrDefault();
                    if (fileInfo != null) {
                        File.Delete(fileInfo.FullName);
                    }
                } catch {

                }
            }
            try {
                // The source directory is flattened into the name: C:\Data\a.txt becomes
                // C_Data-a.txt. An existing backup of the same file is overwritten, and IO errors
                // are swallowed.
                File.Copy(file, Path.Combine(backupFolder, Path.GetDirectoryName(file).Replace('\\', '_').Replace(":", "") + "-" + Path.GetFileName(file)), true);
            } catch(IOException) {
            }
        }
    }
}
