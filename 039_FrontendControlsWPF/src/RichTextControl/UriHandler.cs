using System;
using System.Diagnostics;

namespace Frontend.Controls.WPF.RichTextControl
{
    /// <summary>
    /// Opens a link clicked in rich text with the program the system links to its scheme (the browser for
    /// web links, the client for galtenix:// links).
    /// </summary>
    public static class UriHandler
    {
        public static void LaunchUri(Uri uri)
        {
            if (uri == null)
            {
                return;
            }

            Process.Start(new ProcessStartInfo(uri.AbsoluteUri) { UseShellExecute = true });
        }
    }
}
