/*
 * Gives the rest of the program registry access through one shared instance, passing typed reads,
 * writes and deletions to the static Registry helpers. Its constructor stores project-specific key
 * locations in static fields of Registry.Key, so project settings such as LastUsedRdsViewFilter
 * can be used only after it exists. GetKeyValueNames walks a RegistryKeyPath from its root
 * downward and lists the values at the end of the path.
 */
namespace Torvoza.Galtenix.Classes.Registry
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Domain;
    using Infrastructure.Framework.Execution;
    using Infrastructure.Syntax;
    using Microsoft.Win32;

    [Singleton]
    public class RegistryProvider : IRegistryProvider
    {
        /// <summary>
        /// Each entry is a function rather than a stored key, so the root key is fetched only when
        /// a lookup needs it.
        /// </summary>
        private readonly Dictionary<string, Func<RegistryKey>> rootNodeMap = new Dictionary<string, Func<RegistryKey>>
                                    {
                                        { "HKEY_CURRENT_USER", () => Microsoft.Win32.Registry.CurrentUser },
                                        { "HKEY_CLASSES_ROOT", () => Microsoft.Win32.Registry.ClassesRoot },
                                        { "HKEY_LOCAL_MACHINE", () => Microsoft.Win32.Registry.LocalMachine },
                                        { "HKEY_USERS", () => Microsoft.Win32.Registry.Users },
                                        { "HKEY_CURRENT_CONFIG", () => Microsoft.Win32.Registry.CurrentConfig }
                                    };

        public RegistryProvider(IProject project)
        {
            this.LoadDynamicRegistryKeys(project);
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

        public void ClearValue(Registry.IKey galtenixKey)
        {
            Registry.ClearValue(galtenixKey);
        }

        public IEnumerable<RegistryEntry> GetKeyValueNames(RegistryKeyPath key)
        {
            var keys = key.StartingFromRoot.Select(x => x.RegistryKey).ToArray();
            // An unknown root name gives an empty Maybe, which the later steps carry through to an
            // empty result.
            var rootNodeAction = this.rootNodeMap.ContainsKey(keys[0]) ? Maybe.AThing(this.rootNodeMap[keys[0]]()) : Maybe<RegistryKey>.Nothing;
            var nextNode = keys.GetEnumerator();
            // Skips the root name, which rootNodeMap has already resolved.
            nextNode.MoveNext();
            while (nextNode.MoveNext())
            {
                // OpenSubKey opens each subkey read-only and returns null when it is missing.
                // Example: for HKEY_CURRENT_USER\Software\galtenix the loop opens Software and
                // then galtenix.
                rootNodeAction = rootNodeAction.TakeMaybe(x => x.OpenSubKey((string)nextNode.Current).AThingOrNothing());
            }

            // Each value name is paired with its value, read with string.Empty as the default. If
            // the root or any subkey was missing, the result is an empty sequence rather than an
            // error.
            return rootNodeAction.Take(x => x.GetValueNames().Select(name => RegistryEntry.Create(name, x.GetValue(name, string.Empty)))).Else(Enumerable.Empty<RegistryEntry>);
        }

        private void LoadDynamicRegistryKeys(IProject project)
        {
            // For example, server "srv", database "db" and id 7 give
            // HKEY_CURRENT_USER\Software\galtenix\Projects\srv\db\7.
            Registry.Key.ProjectRegistryKeyPrefix = @"HKEY_CURRENT_USER\Software\galtenix\Projects\" + project.ServerName + @"\" + project.DatabaseName + @"\" + project.Id;

            // This key is created without the plugin prefix, so its value name is exactly
            // LastUsedRfpViewFilter under the project key.
            Registry.Key.LastUsedRdsViewFilter = new Registry.Key("LastUsedRfpViewFilter", false, Registry.Key.ProjectRegistryKeyPrefix);
        }
    }
}
