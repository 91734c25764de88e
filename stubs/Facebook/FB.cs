// Stand-in for the Facebook Unity SDK (Facebook.Unity.FB): initialises in a later frame; nothing is sent.
namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            SdkLater.Frames(1, () =>
            {
                IsInitialized = true;
                onInitComplete?.Invoke();
            });
        }

        public static void ActivateApp()
        {
        }
    }
}
