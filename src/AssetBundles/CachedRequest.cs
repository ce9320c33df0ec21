using System;
using System.Collections;
using System.IO;

using UnityEngine;

namespace AssetBundles {

    /// <summary>
    /// Represents a request for loading an asset bundle, it will be automatically cached for possible future use and loaded from cache next time.
    /// Works like WWW object, except Unity cannot download and cache at the same time.
    /// </summary>
    public class CachedRequest {
        /// <summary>
        /// Foreground limit for retryAttemptsLeft; after one Send it reports 2.
        /// </summary>
        const int FOREGROUND_ATTEMPTS = 3;
        /// <summary>
        /// Send waits only while more than this many requests are counted, so two running requests
        /// still let a third start and a fourth waits.
        /// </summary>
        const int SIMULTANEUSLY_REQUESTS = 2;
        public string url;

        // This is used only when the asset bundle is not known in cache yet, in that case we download it, cache manually and load from cache
        private bool httpRequestProcessed;
        /// <summary>
        /// SaveData nulls this on success, which moves progress from the download range into the
        /// cache-load range.
        /// </summary>
        public WWW httpRequest;
        public WWW wwwRequest;
        private Hash128 version;

        /// <summary>
        /// Seconds that progress may stay unchanged before error reports a timeout.
        /// </summary>
        public float timeout = 180.0f;
        public int attempts;

        private Coroutine sendAction;
        private Coroutine saveAction;
        private Coroutine retryAction;
        private bool started;
        /// <summary>
        /// DoRetry adds 5 seconds after each use, so successive waits are 0.1, 5.1, 10.1 seconds.
        /// </summary>
        private float nextRetryDelay = 0.1f;
        private bool _loadInBackground;

        /// <summary>
        /// Shared by every instance; counts requests that have started and are not yet disposed.
        /// </summary>
        private static int requestsNum;
        float lastProgress = -1.0f;
        private float lastProgressTime;
        /// <summary>
        /// Highest progress returned so far, so the reported value never moves backward.
        /// </summary>
        private float lastShownProgress;

        public bool loadInBackground {
            get { return _loadInBackground; }
            set {
                _loadInBackground = value;
                // Switching to background while a retry is waiting restarts it at once with the
                // short 0.1 second delay.
                if (value) {
                    nextRetryDelay = 0.1f;
                    if (retryAction != null) {
                        Retry();
                    }
                }
            }
        }

        public int retryAttemptsLeft {
            get {
                // Background loads have no retry limit.
                return loadInBackground ? int.MaxValue : FOREGROUND_ATTEMPTS - attempts;
            }
        }

        /// <summary>
        /// Builds the same path as Send, so "/a%20b.bundle" maps to
        /// "DownloadedBundles/a_20b.bundle"; returns true only when the bundle file existed.
        /// </summary>
        public static bool ClearCache(string url) {
            Uri uri = new Uri(url);
            string cachedPath = Application.temporaryCachePath + "/DownloadedBundles" + uri.AbsolutePath.Replace("%", "_");
            string versionPath = cachedPath + ".version";
            if (File.Exists(cachedPath)) {
                File.Delete(cachedPath);
                File.Delete(versionPath);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Starts a plain WWW at once, with no disk cache and no wait for a free slot, but it still
        /// counts toward requestsNum.
        /// </summary>
        public CachedRequest(string url) {
            this.url = url;
            started = true;
            requestsNum++;
            wwwRequest = new WWW(url);
        }

        /// <summary>
        /// started stays false until Send gets past the concurrency wait.
        /// </summary>
        public CachedRequest(string url, Hash128 version) {
            this.url = url;
            this.version = version;
            sendAction = Singleton<Scheduler>.instance.StartCoroutine(Send());
        }

        private IEnumerator Send() {
            // While waiting, error and isDone report nothing, and Dispose leaves the counter
            // alone.
            started = false;
            while (requestsNum > SIMULTANEUSLY_REQUESTS) {
                yield return new WaitForSeconds(0.005f * requestsNum);
            }
            started = true;
            requestsNum++;
            attempts++;

            lastProgress = 0.0f;
            lastProgressTime = Time.unscaledTime;

            if (url.StartsWith("file://")) {
                wwwRequest = WWW.LoadFromCacheOrDownload(url, version);
                yield break;
            }

            Uri uri = new Uri(url);
            string cachedPath = Application.temporaryCachePath + "/DownloadedBundles" + uri.AbsolutePath.Replace("%", "_");
            string versionPath = cachedPath + ".version";
            string cachedUrl = "file://" + cachedPath;
            // The stored text must equal Hash128.ToString of the requested version exactly.
            if (File.Exists(versionPath) && File.ReadAllText(versionPath) == version.ToString()) {
                // If we can see the file in the cache, check the file version. If it's the same we'll download it from cache
                wwwRequest = WWW.LoadFromCacheOrDownload(cachedUrl, version);
            } else {
                // Start asynchronous request and save the downloaded data to the cache
                httpRequestProcessed = false;
                // The version goes into the URL as a query parameter.
                httpRequest = new WWW(url + "?version=" + version);
                saveAction = Singleton<Scheduler>.instance.StartCoroutine(SaveData(cachedPath, version));
            }
        }

        public void Retry() {
            // Frees the current requests and the counter slot but keeps the files on disk; the
            // next Send adds one to attempts.
            Dispose(false);
            retryAction = Singleton<Scheduler>.instance.StartCoroutine(DoRetry());
        }

        public IEnumerator DoRetry() {
            WaitForSeconds wait = new WaitForSeconds(nextRetryDelay);
            nextRetryDelay += 5.0f;
            yield return wait;
            retryAction = null;
            sendAction = Singleton<Scheduler>.instance.StartCoroutine(Send());
        }

        /// <summary>
        /// Reading this also drives the timeout watch, so it must be polled. For example, if
        /// progress sits at 0.4 from time 10, the default 180 second timeout is reported once the
        /// time passes 190.
        /// </summary>
        public string error {
            get {
                if (!started) return null;
                if (httpRequest != null && !string.IsNullOrEmpty(httpRequest.error)) {
                    return httpRequest.error;
                }
                if (wwwRequest != null && !string.IsNullOrEmpty(wwwRequest.error)) {
                    return wwwRequest.error;
                }
                // During a cache load wwwRequest is the live request, so it takes priority.
                var actualRequest = wwwRequest != null ? wwwRequest : httpRequest;
                if (actualRequest == null) {
                    return null;
                }

                if (actualRequest.progress == lastProgress && Time.unscaledTime - timeout > lastProgressTime) {
                    return "Request Timed Out";
                } else if (actualRequest.progress != lastProgress)  {
                    lastProgress = actualRequest.progress;
                    lastProgressTime = Time.unscaledTime;
                }
                return null;
            }
        }

        public float progress {
            get {
                // Reports zero while a retry is waiting, but does not lower the stored maximum.
                if (retryAction != null) return 0.0f;
                lastShownProgress = Mathf.Max(lastShownProgress, actualProgress);
                return lastShownProgress;
            }
        }

        /// <summary>
        /// The download fills 0 to 0.7 and the cache load fills 0.7 to 1, so a download at 0.5
        /// gives 0.35 and a load at 0.5 gives 0.85. With neither request present it returns 1.
        /// </summary>
        private float actualProgress {
            get {
                if (!started) {
                    return 0;
                }
                if (httpRequest != null) {
                    return httpRequest.progress * 0.7f;
                }
                if (wwwRequest != null) {
                    return 0.7f + 0.3f * wwwRequest.progress;
                }
                return 1.0f;
            }
        }

        public bool isDone {
            get {
                if (!started) return false;
                if (retryAction != null) return false;
                // In background mode, SaveData leaves both requests null, so this turns true while
                // assetBundle is still null.
                if (httpRequest != null && !httpRequestProcessed) return false;
                if (wwwRequest != null && !wwwRequest.isDone) return false;
                return true;
            }
        }

        public AssetBundle assetBundle {
            get {
                return wwwRequest != null ? wwwRequest.assetBundle : null;
            }
        }

        /// <summary>
        /// Stops all three coroutines and disposes both WWW objects; when deleteFiles is true it
        /// also removes the cached files.
        /// </summary>
        public void Dispose(bool deleteFiles = false) {
            // This decrement matches the increment in Send or the constructor, once, so unstarted
            // or already disposed requests never touch the shared count.
            if (started) requestsNum--;
            started = false;
            if (deleteFiles) ClearCache(url);
            if (sendAction != null) {
                Singleton<Scheduler>.instance.StopCoroutine(sendAction);
                sendAction = null;
            }
            if (saveAction != null) {
                Singleton<Scheduler>.instance.StopCoroutine(saveAction);
                saveAction = null;
            }
            if (retryAction != null) {
                Singleton<Scheduler>.instance.StopCoroutine(retryAction);
                retryAction = null;
            }
            if (httpRequest != null) {
                httpRequest.Dispose();
                httpRequest = null;
            }
            if (wwwRequest != null) {
                wwwRequest.Dispose();
                wwwRequest = null;
            }
        }

        /// <summary>
        /// The data file is written before the version file, so a matching version implies the
        /// bytes were saved. On a failed download, httpRequest is kept so that error can report it.
        /// </summary>
        private IEnumerator SaveData(string path, Hash128 version) {
            yield return httpRequest;
            if (httpRequest != null && string.IsNullOrEmpty(httpRequest.error)) {
                string versionPath = path + ".version";
                FileTool.MakeDirsWriteBytes(path, httpRequest.bytes);
                FileTool.MakeDirsWriteText(versionPath, version.ToString());
                httpRequest.Dispose();
                httpRequest = null;

                // Only load data from file if we need the data immediately
                if (!loadInBackground) {
                    string cachedUrl = "file://" + path;
                    wwwRequest = WWW.LoadFromCacheOrDownload(cachedUrl, version);
                }
            }
            // Set whether or not the download succeeded, so isDone can become true in both cases.
            httpRequestProcessed = true;
        }

        /// <summary>
        /// Zeroes the shared counter without touching any live request.
        /// </summary>
        public static void ResetCache() {
            requestsNum = 0;
        }
    }
}
