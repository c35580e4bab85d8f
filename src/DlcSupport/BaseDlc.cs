/*
 * Describes one downloadable content package by name, URL, local file path, expected MD5 and size,
 * and gives subclasses the shared download, check and delete steps. Download fetches the URL into
 * filePath with a WebClient and forwards changed progress percentages and the final success flag
 * to callbacks stored by that call. IsDownloaded hands the file check to
 * UnityThreadHelper.TaskDistributor and returns its answer through UnityThreadHelper.Dispatcher,
 * which also delivers the download callbacks. Activation is only a flag here; subclasses override
 * SetActive to load or release content.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using UnityEngine;
using Directory = System.IO.Directory;
using Exception = System.Exception;
using File = System.IO.File;
using Path = System.IO.Path;
using BitConverter = System.BitConverter;
using String = System.String;
using StringComparison = System.StringComparison;

namespace DlcSupport
{
    public abstract class BaseDlc : IDlc
    {
        /// <summary>
        /// Read through IsActive; subclasses also test it to drop work that a deactivation has
        /// overtaken.
        /// </summary>
        protected bool isActive;
        protected String name;
        protected String url;
        protected String filePath;
        protected String md5Hash;
        /// <summary>
        /// Assigned only by Download, so CancelDownload must come after a Download call;
        /// OnDownloadComplete disposes it.
        /// </summary>
        private WebClient webClient;
        /// <summary>
        /// Callbacks of the latest Download call; a new call replaces them.
        /// </summary>
        private DownloadProgress downloadProgress;
        private DownloadFinished downloadFinished;
        /// <summary>
        /// Starts at -1 so the first progress report, even 0%, passes the change test in
        /// OnUpdateDownloadProgress.
        /// </summary>
        private int prevPercentage = -1;
        private int size;

        protected BaseDlc(string name, string url, string filePath, string md5Hash, int size)
        {
            this.name = name;
            this.url = url;
            this.filePath = filePath;
            this.md5Hash = md5Hash;
            this.size = size;
        }

        public bool IsActive()
        {
            return isActive;
        }

        public virtual void SetActive(bool active)
        {
            isActive = active;
        }

        /// <summary>
        /// With fullCheck false, only the file's existence is tested; with true, its content is
        /// also hashed against md5Hash.
        /// </summary>
        public void IsDownloaded(bool fullCheck, DownloadStateResult result)
        {
            UnityThreadHelper.TaskDistributor.Dispatch(() => CheckDownloadedFile(fullCheck, result));
        }

        public void CancelDownload()
        {
            webClient.CancelAsync();
        }

        private void CheckDownloadedFile(bool fullCheck, DownloadStateResult result)
        {
            bool isDownloaded = false;
            try
            {
                if (File.Exists(filePath))
                {
                    if (fullCheck)
                    {
                        using (MD5 md5 = MD5.Create())
                        using (FileStream stream = File.OpenRead(filePath))
                        {
                            // BitConverter gives upper-case byte pairs joined by dashes, e.g.
                            // bytes 0xAB, 0x01 give "AB-01", which becomes "ab01" before the
                            // case-insensitive comparison.
                            String hash = BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", String.Empty).ToLower();
                            isDownloaded = md5Hash.Equals(hash, StringComparison.InvariantCultureIgnoreCase);
                        }
                    }
                    else
                    {
                        isDownloaded = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as an unreadable file, counts as not downloaded instead of
                // reaching the caller.
                Debug.LogException(ex);
                isDownloaded = false;
            }
            // Runs after the try/catch, so one result is dispatched per check whether or not the
            // check threw.
            UnityThreadHelper.Dispatcher.Dispatch(() => result(this, isDownloaded));
        }

        /// <summary>
        /// A missing file is no error; other failures are logged and swallowed, so callers can't
        /// tell whether the file is gone.
        /// </summary>
        public void Delete()
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public int Size
        {
            get
            {
                return size;
            }
        }

        public void Download(DownloadProgress downloadProgress, DownloadFinished downloadFinished)
        {
            this.downloadProgress = downloadProgress;
            this.downloadFinished = downloadFinished;

            // Removes any earlier or partial file before the new download writes to filePath.
            Delete();
            // The ServicePointManager callback is process-wide: from here on every request accepts
            // a server certificate only when no SSL policy errors were reported.
            ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
            webClient = new WebClient();
            webClient.DownloadFileCompleted += OnDownloadComplete;
            webClient.DownloadProgressChanged += OnUpdateDownloadProgress;
            Uri uri = new Uri(url);
            // Creates persistentDataPath/DLCs if needed; CreateDirectory does nothing when it
            // already exists.
            String downloadedPath = Application.persistentDataPath + "/DLCs";
            Directory.CreateDirectory(downloadedPath);
            webClient.DownloadFileAsync(uri, filePath);
        }

        private void OnUpdateDownloadProgress(object sender, DownloadProgressChangedEventArgs e)
        {
            // Only changes are forwarded, so several reports of the same percentage, say 42%,
            // dispatch one callback.
            if (e.ProgressPercentage != prevPercentage)
            {
                prevPercentage = e.ProgressPercentage;
                UnityThreadHelper.Dispatcher.Dispatch(() => downloadProgress(this, e.ProgressPercentage));
            }
        }

        private void OnDownloadComplete(object sender, AsyncCompletedEventArgs e)
        {
            ((WebClient)sender).Dispose();
            // Error is tested before Cancelled; both paths delete the partial file and report
            // false. Success is reported without comparing md5Hash; IsDownloaded with fullCheck
            // true does that.
            if (e.Error != null)
            {
                Debug.LogException(e.Error);
                Delete();
                UnityThreadHelper.Dispatcher.Dispatch(() => downloadFinished(this, false));
            }
            else if (e.Cancelled)
            {
                Debug.LogWarning("Download: " + url + " cancelled");
                Delete();
                UnityThreadHelper.Dispatcher.Dispatch(() => downloadFinished(this, false));
                return;
            }
            else
            {
                UnityThreadHelper.Dispatcher.Dispatch(() => downloadFinished(this, true));
            }
        }
    }
}
