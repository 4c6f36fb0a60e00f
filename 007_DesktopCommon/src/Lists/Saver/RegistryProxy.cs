/*
 * Opens or creates the per-user registry key where list window settings are saved and wraps it in
 * a RegistryKeyProxy.
 */
using Microsoft.Win32;
using Frontend.WPF.ClientConfiguration;

namespace Desktop.Common.Lists.Saver
{
    internal class RegistryProxy : IRegistryProxy
    {
        private readonly IAppSettings appSettings;

        public RegistryProxy(IAppSettings appSettings)
        {
            this.appSettings = appSettings;
        }

        public IRegistryKeyProxy GetRegistryKey(string tag)
        {
            var registryKey = GetRegistryKeyInternal(tag);
            return new RegistryKeyProxy(registryKey);
        }

        private RegistryKey GetRegistryKeyInternal(string tag)
        {
            var projectKey = appSettings.FullProjectRegistryKey;
            string key = projectKey + @"\listwindows\" + tag;
            // The key sits under HKEY_CURRENT_USER, e.g. project key "Software\App" and tag
            // "Orders" give "Software\App\listwindows\Orders". It is opened writable, and created
            // with read-write access when it does not exist yet.
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(key, true) ?? Microsoft.Win32.Registry.CurrentUser.CreateSubKey(key, RegistryKeyPermissionCheck.ReadWriteSubTree);
        }
    }
}
