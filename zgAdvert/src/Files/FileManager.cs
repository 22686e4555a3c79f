/*
 * Caches ad files on disk under the ADFile folder of the cache path. DownLoads starts one
 * background thread per item that is neither cached nor already downloading. Each thread fetches
 * the item into a temp file, moves it to its final path and then writes a Guid-named .dat marker.
 * An item counts as cached only when both its file and that marker exist. In-flight URLs are
 * tracked in a list shared with the threads under a lock, and a cancel flag lets running downloads
 * stop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using zgAdvert.Model;
using solroLor.Files;
using solroLor.Utility;

namespace zgAdvert.Files
{
    public class FileManager
    {
        private bool isCancel = false;
        /// <summary>
        /// Created lazily by Instance on first use, with no locking.
        /// </summary>
        static FileManager instance;

        public static FileManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new FileManager();
                }
                return instance;
            }
        }

        /// <summary>
        /// Holds the URLs whose download thread is running. It is guarded by mute, and both
        /// DownLoads and RunDownload's finally change it.
        /// </summary>
        private List<string> downloadUrls = new List<string>();
        private object mute = new object();
        public FileManager()
        {
        }
        /// <summary>
        /// Sets the cancel flag that the downloads poll. A URL stays in flight until its thread
        /// ends, so a later DownLoads call never starts a second thread on the same temp file.
        /// </summary>
        public void DownLoadDispose()
        {

            isCancel = true;
        }
        private bool IsCancel()
        {
            return isCancel;
        }
        public void DownLoads(List<ADItem> items)
        {
            // The cancel flag is reset so that an earlier DownLoadDispose does not stop this batch.
            isCancel = false;

            // The directory is created up front, so the threads below have a place for their temp
            // files and .dat markers.
            string rootFile = FileHelper.GetCachePath() + "/ADFile";
            if (Directory.Exists(rootFile) == false)
            {
                Directory.CreateDirectory(rootFile);
            }

            for (int i = 0; i < items.Count; i++)
            {
                if (isCancel)
                {
                    break;
                }

                ADItem item = items[i];

                // Cached items are skipped, and the check also sets item.LocalPath.
                if (IsFileExist(item))
                {
                    continue;
                }

                // The check and the add happen under one lock, so two overlapping calls cannot
                // both start a thread for one URL.
                lock (mute)
                {
                    if (downloadUrls.Contains(item.Url))
                    {
                        continue;
                    }

                    downloadUrls.Add(item.Url);
                }

                // The temp name comes from FileName and the marker name from Guid, while in-flight
                // tracking goes by Url.
                string filePathTemp = FileHelper.GetCachePath() + "/ADFile/" + item.FileName + ".temp";
                string recordPath = FileHelper.GetCachePath() + "/ADFile/" + item.Guid + ".dat";

                DownloadContext context = new DownloadContext
                {
                    item = item,
                    filePathTemp = filePathTemp,
                    recordPath = recordPath,
                    manager = this

                };

                // Background threads do not keep the process alive at exit.
                Thread thread = new Thread(context.RunDownload);
                thread.IsBackground = true;
                thread.Start();
            }
        }
        /// <summary>
        /// These callbacks are handed to FileDownLoader. The state that decides the move is
        /// captured by the lambda in RunDownload.
        /// </summary>
        private void DownloadCompletely(EDownLoadState data)
        {
        }
        private void DownloadProgress(double data)
        {
        }

        public bool IsFileExist(ADItem item)
        {



            // Html and HTMLContent items live at HtmlCachePath and every other type at CachePath,
            // the same choice RunDownload makes when moving the file.
            string path = (item.Type == ADType.Html || item.Type == ADType.HTMLContent) ? item.HtmlCachePath : item.CachePath;

            if (File.Exists(path) == false)
            {
                return false;
            }
            // A file without its marker counts as missing, for example one moved into place before
            // the marker was written, so it is fetched again.
            if (File.Exists(FileHelper.GetCachePath() + "/ADFile/" + item.Guid + ".dat") == false)
            {
                return false;
            }

            item.LocalPath = path;






            return true;
        }

        /// <summary>
        /// Unlike IsFileExist, this checks only the HTML file and ignores the .dat marker.
        /// </summary>
        public bool IsHtmlFileExist(ADItem item)
        {
            var path = item.HtmlCachePath;

            if (File.Exists(path) == false)
            {
                return false;
            }

            item.LocalPath = path;
            return true;
        }

        public bool IsExistDownReportFile(ADItem item)
        {


            var path = FileHelper.GetCachePath() + "/ADFile/" + item.Guid + ".dat";
            return File.Exists(path);
        }

        public void DeleteDownReportFile(ADItem item)
        {
            var path = FileHelper.GetCachePath() + "/ADFile/" + item.Guid + ".dat";
            File.Delete(path);

        }
        /// <summary>
        /// The marker is written only after the file has been moved to its final path, so it
        /// implies a complete file.
        /// </summary>
        private void MarkFile(ADItem item)
        {
            var path = FileHelper.GetCachePath() + "/ADFile/" + item.Guid + ".dat";
            File.WriteAllLines(path, new string[] { "ok" });

        }

        /// <summary>
        /// Carries one item's paths and its manager to that item's download thread.
        /// </summary>
        private sealed class DownloadContext
        {
            public ADItem item;
            public string filePathTemp;
            public string recordPath;
            public FileManager manager;

            internal void RunDownload()
            {
                try
                {
                    // state starts as failed, so a download whose completion callback has not run
                    // by the time DownLoadFile returns is treated as failed.
                    EDownLoadState state = EDownLoadState.DownLoadFileFailed;
                    FileDownLoader.Instance.DownLoadFile(item.Url, filePathTemp, manager.DownloadProgress, manager.IsCancel, null,
                        s => { state = s; manager.DownloadCompletely(s); });

                    // After a cancel or a failure, the temp file is not moved and no marker is
                    // written, so the item is downloaded again on the next call.
                    if (manager.IsCancel() == false && state == EDownLoadState.DownLoadFileSuccess && File.Exists(filePathTemp))
                    {
                        string path = (item.Type == ADType.Html || item.Type == ADType.HTMLContent) ? item.HtmlCachePath : item.CachePath;
                        if (File.Exists(path))
                        {
                            // File.Move throws when the destination exists, so an older copy is
                            // removed first.
                            File.Delete(path);
                        }
                        File.Move(filePathTemp, path);

                        manager.MarkFile(item);
                        item.LocalPath = path;
                    }
                }
                catch (Exception ex)
                {
                    LogsManager.Instance.WriteExpLog(ex);
                }
                finally
                {
                    // This runs on success, failure and exception alike, so a later DownLoads call
                    // can download the URL again.
                    lock (manager.mute)
                    {
                        manager.downloadUrls.Remove(item.Url);
                    }
                }
            }
        }
    }
}
