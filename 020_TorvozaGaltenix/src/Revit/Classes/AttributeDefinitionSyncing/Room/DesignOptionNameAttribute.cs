/*
 * Reports the name of the design option a Revit element belongs to, as an attribute definition
 * registered under the design_option_name id.
 */
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Infrastructure.Syntax;


using AttributeClass = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room {
    public class DesignOptionNameAttribute : AbstractCustomAttributeDefinition {
        public const string ID = "design_option_name";

        public DesignOptionNameAttribute()
            : base(ID, AttributeClass.GetLang("LANG_NAME"), AttributeClass.GetLang("LANG_DESIGN_OPTION"), true) { }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType) {
            var room = (Autodesk.Revit.DB.Element)fromObject;
            // Elements outside any design option have a null DesignOption, which yields an empty
            // value instead of an exception.
            return new ElementValue(room.DesignOption?.Name);
        }
    }
}
