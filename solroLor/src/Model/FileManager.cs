/*
 * Moves files between this program and a web server and keeps small settings files. Downloads are
 * streamed to disk by a helper that reports success as a bool. JSON settings are written only over
 * files that already exist, and come back as null when reading fails. The pid and wpid values live
 * in PublicValues: GetConfig returns them from memory, while SetConfig updates memory and then
 * rewrites the whole file.
 */
using System;
using System.Text;
using System.Net;
using System.IO;
using System.Management;
using System.Windows.Forms;
using solroLor.Utilities;

namespace solroLor.Model
{
    public class FileManager
    {
        ////Upload Files
        public static string UploadPost(string file, string htmlpath)
        {
            //*******************參數區***********************
            System.Collections.Specialized.NameValueCollection parameter = new System.Collections.Specialized.NameValueCollection();
            // The board id is sent as a form field beside the file.
            parameter.Add("boardid", PublicValues.deviceInfo.boardId);

            htmlpath = htmlpath.Replace("http://", "");
            htmlpath = htmlpath.Replace("/", "\\").Split('\\')[0];
            string responseText = new NetworkCenter().HttpUploadFile("http://" + htmlpath + "/Service/UploadUIItemFile", file, parameter, Encoding.UTF8);

            // The reply text is passed through as is, so the upload helper's own failure text
            // reaches the caller unchanged.
            return responseText;
        }
        ////下载文件
        public static void DownloadFile(string strFileUrl, string localfile)
        {
            try
            {
                if (Directory.Exists(Path.GetDirectoryName(localfile)) == false)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(localfile));
                }
                HttpWebRequest myrq = (HttpWebRequest)HttpWebRequest.Create(strFileUrl);

                using (HttpWebResponse myrp = (HttpWebResponse)myrq.GetResponse())
                {
                    // A false result from SaveBinaryFile is turned into an exception so it ends in
                    // the same message box as network errors.
                    if (!SaveBinaryFile(myrp, localfile))
                        throw new IOException("无法写入" + localfile);
                }
            }
            catch
            {
                // Any failure, including HTTP errors and a file that cannot be written, shows a
                // message box with the file name and URL instead of throwing.
                MessageBox.Show("下载的文件名为：" + Path.GetFileName(localfile) + "下载的路径：" + strFileUrl);
            }
        }

        /// <summary>
        /// Copies the response body to FileName in 2048-byte reads until Read returns 0; any
        /// exception makes it return false, and bytes already written stay in the file.
        /// </summary>
        private static bool SaveBinaryFile(WebResponse response, string FileName)
        {
            bool Value = true;

            try
            {
                FileInfo file = new FileInfo(FileName);
                // A file named 0.png is deleted first; FileMode.Create below truncates any other
                // existing file.
                if (file.Name == "0.png")
                {
                    file.Delete();
                }
                using (Stream saveFileStream = new FileStream(FileName, FileMode.Create))
                {
                    int bytesSize = 0;
                    byte[] downBuffer = new byte[2048];
                    using(Stream strem = response.GetResponseStream())
                    {
                        while ((bytesSize = strem.Read(downBuffer, 0, downBuffer.Length)) > 0)
                        {
                            saveFileStream.Write(downBuffer, 0, bytesSize);
                        }
                    }
                }
            }
            catch
            {
                Value = false;
            }
            return Value;
        }
        /// <summary>
        /// Replaces the file's contents with txt plus a line break in UTF-8; a missing file is left
        /// missing. Errors go to Debug.txt beside the executable and are then rethrown.
        /// </summary>
        public static void WriteIniData(string filePath, string txt)
        {
            try
            {
                StreamWriter fs;
                if (File.Exists(filePath))
                {
                    fs = new StreamWriter(filePath, false, Encoding.UTF8);
                    fs.WriteLine(txt);
                    fs.Close();
                }
            }
            catch (Exception ex)
            {
                LogWriter log = new LogWriter(Application.StartupPath + "\\Debug.txt");
                log.WriteLog(ex.StackTrace);
                throw;
            }
        }

        /// <summary>
        /// Reads the whole file as UTF-8 and parses it as JSON into T; a missing file or any
        /// exception, which is logged, yields null, so callers must check.
        /// </summary>
        public static T ReadIniData<T>(string file) where T : ConfigBaseInfo
        {
            T result = null;
            StreamReader fs = null;
            //把字符转乘对象
            try
            {
                if (System.IO.File.Exists(file))
                {
                    fs = new StreamReader(file, Encoding.UTF8);
                    string DataAll = fs.ReadToEnd();
                    fs.Close();
                    fs.Dispose();
                    result = Utility.ParseJSON<T>(DataAll);
                }
            }
            catch (Exception ex)
            {
                LogWriter log;
                log = new LogWriter(LogWriter.GetApplicationLogFilePath());

                result = null;

                solroLor.Utilities.SystemLogger.PrintDebugString(ex);
                log.WriteLog(ex.StackTrace);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
            return result;
        }

        ////讀取config文件信息
        public static string GetConfig(string strFile, string strSection)
        {
            // Does not read strFile: it only checks that the file exists, then returns the
            // in-memory pid or wpid value, or an empty string for a missing file or any other
            // section.
            string Values = "";
            if (System.IO.File.Exists(strFile) == true)
            {
                switch (strSection)
                {
                    case "pid": Values = solroLor.Model.PublicValues.webPid; break;
                    case "wpid": Values = solroLor.Model.PublicValues.widgetPid; break;
                    default: break;
                }
            }
            return Values;
        }
        ////写入Config文件信息
        public static void SetConfig(string strFile, string strSection, string strValues)
        {
            // Both branches store the named value in PublicValues, then create or truncate the
            // file and write webPid;widgetPid, e.g. webPid 12 with wpid set to 7 gives 12;7. An
            // unknown section still rewrites the file with the current values.
            StreamWriter fs;
            string Datas = "";
            if (System.IO.File.Exists(strFile) == true)
            {
                fs = new StreamWriter(strFile, false, Encoding.UTF8);
                switch (strSection)
                {
                    case "pid": solroLor.Model.PublicValues.webPid = strValues; break;
                    case "wpid": solroLor.Model.PublicValues.widgetPid = strValues; break;
                    default: break;
                }
                Datas = PublicValues.webPid + ";" + PublicValues.widgetPid;
                fs.Write(Datas);
                fs.Close();
                fs.Dispose();
            }
            else
            {
                fs = new StreamWriter(strFile, false, Encoding.UTF8);
                switch (strSection)
                {
                    case "pid": solroLor.Model.PublicValues.webPid = strValues; break;
                    case "wpid": solroLor.Model.PublicValues.widgetPid = strValues; break;
                    default: break;
                }
                Datas = PublicValues.webPid + ";" + PublicValues.widgetPid;
                fs.Write(Datas);

                fs.Close();
                fs.Dispose();
            }
        }
    }
}
