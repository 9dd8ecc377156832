// Stand-in for the Facebook SDK (namespace Facebook.Unity): a local login, nothing leaves the machine.
namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }
        public static void Init() { IsInitialized = true; }
    }
}
