/*
 * Exposes a Revit element's UniqueId string as the "Revit Unique Id" attribute in the "Identity"
 * group.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class ElementGlobalIdAttribute : AbstractCustomAttributeDefinition
    {
        public ElementGlobalIdAttribute() : base("UniqueId", "Revit Unique Id", "Identity", true)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            var element = (Element)fromObject;
            // The cast throws if the object passed in is not a Revit Element.
            return element.UniqueId;
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new System.NotImplementedException();
        }
    }
}
