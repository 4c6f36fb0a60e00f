using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Xunit;
using GaltenixException = Torvoza.Galtenix.GaltenixException;
using ImportModel = Torvoza.Galtenix.Revit.ImportRooms.Model;

namespace Galtenix.Tests.Revit
{
    // Create rooms/spaces from linked models: each room of a linked model is placed on this model's level
    // of the same name (026 DocumentLevelHelper, as CreateRoomsFromLinkedModelsCommand uses it with its 0.001
    // tolerance). A level at another elevation or missing here is asked about; the stand-in's task dialog is
    // dismissed, which aborts the copy.
    public class LevelMatchTests
    {
        private sealed class CommandData : IRevitCommandData
        {
            public Document Document { get; set; }
        }

        [Fact]
        public void A_linked_level_maps_by_name_and_a_dismissed_question_aborts_the_copy()
        {
            var model = new Document(null, "model");
            var first = new Level(model) { Name = "Level 1", Elevation = 0 };
            new Level(model) { Name = "Level 2", Elevation = 3 };
            var linked = new Document(null, "linked");
            var helper = new DocumentLevelHelper(0.001f);
            helper.BuildLevelInfo(new CommandData { Document = model });

            Assert.Same(first, helper.GetCorrespondingLevel(new Level(linked) { Name = "Level 1", Elevation = 0.0005 }, "room 1.01"));
            Assert.Null(helper.GetCorrespondingLevel(null, "room 1.02"));
            Assert.Throws<GaltenixException>(() => helper.GetCorrespondingLevel(new Level(linked) { Name = "Level 2", Elevation = 3.5 }, "room 2.01"));
            Assert.Throws<GaltenixException>(() => helper.GetCorrespondingLevel(new Level(linked) { Name = "Roof", Elevation = 9 }, "room 3.01"));
        }

        // Import the model's rooms: in number-and-name mode the rooms are grouped by their level's number; each
        // group keeps that number as its number and the first level name that is not blank as its name.
        [Fact]
        public void Room_import_groups_by_level_number_and_names_each_group_by_its_level_name()
        {
            var rooms = new[] { new ImportedRoom("01", " "), new ImportedRoom("01", "Ground floor"), new ImportedRoom("02", "First floor") };

            var groups = new ImportModel.GroupedRoomsContainer(new[] { ImportModel.RoomLevelAttributeImportOptions.NumberAndName }, rooms).GroupedRooms.ToList();

            Assert.Equal(new[] { "01", "02" }, groups.Select(g => g.Number));
            Assert.Equal(new[] { "Ground floor", "First floor" }, groups.Select(g => g.Name));
        }

        // Test input: a room of the model as the import reads it, with the level it names.
        private sealed class ImportedRoom : ImportModel.IImportedItem
        {
            public ImportedRoom(string levelNumber, string levelName) { LevelReferences = new List<ImportModel.IRoomLevelImportInfo> { new LevelReference { Number = levelNumber, Name = levelName } }; }
            public string Name => "Room";
            public string Number => "1";
            public IList<ImportModel.IRoomLevelImportInfo> LevelReferences { get; }
        }

        private sealed class LevelReference : ImportModel.IRoomLevelImportInfo
        {
            public string Name { get; set; }
            public string Number { get; set; }
        }

        [Fact]
        public void A_linked_room_with_an_empty_key_is_skipped_and_counted()
        {
            var linked = new Document(null, "linked");
            var keyed = new Room(linked);
            keyed.AddParameter(BuiltInParameter.ROOM_NAME, StorageType.String, "A1");
            new Room(linked).AddParameter(BuiltInParameter.ROOM_NAME, StorageType.String, "");
            var key = new RevitExternalAttributeDefinition(BuiltInParameter.ROOM_NAME, BuiltInParameterGroup.PG_IDENTITY_DATA, false);
            int skipped = 0;

            var rooms = new RoomKeys().GetUniqueDictionary<Room>(linked, key, ref skipped, false);

            Assert.Equal(new[] { "A1" }, rooms.Keys);
            Assert.Equal(keyed.Id, rooms["A1"]);
            Assert.Equal(1, skipped);
        }
    }
}
