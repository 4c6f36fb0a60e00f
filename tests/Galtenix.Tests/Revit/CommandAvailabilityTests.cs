using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Torvoza.Galtenix.Revit.ExternalCommands;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // The plug-in's ribbon (GaltenixRevitPlugin.OnStartup) gives its buttons GaltenixCommandAvailability:
    // Revit asks it, with the running application, whether a button may be pressed - only while a
    // project document is active, not with no document or in the family editor.
    public class CommandAvailabilityTests
    {
        [Fact]
        public void Buttons_are_available_in_a_project_document_only()
        {
            var availability = new GaltenixCommandAvailability();
            var app = new UIApplication(null);
            Assert.False(availability.IsCommandAvailable(app, null));

            app.ActiveUIDocument = new UIDocument(new Document(null, "family") { IsFamilyDocument = true }, app);
            Assert.False(availability.IsCommandAvailable(app, null));

            app.ActiveUIDocument = new UIDocument(new Document(null, "model"), app);
            Assert.True(availability.IsCommandAvailable(app, null));
        }

        // Open the RDS, item or occurrence in the desktop client: the RDS button while a room or space is
        // selected, the item and occurrence buttons while a family instance is (CanOpenItem and CanOpenOccurrence
        // share the rule).
        [Fact]
        public void Open_in_client_buttons_follow_the_selection()
        {
            var app = new UIApplication(null);
            var doc = new Document(null, "model");
            app.ActiveUIDocument = new UIDocument(doc, app);
            var room = new Autodesk.Revit.DB.Architecture.Room(doc);
            var chair = new FamilyInstance(doc, null);

            app.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { room.Id });
            Assert.True(new CanOpenRDS().IsCommandAvailable(app, null));
            Assert.False(new CanOpenItem().IsCommandAvailable(app, null));

            app.ActiveUIDocument.Selection.SetElementIds(new List<ElementId> { chair.Id });
            Assert.False(new CanOpenRDS().IsCommandAvailable(app, null));
            Assert.True(new CanOpenItem().IsCommandAvailable(app, null));
        }
    }
}
