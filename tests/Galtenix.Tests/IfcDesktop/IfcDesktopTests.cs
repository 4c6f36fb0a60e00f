using System.Collections.Generic;
using System.Linq;
using Desktop.Ifc.AttributeConfigurations;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.IFCImport.Systems.ClassificationSuggestions;
using Xunit;

namespace Galtenix.Tests.IfcDesktop
{
    // D32 (systems import: system classification suggested from the components' codes) and
    // D33 (choosing an IFC attribute configuration from the toolbar menu).
    public class IfcDesktopTests
    {
        [Fact]
        public void Systems_import_suggests_the_system_codes_most_component_codes_point_to()
        {
            var service = new SystemClassificationsFromComponentClassificationsServiceTfm();

            // "AG" votes 233 and 264, "AR" votes 221, 233, 264 and 721; "??" is unknown and skipped.
            var suggestions = service.GetSuggestionsFor(new[] { "AG", "AR", "??" }).ToList();

            Assert.Equal(new[] { "233", "264", "221", "721" }, suggestions);
            Assert.Empty(service.GetSuggestionsFor(new string[0]));
        }

        [Fact]
        public void Choosing_an_attribute_configuration_reports_it_with_its_checked_state()
        {
            var configuration = new NamedConfiguration("IFC rooms");
            var item = new IfcConfigurationViewModel(configuration, false);
            var seen = new List<KeyValuePair<IAttributeConfiguration, bool>>();
            item.ConfigurationSelectedChanged += (c, selected) => seen.Add(new KeyValuePair<IAttributeConfiguration, bool>(c, selected));

            item.IsChecked = true;
            item.Command.Execute(null);

            Assert.Equal("IFC rooms", item.Header);
            Assert.False(item.IsSeparator);
            Assert.Single(seen);
            Assert.Same(configuration, seen[0].Key);
            Assert.True(seen[0].Value);
            Assert.True(new IfcConfigurationViewModel().IsSeparator);
        }

        // Test input: a configuration as the Ifc configuration manager hands it to the menu.
        private class NamedConfiguration : IAttributeConfiguration
        {
            public NamedConfiguration(string name) { Name = name; }
            public string Name { get; }
            public IEnumerable<IAttributeConfigurationElement> Elements => new IAttributeConfigurationElement[0];
            public IAttributeDefinition GaltenixAttributeKeyDefinition => null;
            public IAttributeConfigurationElement KeyAttributeDefinition => null;
            public IExternalAttributeDefinition ExternalAttributeKeyDefinition => null;
            public IEnumerable<IAttributeDefinition> AllGaltenixDbAttributes => new IAttributeDefinition[0];
        }
    }
}
