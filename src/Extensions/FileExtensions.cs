using System;
using System.IO;

namespace JalvoTo.Extensions
{
    public static class FileExtensions
    {
        /// <summary>
        /// The SnapOptima folder under the user's Documents.
        /// </summary>
        public static string GetDefaultSavePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "SnapOptima");
        }

        /// <summary>
        /// Creates the folder if it is missing; false when it cannot be created.
        /// </summary>
        public static bool CreateDirectory(this string path)
        {
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when a file can be written in the folder: a temporary file is created and deleted.
        /// </summary>
        public static bool UserHasAccess(this string path)
        {
            try
            {
                using (File.Create(Path.Combine(path, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose))
                {
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
