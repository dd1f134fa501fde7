/*
 * A lazily created ScriptableObject singleton that requests audio asset bundles through
 * AudioLoader. Each finished download adds its bundle to the public assetBundles list, and a
 * failure logs the response code.
 */
using System.Collections.Generic;
using RENNOVIA.Services.RiddleContent;
using RENNOVIA.FileStorage;
using UnityEngine;

namespace SuperNumbers.Common.Server {
    public class ContentDownloader : ScriptableObject {
        private static ContentDownloader _instance;
        public List<AssetBundle> assetBundles = new List<AssetBundle>();
        /// <summary>
        /// Unity's null check is also true for a destroyed instance, so a new one is created then.
        /// </summary>
        public static ContentDownloader instance {
            get {
                if (_instance == null) {
                    _instance = CreateInstance<ContentDownloader>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Asks for 23 bundles: num and monster sets for ten language codes, plus music, food and
        /// bucket. All use the same 120 and 5.0f arguments. Nothing stops a second call from
        /// requesting them again.
        /// </summary>
        public void EnableDownloader() {
            AudioLoader.GetAssetBundle("en_num", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("de_num", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("fr_num", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("es_num", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("tr_num", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("pt_num", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("it_num", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("ja_num", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("ko_num", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("zh_num", 120, 5.0f).OnComplited += OnLoadComplete;

            AudioLoader.GetAssetBundle("en_monster", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("de_monster", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("fr_monster", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("es_monster", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("tr_monster", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("pt_monster", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("it_monster", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("ja_monster", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("ko_monster", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("zh_monster", 120, 5.0f).OnComplited += OnLoadComplete;

            AudioLoader.GetAssetBundle("music", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("food", 120, 5.0f).OnComplited += OnLoadComplete;
            AudioLoader.GetAssetBundle("bucket", 120, 5.0f).OnComplited += OnLoadComplete;
        }

        /// <summary>
        /// Bundles are appended in the order the callbacks fire, and a null result is skipped.
        /// </summary>
        private void OnLoadComplete(DownloadingProgress downloadingProgress) {
            if (downloadingProgress.result == null) {
                Debug.Log(downloadingProgress.responseCode);
                return;
            }
            assetBundles.Add(downloadingProgress.result);
        }

        private void TestMethod() {
            
        }
    }
}
