/*
 * Exposes an element's IFC global id as the "IFC Global Id" attribute in the "Identity" group,
 * computed through IfcGuid.
 */
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    internal class ElementIfcGuidAttribute : AbstractCustomAttributeDefinition
    {
        public ElementIfcGuidAttribute() : base("IfcGuid", "IFC Global Id", "Identity", true)
        {
        }

        public override object GetValueFrom(object fromObject)
        {
            var element = (Element)fromObject;
            // The id is computed from the element on each read; no value is stored here.
            return IfcGuid.IfcGUID(element);
        }

        public override bool SetValueTo(object toObject, object value)
        {
            throw new System.NotImplementedException();
        }
    }
}
