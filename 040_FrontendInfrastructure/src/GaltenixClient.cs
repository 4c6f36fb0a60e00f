/*
 * Holds the one client application object for the process, set by InitializeGaltenixClient and
 * read back through Current.
 */
namespace Frontend.Infrastructure {
    public static class GaltenixClient {
        public static IGaltenixClientApplication Current { get; private set; }
        public static void InitializeGaltenixClient(IGaltenixClientApplication app) {
            GaltenixClient.Current = app;
        }
    }
}
