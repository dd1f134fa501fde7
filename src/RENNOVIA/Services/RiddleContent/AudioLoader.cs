using System;
using RENNOVIA.FileStorage;

namespace RENNOVIA.Services.RiddleContent
{
    public static class AudioLoader
    {
        public static DownloadingProgress GetAssetBundle(string name, int timeout, float retryDelay) { throw new NotImplementedException("skeleton"); }
    }
}
