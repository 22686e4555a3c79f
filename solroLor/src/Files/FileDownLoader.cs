/*
 * Downloads a URL to a file over HTTP in 4096-byte chunks through a shared instance. DownLoadFile
 * first asks GetFileContentLength for the size with a HEAD request unless the caller supplies it.
 * It then streams the GET reply into the file, reports percent progress, polls for cancellation
 * after each chunk and compares the byte count with the expected size at the end. With a task id
 * the data goes to a .download file that is renamed to the target only after success.
 * SimpleDownLoadFile does the same copy without callbacks and prints progress to the console.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace solroLor.Files
{
    public class FileDownLoader
    {
        #region Init

        public FileDownLoader() { }
        private static FileDownLoader instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static FileDownLoader Instance
        {
            get
            {
                return instance ?? (instance = new FileDownLoader());
            }
        }

        #endregion

        /// <summary>
        /// The outcome is reported only through statecallback. Each path reports once, except that
        /// Failed follows Success when the rename after a successful download does not happen. With
        /// taskId null the target path itself is written, and it is deleted on cancel.
        /// </summary>
        public void DownLoadFile(string url, string fileSavePath,
            Action<double> progressCallback, Func<bool> cancelCallback,
            string taskId, Action<EDownLoadState> statecallback, long FileContentLength = 0)
        {
            HttpWebRequest httpWebRequest = null;
            Stream webresponseStream = null;
            FileStream fileStream = null;
            bool succeeded = false;
            try
            {
                //构建http请求
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                httpWebRequest.Method = "GET";
                httpWebRequest.Timeout = 20000;

                // A length of 0 or less means none was given, so the server is asked.
                // GetFileContentLength returns 0 on error and -1 when no length is sent, and
                // either value ends the call as failed before any file is created.
                if (FileContentLength <= 0)
                {
                    FileContentLength = GetFileContentLength(url);

                }
                if (FileContentLength <= 0)
                {
                    statecallback(EDownLoadState.DownLoadFileFailed);
                    return;
                }

                if (httpWebRequest != null)
                {
                    using (WebResponse webResponse = httpWebRequest.GetResponse()) //连接失败可能会异常
                    {
                        if (webResponse != null)
                        {
                            webresponseStream = webResponse.GetResponseStream();
                            if (taskId != null)
                            {
                                // Partial data goes to a separate .download file, so an existing
                                // file at fileSavePath stays intact until the rename below.
                                fileStream = new FileStream(fileSavePath + ".download", FileMode.Create);
                            }
                            else
                            {
                                fileStream = new FileStream(fileSavePath, FileMode.Create);
                            }

                            byte[] filedata = new byte[4096];
                            int currentdownloadlength = 0;
                            int bytesRead;
                            while ((bytesRead = webresponseStream.Read(filedata, 0, filedata.Length)) > 0)
                            {
                                fileStream.Write(filedata, 0, bytesRead);
                                currentdownloadlength += bytesRead;
                                if (progressCallback != null)
                                {
                                    // Percent of the expected size: 4096 of 8192 bytes gives 50.
                                    double progress = (double)currentdownloadlength / FileContentLength * 100;
                                    progressCallback?.Invoke(progress);
                                }
                                // Cancellation is checked only between chunks, and the partial
                                // file is removed after Canceled has been reported.
                                if (cancelCallback != null && cancelCallback())  //已取消
                                {
                                    statecallback?.Invoke(EDownLoadState.DownLoadFileCanceled);
                                    fileStream.Close();
                                    fileStream.Dispose();
                                    webresponseStream.Close();
                                    webresponseStream.Dispose();
                                    // The path deleted is the one opened above, chosen by whether
                                    // taskId is set.
                                    File.Delete(taskId != null ? fileSavePath + ".download" : fileSavePath);
                                    return;
                                }
                            }

                            // A body shorter or longer than the expected size counts as failed.
                            // The partial file is left on disk, and no rename happens because
                            // succeeded stays false.
                            if (currentdownloadlength != FileContentLength)
                            {
                                fileStream.Close();
                                fileStream.Dispose();
                                webresponseStream.Close();
                                webresponseStream.Dispose();
                                statecallback(EDownLoadState.DownLoadFileFailed);
                                return;
                            }
                            statecallback(EDownLoadState.DownLoadFileSuccess);
                            // Only this flag lets the rename step below run.
                            succeeded = true;
                        }
                        else
                        {
                            statecallback(EDownLoadState.DownLoadFileFailed);
                        }
                        webresponseStream.Close();
                        webresponseStream.Dispose();
                        fileStream.Close();
                        fileStream.Dispose();
                    }
                }
                else
                {
                    statecallback(EDownLoadState.DownLoadFileFailed);
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A read or write that threw leaves the streams open: they are closed here.
                fileStream?.Dispose();
                webresponseStream?.Dispose();
                statecallback(EDownLoadState.DownLoadFileFailed);
            }

            // Runs only after a successful download, and then replaces an existing file at
            // fileSavePath; after a failure or an exception that file is kept.
            if (taskId != null && succeeded)
            {
                // Up to 10 attempts, a second apart while FileHelper.IsFileInUse reports the
                // .download file; any error within an attempt is ignored.
                for (int i = 0; i < 10; i++)
                {
                    try
                    {
                        FileInfo file = new FileInfo(fileSavePath + ".download");
                        if (!FileHelper.IsFileInUse(fileSavePath + ".download"))
                        {
                            // FileInfo.MoveTo throws when the target already exists, which is why
                            // an existing file is deleted first.
                            if (File.Exists(fileSavePath))
                            {
                                File.Delete(fileSavePath);
                            }
                            file.MoveTo(fileSavePath);
                            break;
                        }
                        else
                        {
                            Thread.Sleep(1000 * 1);
                        }
                    }
                    catch (Exception ex)
                    {
                       
                    }
                }
                // Success was reported before the move: a file that was not moved is reported failed.
                if (File.Exists(fileSavePath + ".download"))
                {
                    statecallback(EDownLoadState.DownLoadFileFailed);
                }
            }
        }



        /// <summary>
        /// Copies url to savePath with a 5-second request timeout and no result reporting. Errors
        /// are swallowed, and savePath is created or truncated as soon as the response arrives.
        /// </summary>
        public void SimpleDownLoadFile(string url, string savePath)
        {
            HttpWebRequest httpWebRequest = null;
            Stream webresponseStream = null;
            FileStream fileStream = null;
            try
            {
                //构建http请求
                httpWebRequest = (HttpWebRequest)HttpWebRequest.Create(url);
                httpWebRequest.Method = "GET";
                httpWebRequest.Timeout = 5000;
                // Used only for the printed percentage. If the HEAD request gives 0 the printed
                // value is infinity, and the copy itself does not depend on this length.
                var fileContentLength = GetFileContentLength(url);
                if (httpWebRequest != null)
                {
                    WebResponse webResponse = httpWebRequest.GetResponse(); //连接失败可能会异常
                    webresponseStream = webResponse.GetResponseStream();

                    fileStream =  File.Create(savePath);

                    byte[] filedata = new byte[4096];
                    int currentdownloadlength = 0;
                    int bytesRead;
                    while ((bytesRead = webresponseStream.Read(filedata, 0, filedata.Length)) > 0)
                    {
                        fileStream.Write(filedata, 0, bytesRead);


                        currentdownloadlength += bytesRead;
                        double progress = (double)currentdownloadlength / fileContentLength * 100;


                        Console.WriteLine("download progress : " + progress);
                    }

                    Console.WriteLine("download ok");

                    fileStream.Close();
                    fileStream.Dispose();

                    webresponseStream.Close();
                    webresponseStream.Dispose();
                    webResponse.Close();
                }
            }
            catch (Exception ex)
            {
                // The streams of a download that threw are closed, so neither the file nor the
                // connection stays held.
                fileStream?.Close();
                webresponseStream?.Close();
            }
        }


        /// <summary>
        /// 获取文件内容总数
        /// </summary>
        /// <param name="urlHashFile">文件路径</param>
        /// <returns></returns>
        public long GetFileContentLength(string urlHashFile)
        {
            // Stays 0 when the request throws, so callers see 0 for an unreachable URL or an error
            // status.
            long length = 0;
            try
            {
                var httpWebRequest = (HttpWebRequest)WebRequest.Create(urlHashFile);
                // HEAD asks for headers only, so the size is learned without transferring the
                // body.
                httpWebRequest.Method = "HEAD";
                httpWebRequest.Accept = "*/*";
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                httpWebRequest.Timeout = 20000;
                using (var httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    // ContentLength is -1 when the reply carries no Content-Length header.
                    length = httpWebResponse.ContentLength;
                }
            }
            catch (Exception ex)
            {
                // An error reply holds a pooled connection until it is closed.
                (ex as WebException)?.Response?.Close();
            }
            return length;
        }
    }
}
