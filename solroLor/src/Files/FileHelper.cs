using System;
using System.IO;

namespace solroLor.Files
{
    public static class FileHelper
    {
        /// <summary>
        /// True while another handle keeps the file open, so it cannot be opened exclusively.
        /// </summary>
        public static bool IsFileInUse(string fileName)
        {
            try
            {
                using (new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    return false;
                }
            }
            catch (IOException)
            {
                return File.Exists(fileName);
            }
        }

        /// <summary>
        /// 缓存目录：程序目录，不带结尾的分隔符
        /// </summary>
        public static string GetCachePath()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');
        }
    }
}
