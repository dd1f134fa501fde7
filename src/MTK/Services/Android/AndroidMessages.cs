using System.IO;

namespace MTK.Services.Android
{
    /// <summary>Messages between the maker's apps on one device: one file per action in the device's shared folder, a line per message.</summary>
    public static class AndroidMessages
    {
        public enum SendAction { IAPShares, IAPShareRequest }

        public static void SendMessage(SendAction action, string message)
        {
            File.AppendAllLines(PathOf(action), new[] { message.Replace('\n', ' ') });
        }

        public static string[] ReadMessages(SendAction action)
        {
            var path = PathOf(action);
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        private static string PathOf(SendAction action)
        {
            return Path.Combine(AndroidDevice.sharedFolder, "mg_" + action.ConvertToString() + ".txt");
        }
    }
}
