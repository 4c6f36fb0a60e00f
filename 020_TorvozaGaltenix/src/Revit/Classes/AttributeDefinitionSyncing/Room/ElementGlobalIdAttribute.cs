/*
 * Exposes the Revit UniqueId of an element as an identity attribute under the fixed id "UniqueId",
 * read directly from the element on each call.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Infrastructure.Syntax;
using AttributeClass = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room {
    internal class ElementGlobalIdAttribute : AbstractCustomAttributeDefinition {

        public ElementGlobalIdAttribute()
            : base("UniqueId", AttributeClass.GetLang("LANG_REVIT_UNIQUE_ID"), AttributeClass.GetLang("LANG_IDENTITY"), true) { }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType) {
            // The object must be a Revit element; the cast throws InvalidCastException for any
            // other type.
            var element = (Autodesk.Revit.DB.Element)fromObject;
            return new ElementValue(element.UniqueId);
        }
    }
}
