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
    }
}
