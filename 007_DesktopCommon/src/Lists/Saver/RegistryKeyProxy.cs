/*
 * Thin wrapper over a RegistryKey that exposes only the value and subkey operations needed to save
 * list settings. Every call is passed straight to the wrapped key.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Common.Lists.Saver
{
    public class RegistryKeyProxy : IRegistryKeyProxy
    {
        private readonly RegistryKey actualKey;
        public RegistryKeyProxy(RegistryKey actualKey)
        {
            this.actualKey = actualKey;
        }

        public void SetValueMultiString(string name, object value)
        {
            // Stored as REG_MULTI_SZ, so value is expected to be a string array.
            actualKey.SetValue(name, value, RegistryValueKind.MultiString);
        }

        public void DeleteSubKey(string subKey)
        {
            // RegistryKey.DeleteSubKey throws if the subkey still has child subkeys.
            actualKey.DeleteSubKey(subKey);
        }

        public void DeleteValue(string name, bool throwOnMissingValue)
        {
            actualKey.DeleteValue(name, throwOnMissingValue);
        }

        public IEnumerable<string> GetValueMultiString(string name)
        {
            // A missing value, or one stored as another kind, yields an empty sequence instead of
            // null.
            var result = actualKey.GetValue(name) as string[];
            if (result != null)
                return result.ToList();
            return Enumerable.Empty<string>();
        }


        public string GetStringValue(string tag)
        {
            // Returns null when the tag is absent; a non-string value makes the cast throw.
            return (string)actualKey.GetValue(tag);
        }

        public void SetValue(string tag, string value, RegistryValueKind valueKind)
        {
            actualKey.SetValue(tag, value, RegistryValueKind.String);
        }
    }
}
