using System;
using UnityEngine;

namespace RENNOVIA.FileStorage
{
    /// <summary>A download under way: OnComplited is raised once, with the bundle, or with null and the response code.</summary>
    public class DownloadingProgress
    {
        public event Action<DownloadingProgress> OnComplited;
        public AssetBundle result;
        public long responseCode;

        internal void Complete(AssetBundle bundle, long code)
        {
            result = bundle;
            responseCode = code;
            if (OnComplited != null)
            {
                OnComplited(this);
            }
        }
    }
}
