using System;

namespace MTK.Services.Android
{
    public static class AndroidMessages
    {
        public enum SendAction { IAPShares, IAPShareRequest }
        public static void SendMessage(SendAction action, string message) { throw new NotImplementedException("skeleton"); }
        public static string[] ReadMessages(SendAction action) { throw new NotImplementedException("skeleton"); }
    }
}
