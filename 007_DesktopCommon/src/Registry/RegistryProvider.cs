/*
 * Forwards typed value reads and writes to the static Registry helper, and lists the values stored
 * under a RegistryKeyPath by opening keys from the hive downward. Construction sets the
 * project-specific key prefix and the last-used view filter key as static state on Registry.Key,
 * so they follow the most recently constructed provider.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Framework.Execution;
using Infrastructure.Syntax;
using Microsoft.Win32;

namespace Desktop.Common.Registry
{
    [Singleton]
    public class RegistryProvider : IRegistryProvider
    {
        /// <summary>
        /// Maps each hive name accepted by RegistryKeyPath to the matching Microsoft.Win32.Registry
        /// root key.
        /// </summary>
        private readonly Dictionary<string, System.Func<RegistryKey>> rootNodeMap = new[]
        {
            new { Key = "HKEY_CURRENT_USER", Value = new System.Func<RegistryKey>(() => Microsoft.Win32.Registry.CurrentUser) },
            new { Key = "HKEY_CLASSES_ROOT", Value = new System.Func<RegistryKey>(() => Microsoft.Win32.Registry.ClassesRoot) },
            new { Key = "HKEY_LOCAL_MACHINE", Value = new System.Func<RegistryKey>(() => Microsoft.Win32.Registry.LocalMachine) },
            new { Key = "HKEY_USERS", Value = new System.Func<RegistryKey>(() => Microsoft.Win32.Registry.Users) },
            new { Key = "HKEY_CURRENT_CONFIG", Value = new System.Func<RegistryKey>(() => Microsoft.Win32.Registry.CurrentConfig) }
        }.ToDictionary(x => x.Key, x => x.Value);

        public RegistryProvider(IProject project)
        {
            LoadDynamicRegistryKeys(project);
        }

        public string ReadString(Registry.IKey key)
        {
            return Registry.ReadString(key);
        }

        public int ReadInt(Registry.IKey key)
        {
            return Registry.ReadInt(key);
        }

        public int ReadInt(Registry.IKey key, int defaultValue)
        {
            return Registry.ReadInt(key, defaultValue);
        }

        public void WriteString(Registry.IKey key, string value)
        {
            Registry.WriteString(key, value);
        }

        public void WriteInt(Registry.IKey key, int value)
        {
            Registry.WriteInt(key, value);
        }

        public void ClearValue(Registry.IKey galtenixKey)
        {
            Registry.ClearValue(galtenixKey);
        }

        public IEnumerable<RegistryEntry> GetKeyValueNames (RegistryKeyPath key)
        {
            // For HKEY_CURRENT_USER\Software\A this gives [HKEY_CURRENT_USER, Software, A]: the
            // root comes from the map and Software, then A, are opened beneath it.
            var rootToLeafNames = key.StartingFromRoot.Select(x => x.RegistryKey).ToArray();

            Maybe<RegistryKey> lastFoundKey = rootNodeMap.ContainsKey(rootToLeafNames[0])
                ? rootNodeMap[rootToLeafNames[0]].Invoke().AThingOrNothing()
                : Maybe<RegistryKey>.Nothing;

            var nextNode = rootToLeafNames.GetEnumerator();
            // Skips the root name, which the map already resolved.
            nextNode.MoveNext();
            while (nextNode.MoveNext())
            {
                // OpenSubKey returns null for a missing subkey, which becomes Nothing.
                lastFoundKey = lastFoundKey
                    .TakeMaybe(x => x.OpenSubKey(nextNode.Current.ToString()).AThingOrNothing());
            }
            // If the root is unknown or any key on the path could not be found the result is
            // empty; a value that vanishes between listing and reading comes back as an empty
            // string.
            return lastFoundKey.Take(x => x.GetValueNames().Select(name => RegistryEntry.Create (name, x.GetValue(name, string.Empty)))).Else(Enumerable.Empty<RegistryEntry>);
        }

        private void LoadDynamicRegistryKeys(IProject project)
        {
            // With server srv, database db and id 7 the prefix ends in Projects\srv\db\7.
            Registry.Key.ProjectRegistryKeyPrefix = @"HKEY_CURRENT_USER\Software\galtenix\Projects\" + project.ServerName + @"\" + project.DatabaseName + @"\" + project.Id;

            Registry.Key.LastUsedRdsViewFilter = new Registry.Key(@"LastUsedRfpViewFilter", false, Registry.Key.ProjectRegistryKeyPrefix);
        }
    }
}
