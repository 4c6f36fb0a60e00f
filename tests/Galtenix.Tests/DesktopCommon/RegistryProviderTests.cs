/*
 * Exercises the registry provider and the list settings persister against the real current-user
 * hive. Project values land under a path built from the stub project's server, database and a
 * fresh GUID id. List layouts go under a GUID root, so runs never share keys. Each test deletes
 * its subtree in a finally block, passing false so that a subtree that was never created raises no
 * error. The layout test writes the two values directly, then reads them back and resets them
 * through the persister.
 */
using System;
using System.Linq;
using Desktop.Common.Lists.Saver;
using Desktop.Common.Registry;
using Domain;
using Xunit;

namespace Galtenix.Tests.DesktopCommon
{
    /// <summary>
    /// User options live in the registry (HKEY_CURRENT_USER\Software\galtenix); per-project ones under
    /// the project's server, database and id. The Revit/ArchiCAD options read them back through the
    /// registry provider.
    /// </summary>
    public class RegistryProviderTests
    {
        private sealed class Project : IProject
        {
            /// <summary>
            /// A new id per instance gives each test its own project key.
            /// </summary>
            public string Id { get; } = Guid.NewGuid().ToString("N");
            public string Name => "Test";
            public string DatabaseName => "testdb";
            public string ServerName => "testserver";
            public string Constructor => "Test";
        }

        private sealed class ListKeys : IRegistryProxy
        {
            /// <summary>
            /// A unique root per instance. GetRegistryKey creates the tag's key below listwindows
            /// when it is absent.
            /// </summary>
            public string Root { get; } = @"Software\galtenix\Tests\" + Guid.NewGuid().ToString("N");

            public IRegistryKeyProxy GetRegistryKey(string tag) =>
                new RegistryKeyProxy(Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Root + @"\listwindows\" + tag));
        }

        [Fact]
        public void Project_option_is_written_read_listed_and_cleared_under_the_project_path()
        {
            var project = new Project();
            var provider = new RegistryProvider(project);
            var key = Registry.Key.LastUsedRdsViewFilter;
            var projectPath = $@"HKEY_CURRENT_USER\Software\galtenix\Projects\testserver\testdb\{project.Id}";
            try
            {
                Assert.Equal(projectPath, key.RegistryPath);
                Assert.Equal("LastUsedRfpViewFilter", key.RegistryKey);
                // An unset value reads back as an empty string, not null.
                Assert.Equal(string.Empty, provider.ReadString(key));

                provider.WriteString(key, "Filter A");
                Assert.Equal("Filter A", provider.ReadString(key));

                // Create returns a nullable, which has a value only for a path that starts at a
                // registry root, as the second test shows.
                var path = RegistryKeyPath.Create(projectPath);
                Assert.True(path.HasValue);
                // The project key holds only this one value, so listing it yields a single entry
                // with its name and value.
                var entry = Assert.Single(provider.GetKeyValueNames(path.Value));
                Assert.Equal("LastUsedRfpViewFilter", entry.ValueName);
                Assert.Equal("Filter A", entry.Value);

                // After ClearValue, reads fall back to an empty string and the key lists no
                // values.
                provider.ClearValue(key);
                Assert.Equal(string.Empty, provider.ReadString(key));
                Assert.Empty(provider.GetKeyValueNames(path.Value));
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(@"Software\galtenix\Projects\testserver\testdb\" + project.Id, false);
            }
        }

        [Fact]
        public void Key_paths_must_start_at_a_registry_root_and_missing_keys_list_nothing()
        {
            // A path without a hive root, or one with an unknown root name, gives no value.
            Assert.False(RegistryKeyPath.Create(@"Software\galtenix").HasValue);
            Assert.False(RegistryKeyPath.Create(@"HKEY_NOWHERE\Software").HasValue);

            var path = RegistryKeyPath.Create(@"HKEY_CURRENT_USER\Software\galtenix\" + Guid.NewGuid().ToString("N"));
            Assert.True(path.HasValue);
            // StartingFromRoot yields the path's parts from the hive downward.
            Assert.Equal(new[] { "HKEY_CURRENT_USER", "Software", "galtenix" }, path.Value.StartingFromRoot.Take(3).Select(p => p.RegistryKey));
            // The random last part was never created, so listing it yields nothing rather than an
            // error.
            Assert.Empty(new RegistryProvider(new Project()).GetKeyValueNames(path.Value));
        }

        // A list's column layout is kept per user as two values under the list's key; resetting
        // it removes both, so the list shows its default columns again.
        [Fact]
        public void Resetting_a_saved_list_layout_removes_its_columns_and_widths()
        {
            var keys = new ListKeys();
            var persister = new ListSettingsRegistryPersister(keys);
            try
            {
                var key = keys.GetRegistryKey("Rooms");
                key.SetValueMultiString(ListSettingsRegistryPersister.ColumnsKeyName, new[] { "number", "name" });
                key.SetValueMultiString(ListSettingsRegistryPersister.WidthsKeyName, new[] { "80", "140" });
                // LoadDefaults pairs each saved column with its width, parsed from the stored
                // strings.
                Assert.Equal(new[] { 80, 140 }, persister.LoadDefaults("Rooms").Select(c => c.Width));

                persister.DeleteColumnsAndWidth("Rooms");
                // With both values deleted there is no saved layout, so no columns come back.
                Assert.Empty(persister.LoadDefaults("Rooms"));
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(keys.Root, false);
            }
        }
    }
}
