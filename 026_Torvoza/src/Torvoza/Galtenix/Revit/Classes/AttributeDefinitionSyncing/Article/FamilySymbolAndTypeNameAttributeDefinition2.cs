/*
 * Provides a read-only attribute that labels either an element type or a material with a
 * colon-separated pair. For element types the pair is family name and type name; for materials it
 * is material category and material name. Any other input, including null, gives an empty string.
 */
using Autodesk.Revit.DB;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Infrastructure.Syntax;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Revit.Extensions;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    using Language = Languages.Language;
    public class FamilySymbolAndTypeNameAttributeDefinition2 : AbstractCustomAttributeDefinition
    {
        public FamilySymbolAndTypeNameAttributeDefinition2( Document doc )
            : base( "REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME2",
                Language.GetLang( "LANG_FAMILY_AND_TYPE" ), Language.GetLang("LANG_IDENTITY"), true)
        {
            this.LabelDescription = Language.GetLang( "LANG_CONCATENATION_OF_FAMILY_AND_TYPE_NAME_SAME" );
        }

        public override Integration.Concepts.ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Element types are tested first. Family Desk and type 1200x600 give "Desk: 1200x600",
            // which differs from the dash variant only in its separator. The family name parameter
            // is read here without a null check, so the type is expected to carry it.
            if (fromObject is ElementType elementType)
            {
                return new Integration.Concepts.ElementValue("{0}: {1}".FormatWith((object)elementType.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString(), (object)elementType.Name));
            }

            // A material has no family name, so its MaterialCategory takes the first slot. For
            // example, category Wood and name Oak give "Wood: Oak".
            if (!(fromObject is Autodesk.Revit.DB.Material materialType))
                return new Integration.Concepts.ElementValue(string.Empty);

            return new Integration.Concepts.ElementValue("{0}: {1}".FormatWith((object)materialType.MaterialCategory, (object)materialType.Name));
        }

        public override bool SetValueTo(object toObject, Integration.Concepts.ElementValue value)
        {
            throw new System.NotImplementedException();
        }
    }
}
