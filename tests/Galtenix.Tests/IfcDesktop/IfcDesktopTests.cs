/*
 * Drives desktop IFC view models and services with hand-built inputs and no model file. The rooms
 * test builds the same chain as the import screen. Each space becomes an ImportRoom keyed by its
 * storey attribute, and the rooms are grouped by that key. Each group is then resolved to a node
 * of the project's level graph, and a level view model is made from the node and its rooms. The
 * other tests each stand alone: the system classification suggestion service, a configuration menu
 * item with its selection event, and an express path's shortcut.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Ifc.AttributeConfigurations;
using Desktop.Rooms.ImportRooms.Model;
using Desktop.Rooms.ImportRooms.ViewModel;
using Domain;
using Integration.Concepts.AttributeDefinitions;
using Integration.Concepts.Model;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.IFCImport.Systems.ClassificationSuggestions;
using Torvoza.Galtenix.ProjectLibrary.IfcConfigurationManager;
using Xunit;

namespace Galtenix.Tests.IfcDesktop
{
    // Rooms import (the model's spaces grouped into the project's levels, which levels take rooms),
    // systems import (system classification suggested from the components' codes) and
    // choosing an IFC attribute configuration from the toolbar menu).
    public class IfcDesktopTests
    {
        [Fact]
        public void Room_import_puts_rooms_only_into_levels_without_sub_levels_and_drops_unchecked_levels()
        {
            // The project has storey 01 with a sub-level 01.1; the model's spaces name storeys 01 and 02.
            var storey = new ExternalAttributeDefinitionCommon("Storey", "Storey", "Pset");
            // Reads the storey as one "number - name" value, so "01 - Ground floor" gives the
            // level number "01" that the assertions look up.
            var levelKey = new LevelKey(storey);
            // Level 01.1 has ParentId 1, which gives level 01 a sub-level; that is why storey 01
            // is expected to refuse rooms.
            var levels = new List<RoomLevel>
            {
                new RoomLevel { Id = 1, Number = "01", Name = "Ground floor", FullNumber = "01" },
                new RoomLevel { Id = 2, Number = "1", Name = "Wing A", FullNumber = "01.1", ParentId = 1 },
            };
            // Two spaces name storey 01, which exists; B1 names storey 02, which no project level
            // has.
            var spaces = new[] { new Space("A1", "01 - Ground floor"), new Space("A2", "01 - Ground floor"), new Space("B1", "02 - First floor") };

            // As ImportRoomsViewModel groups the spaces that have no room yet.
            var importRooms = spaces.Select(s => new ImportRoom(s, new[] { levelKey })).ToList();
            var groups = new GroupedRoomsContainer(new[] { levelKey.SeparateNumberAndNameMode }, importRooms).GroupedRooms;
            // The finder walks the root level nodes; for storey 02 the VirtualNodeCreator supplies
            // a node, which the test expects to be virtual.
            var finder = new FindRoomLevelGraphNodeHelper<RoomLevelGraphNode>(new List<RoomFunctionStructureName> { new RoomFunctionStructureName { Name = "Storey" } },
                new RoomLevelsGraph(levels).RootLevelNodes, new VirtualNodeCreator());
            var levelVms = groups.Select(g => new ImportedRoomLevelViewModel(finder.GetRoomLevelGraphNode(g), g.ImportedRooms.OfType<ImportRoom>())).ToList();

            var ground = levelVms.Single(l => l.LevelDefinition.No == "01");
            var first = levelVms.Single(l => l.LevelDefinition.No == "02");
            // A level with sub-levels cannot be imported, so it is unchecked and neither of its
            // rooms, A1 and A2, is checked.
            Assert.False(ground.CanBeImported);
            Assert.False(ground.ToBeImported);
            Assert.Empty(ground.RoomsToBeImported);
            Assert.All(ground.AllRoomsInLevel, r => Assert.False(r.ToBeImported));
            // The level made for storey 02 is checked, together with its only room, B1.
            Assert.True(first.LevelDefinition.IsVirtualNode);
            Assert.True(first.ToBeImported);
            Assert.Equal(new[] { "B1" }, first.RoomsToBeImported.Select(r => r.Number));

            // Unchecking the level's last checked room unchecks the level itself.
            first.AllRoomsInLevel.Single().ToBeImported = false;
            Assert.False(first.ToBeImported);
        }

        // Test input: a space as the model's room handler hands it (number, and the storey it names).
        private class Space : ISpatialExternalItem
        {
            /// <summary>
            /// The "number - name" storey text, returned for the storey attribute only.
            /// </summary>
            private readonly string storey;
            public Space(string number, string storey) { Number = number; this.storey = storey; }
            public string Name => "Room " + Number;
            public string Number { get; }
            public string Id => Number;
            public string Label => Number;
            public bool IsKeyParamDefined => true;
            public bool IsEditable => false;
            /// <summary>
            /// Any definition whose StringId is not "Storey" gets an empty ElementValue, so the
            /// storey is the only value the import can read.
            /// </summary>
            public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition) => new ElementValue(fromDefinition.StringId == "Storey" ? storey : null);
            public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType) => GetElementValue(fromDefinition);
            public bool ElementHasParam(IExternalAttributeDefinition definition) => definition.StringId == "Storey";
            /// <summary>
            /// Writes are refused, so nothing in the import can change a space.
            /// </summary>
            public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true) => false;
            public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true) => false;
        }

        // Test input: a level row of the import's level settings ("number - name" in one attribute).
        private class LevelKey : IFunctionLevelAttributeContainer
        {
            public LevelKey(IExternalAttributeDefinition keyAttribute) { KeyAttribute = keyAttribute; }
            public IExternalAttributeDefinition KeyAttribute { get; }
            /// <summary>
            /// Number and name come from one attribute and are split on the separator below.
            /// </summary>
            public RoomLevelAttributeImportOptions SeparateNumberAndNameMode => RoomLevelAttributeImportOptions.NumberAndName;
            public string NumberAndNameSeparator => " - ";
        }

        [Fact]
        public void Systems_import_suggests_the_system_codes_most_component_codes_point_to()
        {
            var service = new SystemClassificationsFromComponentClassificationsServiceTfm();

            // "AG" votes 233 and 264, "AR" votes 221, 233, 264 and 721; "??" is unknown and skipped.
            var suggestions = service.GetSuggestionsFor(new[] { "AG", "AR", "??" }).ToList();

            // Codes voted for by both names (233, 264) come before those voted for by one (221,
            // 721), and "??" adds none.
            Assert.Equal(new[] { "233", "264", "221", "721" }, suggestions);
            // No component codes give no suggestions.
            Assert.Empty(service.GetSuggestionsFor(new string[0]));
        }

        [Fact]
        public void Choosing_an_attribute_configuration_reports_it_with_its_checked_state()
        {
            var configuration = new NamedConfiguration("IFC rooms");
            var item = new IfcConfigurationViewModel(configuration, false);
            var seen = new List<KeyValuePair<IAttributeConfiguration, bool>>();
            // Records each configuration and checked state that the item reports.
            item.ConfigurationSelectedChanged += (c, selected) => seen.Add(new KeyValuePair<IAttributeConfiguration, bool>(c, selected));

            // The item is checked before the command runs, so the one report carries true.
            item.IsChecked = true;
            item.Command.Execute(null);

            Assert.Equal("IFC rooms", item.Header);
            Assert.False(item.IsSeparator);
            Assert.Single(seen);
            Assert.Same(configuration, seen[0].Key);
            Assert.True(seen[0].Value);
            // An item built with no arguments is a menu separator.
            Assert.True(new IfcConfigurationViewModel().IsSeparator);
        }

        [Fact]
        public void A_maintenance_attribute_read_from_a_property_set_shows_its_set_and_property()
        {
            // The IFC configuration manager's Midafen maintenance group maps to IfcTask.
            var path = new ExpressQueryViewModel("IsDefinedBy[xpfIndex('RelatingPropertyDefinition.Name=''Pset_Maintenance''')].RelatingPropertyDefinition.HasProperties[xpfIndex('Name=''Interval''')].NominalValue", "IfcTask");

            // The shortcut joins the two names that the xpfIndex filters select: the property set
            // Pset_Maintenance and the property Interval.
            Assert.Equal("Pset_Maintenance.Interval", path.Shortcut);
        }

        // Test input: a configuration as the Ifc configuration manager hands it to the menu.
        private class NamedConfiguration : IAttributeConfiguration
        {
            public NamedConfiguration(string name) { Name = name; }
            public string Name { get; }
            /// <summary>
            /// Only Name matters to the menu item, which shows it as the header; the other members
            /// are empty or null.
            /// </summary>
            public IEnumerable<IAttributeConfigurationElement> Elements => new IAttributeConfigurationElement[0];
            public IAttributeDefinition GaltenixAttributeKeyDefinition => null;
            public IAttributeConfigurationElement KeyAttributeDefinition => null;
            public IExternalAttributeDefinition ExternalAttributeKeyDefinition => null;
            public IEnumerable<IAttributeDefinition> AllGaltenixDbAttributes => new IAttributeDefinition[0];
        }
    }
}
