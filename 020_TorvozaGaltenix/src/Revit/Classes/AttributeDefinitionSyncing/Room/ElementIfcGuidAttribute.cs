/*
 * Exposes an element's IFC GlobalId, as produced by IfcGuid.ToIfcGuid, as an identity attribute
 * under the fixed id "IfcGuid".
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Infrastructure.Syntax;
using AttributeClass = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room {
    internal class ElementIfcGuidAttribute : AbstractCustomAttributeDefinition {

        public ElementIfcGuidAttribute()
            : base("IfcGuid", AttributeClass.GetLang("LANG_IFC_GLOBAL_ID"), AttributeClass.GetLang("LANG_IDENTITY"), true) { }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType) {
            var element = (Element)fromObject;
            // Computed on every call from the element passed in, so nothing is stored on the
            // definition; the cast above requires a Revit Element.
            return new ElementValue(IfcGuid.ToIfcGuid(element));
        }
    }
}
