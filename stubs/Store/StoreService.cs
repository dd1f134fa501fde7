// Stand-in for the app store sign-in service (UnityEngine.Store): there is no sign-in service here, so a login fails unless a test allows it.
namespace UnityEngine.Store
{
    public interface ILoginListener
    {
        void OnInitialized();
        void OnInitializeFailed(string message);
        void OnLogin(UserInfo userInfo);
        void OnLoginFailed(string message);
    }

    public class AppInfo
    {
        public string appId;
        public string appKey;
    }

    public class UserInfo
    {
        public string userId { get; private set; }
        public string channel { get; private set; }

        internal UserInfo(string userId, string channel)
        {
            this.userId = userId;
            this.channel = channel;
        }
    }

    public static class StoreService
    {
        private static AppInfo _appInfo;
        private static UserInfo _testUser;

        public static void Initialize(AppInfo appInfo, ILoginListener listener)
        {
            if (appInfo == null || string.IsNullOrEmpty(appInfo.appId) || string.IsNullOrEmpty(appInfo.appKey))
            {
                _appInfo = null;
                listener.OnInitializeFailed("StoreService: the app info needs an appId and an appKey");
                return;
            }
            _appInfo = appInfo;
            listener.OnInitialized();
        }

        public static void Login(ILoginListener listener)
        {
            if (_appInfo == null)
                listener.OnLoginFailed("StoreService: not initialized");
            else if (_testUser == null)
                listener.OnLoginFailed("no sign-in service on this machine");
            else
                listener.OnLogin(_testUser);
        }

        // Test control: from now on a login succeeds as this user.
        public static void AllowLoginForTest(string userId, string channel)
        {
            _testUser = new UserInfo(userId, channel);
        }

        // Test control: logins fail again and the service is no longer initialized.
        public static void ResetForTest()
        {
            _testUser = null;
            _appInfo = null;
        }
    }
}
