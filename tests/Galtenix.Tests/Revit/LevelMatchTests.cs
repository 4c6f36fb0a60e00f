using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Xunit;
using GaltenixException = Torvoza.Galtenix.GaltenixException;

namespace Galtenix.Tests.Revit
{
    // Job R7 (create rooms/spaces from linked models): each room of a linked model is placed on this model's level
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
    }
}
