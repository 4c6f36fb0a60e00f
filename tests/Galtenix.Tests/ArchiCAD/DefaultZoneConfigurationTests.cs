using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Import;
using Integration.Concepts.Syncing;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Xunit;

namespace Galtenix.Tests.ArchiCAD
{
    // Syncing zones with rooms without a saved configuration runs on the add-in's default one:
    // a zone is paired with its room by the room id kept in the zone's user data, the measured values
    // and the number go from the model to the database, the name from the database to the model.
    public class DefaultZoneConfigurationTests
    {
        private sealed class ZoneAttributes : IExternalAttributeManager
        {
            public bool SupportsAttributeCreation => false;

            public IEnumerable<IExternalAttributeDefinition> GetAllExternalAttributeDefinitions() =>
                new[] { "__ZONE_USERDATA__", "ROOM_AREA", "ROOM_NUMBER", "ROOM_PERIM", "ROOM_HEIGHT", "ROOM_NAME" }
                    .Select(id => new ACZoneAttributeDefinition(id, id, false));

            public void HandleNotFoundExternalAttribute(IAttributeConfigurationElement element) { }
        }

        private sealed class NoRoomAttributes : IConfigurationAttributeDefinitionManager
        {
            public IConfigAttributeIdTranslator AttributeIdTranslator => null;
            public IAttributeDescriptor GetAttributeDescriptorForId(string stringId) => null;
            public Maybe<IImportAttribute> GetImportAttribute(IAttributeDefinition forDefinition) => Maybe<IImportAttribute>.Nothing;
            public IEnumerable<IAttributeDescriptor> GetRuntimeAttributes() => Enumerable.Empty<IAttributeDescriptor>();
            public IAvailableAttributeHierarchyBuilder AvailableAttributeHierarchyBuilder => null;
            public ItemPropertyMapperAttributeDescriptorBuilder DescriptorBuilder => null;
        }

        [Fact]
        public void Zones_are_paired_by_their_user_data_and_measured_values_go_to_the_database()
        {
            var config = new DefaultRoomAttributeConfiguration(null, new ZoneAttributes(), new NoRoomAttributes(), null);

            Assert.Equal("__ZONE_USERDATA__", config.ExternalAttributeKeyDefinition.StringId);
            var direction = config.Elements.ToDictionary(e => e.ExternalAttributeId, e => e.Direction);
            Assert.Equal(AttributeConfigurationElementDirection.Key, direction["__ZONE_USERDATA__"]);
            foreach (var measured in new[] { "ROOM_AREA", "ROOM_NUMBER", "ROOM_PERIM", "ROOM_HEIGHT" })
                Assert.Equal(AttributeConfigurationElementDirection.ToGaltenix, direction[measured]);
            Assert.Equal(AttributeConfigurationElementDirection.ToExternalApplication, direction["ROOM_NAME"]);
        }
    }
}
