/*
 * Lists the states an application updater can report, from disabled through error.
 */
using Frontend.Infrastructure.Notification;

namespace Galtenix.Client
{
    enum AppUpdaterProgress
    {
        Disabled,
        Checking,
        Downloading,
        Installing,
        NewVersionAvailable,
        LatestVersion,
        Error
    }
}
