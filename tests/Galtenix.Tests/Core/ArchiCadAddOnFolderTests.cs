/*
 * Checks which add-on folder GetAddOnFolderPathImpl picks for a host instance, with the registry,
 * the language and the disk replaced by delegates over the test's arguments. A null manager path,
 * home or locale makes that lookup answer Nothing, and only the paths passed as existing count as
 * folders on disk. The first test shows the order in which folders are tried, and the second what
 * comes back when none fits.
 */
using System.Collections.Generic;
using System.IO;
using Infrastructure.Syntax;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts;
using Torvoza.Galtenix.AddOns.ArchiCAD.installer_parts.localization;
using Xunit;

namespace Galtenix.Tests.Core
{
    /// <summary>
    /// Install the ArchiCAD add-on: where the installer copies an instance's add-on files. The
    /// registry, language and disk reach GetAddOnFolderPathImpl through its delegates.
    /// </summary>
    public class ArchiCadAddOnFolderTests
    {
        /// <summary>
        /// Path.Combine is passed as the join, so expected paths built here with it compare equal
        /// to what the lookup builds.
        /// </summary>
        private static ICanGetAddOnFolderPath Lookup(string managerPath, string home, Locale? locale, params string[] existing)
        {
            var folders = new HashSet<string>(existing);
            return new GetAddOnFolderPathImpl(
                AddOnFolderNamesRegister.Instance,
                name => managerPath == null ? Maybe<string>.Nothing : Maybe.AThing(managerPath),
                name => home == null ? Maybe<string>.Nothing : Maybe.AThing(home),
                name => locale.HasValue ? Maybe.AThing(locale.Value) : Maybe<Locale>.Nothing,
                Path.Combine,
                folders.Contains);
        }

        [Fact]
        public void The_add_on_managers_folder_comes_first_then_the_home_folders_add_on_folder()
        {
            var home = Path.Combine("C:", "ArchiCAD 17");
            var manager = Path.Combine("D:", "MyAddOns");
            var addOns = Path.Combine(home, "Add-Ons");
            var extensions = Path.Combine(home, "Extensions");

            Assert.Equal(manager, Lookup(manager, home, Locale.GER, manager, addOns).GetAddOnFolderPath("ArchiCAD 17").Value);
            // A folder the add-on manager names but that is gone does not count.
            Assert.Equal(addOns, Lookup(manager, home, Locale.GER, addOns).GetAddOnFolderPath("ArchiCAD 17").Value);
            // With no manager and no locale, Extensions under the home folder is chosen when it is
            // the only folder present.
            Assert.Equal(extensions, Lookup(null, home, null, extensions).GetAddOnFolderPath("ArchiCAD 17").Value);
        }

        [Fact]
        public void Without_a_home_folder_or_an_add_on_folder_in_it_the_instance_has_no_folder()
        {
            var noHome = Lookup(null, null, Locale.INT).GetAddOnFolderPath("ArchiCAD 16");
            Assert.False(noHome.HasValue);
            Assert.Contains("ArchiCAD 16", noHome.Exception);

            var home = Path.Combine("C:", "ArchiCAD 16");
            // Only the home folder itself exists here, nothing below it, so the error must name
            // the home path and not only the instance.
            var noFolder = Lookup(null, home, Locale.INT, home).GetAddOnFolderPath("ArchiCAD 16");
            Assert.False(noFolder.HasValue);
            Assert.Contains(home, noFolder.Exception);
        }
    }
}
