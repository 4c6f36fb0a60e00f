/*
 * Provides a read-only attribute whose value joins an element's family name and its own name with
 * a dash. For example, family Desk and type 1200x600 give "Desk - 1200x600".
 */
using Autodesk.Revit.DB;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Extensions;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    using Language = Languages.Language;
    class FamilySymbolAndTypeNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        public FamilySymbolAndTypeNameAttributeDefinition( Document doc )
            : base( "REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME",
                Language.GetLang( "LANG_FAMILY_AND_TYPE_DASH" ), Language.GetLang("LANG_IDENTITY"), true)
        {
            this.LabelDescription = Language.GetLang( "LANG_CONCATENATION_OF_FAMILY_AND_TYPE_NAME" );
        }

        public override Integration.Concepts.ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // A null input passes the cast and yields an empty value below. A non-null object that
            // is not an Element makes the cast throw.
            Element el = (Element)fromObject;
            if (el == null)
                return new Integration.Concepts.ElementValue(string.Empty);

            // An element that lacks the family name parameter gives an empty string instead of a
            // half-filled label.
            Parameter param = el.get_Parameter( BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM );
            if (param == null)
                return new Integration.Concepts.ElementValue(string.Empty);

            // The family name parameter supplies the first slot and Element.Name the second, with
            // " - " between them.
            return new Integration.Concepts.ElementValue(Infrastructure.Extensions.StringExtensions.FormatWith("{0} - {1}", (object) param.AsString(), (object) el.Name));
        }

        public override bool SetValueTo(object toObject, Integration.Concepts.ElementValue value)
        {
            throw new System.NotImplementedException();
        }
    }
}
