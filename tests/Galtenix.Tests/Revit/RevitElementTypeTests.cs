using Autodesk.Revit.DB;
using Torvoza.Galtenix.Revit.Classes;
using Xunit;

namespace Galtenix.Tests.Revit
{
    // The plug-in's wrapper of an element type (an article in the model), made over the Revit stand-in's document.
    public class RevitElementTypeTests
    {
        [Fact]
        public void A_stored_element_type_of_the_open_model_stays_editable()
        {
            var type = new ElementType(new Document(null, "model")) { Name = "Sink" };

            var wrapper = new RevitElementType(type, true);

            Assert.True(wrapper.IsEditable);
            Assert.Same(type, wrapper.RevitElement);
        }
    }
}
