// Stand-in for the Facebook SDK for Unity: it initialises at once and reports every share done.
// Nothing is sent anywhere.
using System;

namespace Facebook.Unity
{
    public interface IShareResult
    {
        bool Cancelled { get; }
        string Error { get; }
        string PostId { get; }
    }

    public static class FB
    {
        class ShareResult : IShareResult
        {
            public bool Cancelled => false;
            public string Error => null;
            public string PostId => null;
        }

        public static bool IsInitialized { get; private set; }

        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        public static void ActivateApp() { }

        public static void ShareLink(Uri contentURL, string contentTitle, string contentDescription, Uri photoURL, Action<IShareResult> callback)
        {
            Console.WriteLine("Shared " + contentURL);
            callback(new ShareResult());
        }
    }
}
