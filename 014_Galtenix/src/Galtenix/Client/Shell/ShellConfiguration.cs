/*
 * Holds the narrow (75) and wide (360) sidebar widths that ShellViewModel uses as the content's
 * left margin.
 */
namespace Galtenix.Client.Shell
{
    public static class ShellConfiguration
    {
        public static double NarrowSidebarWidth => 75;

        public static double WideSidebarWidth => 360;
    }
}
