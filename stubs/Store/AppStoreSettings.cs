// Stand-in for the app store settings asset (AppStoresSupport.AppStoreSettings), read from Resources/AppStoreSettings.
using UnityEngine;
using UnityEngine.Store;

namespace AppStoresSupport
{
    public class AppStoreSettings : ScriptableObject
    {
        public string appId;
        public string appKey;

        public AppInfo getAppInfo()
        {
            AppInfo appInfo = new AppInfo();
            appInfo.appId = appId;
            appInfo.appKey = appKey;
            return appInfo;
        }
    }
}
