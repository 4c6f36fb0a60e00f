/*
 * Holds a process-wide, settable flag recording whether the application is shutting down.
 */
namespace Galtenix.Client.Configuration
{
    public static class ApplicationHelpers
    {
        public static bool IsShuttingDown { get; set; }
    }
}
