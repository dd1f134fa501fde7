/*
 * Runs each download as a coroutine on one hidden host object that is kept across scene loads, and
 * reports the outcome through the returned DownloadingProgress.
 */
using System.Collections;
using RENNOVIA.FileStorage;
using UnityEngine;

namespace RENNOVIA.Services.RiddleContent
{
    /// <summary>Downloads the sound bundles from the audio file storage.</summary>
    public static class AudioLoader
    {
        private const string folder = "audio/";
        private static Loader _loader;

        private class Loader : MonoBehaviour
        {
        }

        /// <summary>
        /// Starts the download; the progress completes on a later frame. With no connection the request is retried
        /// every retryDelay seconds until timeout seconds have passed.
        /// </summary>
        public static DownloadingProgress GetAssetBundle(string name, int timeout, float retryDelay)
        {
            if (!_loader)
            {
                _loader = new GameObject("_AudioLoader").AddComponent<Loader>();
                Object.DontDestroyOnLoad(_loader.gameObject);
            }
            var progress = new DownloadingProgress();
            _loader.StartCoroutine(Download(progress, name, Time.time + timeout, retryDelay));
            return progress;
        }

        private static IEnumerator Download(DownloadingProgress progress, string name, float endTime, float retryDelay)
        {
            var service = AppSettings.instance.FileStorage.StorageForAudioLoader.ConvertToString();
            byte[] bytes = null;
            // -1 means no answer yet; the request callback sets the real code.
            long code = -1;
            while (true)
            {
                FileStorageServer.Request(service, folder + name, (data, responseCode) =>
                {
                    bytes = data;
                    code = responseCode;
                });
                while (code < 0)
                {
                    yield return null;
                }
                // Only code 0 retries, and only while another try can start before endTime.
                // Example: timeout 10 and retryDelay 3 from time 0 try again near 3, 6 and 9, then
                // stop since 9 + 3 exceeds 10, ignoring request time.
                if (code != 0 || Time.time + retryDelay > endTime)
                {
                    break;
                }
                code = -1;
                yield return new WaitForSeconds(retryDelay);
            }
            // Any code other than 200 completes with a null bundle, including 0 after the last
            // try.
            progress.Complete(code == 200 ? AssetBundle.LoadFromMemory(bytes) : null, code);
        }
    }
}
