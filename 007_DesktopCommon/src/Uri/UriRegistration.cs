using System;
using System.IO;
using Microsoft.Win32;
using Desktop.Common;

namespace Desktop.Common.Uri
{
    using Registry = Microsoft.Win32.Registry;

    /// <summary>
    /// Registers the "galtenix" link scheme under the current user's classes key, so no elevation
    /// is needed.
    /// </summary>
    public static class UriRegistration
    {
        private static readonly string BinaryFileName = Path.GetFileName(Environment.GetCommandLineArgs()[0]);

        private const string UriRegisterBase = @"HKEY_CURRENT_USER\SOFTWARE\Classes\galtenix";
        private const string UrlProtocol = "URL Protocol";
        private const string DefaultIcon = @"\DefaultIcon";
        private const string CommandPath = @"\shell\open\command";
        private const string ProtocolName = "URI galteNix handler";

        public static void RegisterApplication()
        {
            // The default value names the scheme, and the empty "URL Protocol" value marks the key
            // as a link protocol for the shell.
            Registry.SetValue(UriRegisterBase, string.Empty, ProtocolName, RegistryValueKind.String);
            Registry.SetValue(UriRegisterBase, UrlProtocol, string.Empty, RegistryValueKind.String);

            // Without an executable name the scheme is left registered but with no open command.
            if (string.IsNullOrWhiteSpace(BinaryFileName))
            {
                return;
            }

            var executable = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BinaryFileName);
            // "%1" is quoted so that a link containing spaces reaches the app as one argument.
            Registry.SetValue(UriRegisterBase + CommandPath, string.Empty, "\"" + executable + "\" \"%1\"", RegistryValueKind.String);

            // ",1" selects the icon at index 1 inside the executable.
            Registry.SetValue(UriRegisterBase + DefaultIcon, string.Empty, executable + ",1", RegistryValueKind.String);

            // Parses "galtenix" links with HTTP rules in this process, so host and path split as
            // they do for http links.
            UriParser.Register(new HttpStyleUriParser(), "galtenix", 0);
        }
    }
}
