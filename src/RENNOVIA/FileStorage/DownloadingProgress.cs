using System;
using UnityEngine;

namespace RENNOVIA.FileStorage
{
    public class DownloadingProgress
    {
        public event Action<DownloadingProgress> OnComplited;
        public AssetBundle result;
        public long responseCode;
    }
}
