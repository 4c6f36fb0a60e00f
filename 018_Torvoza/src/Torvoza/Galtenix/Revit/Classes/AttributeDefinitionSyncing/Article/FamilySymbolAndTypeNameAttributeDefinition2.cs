/*
 * Produces a "Family: Type" text value for element types and a "Category: Name" value for
 * materials, and returns null for any other input.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Language = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    public class FamilySymbolAndTypeNameAttributeDefinition2 : AbstractCustomAttributeDefinition
    {
        #region Properties

        #endregion

        #region Constructor

        public FamilySymbolAndTypeNameAttributeDefinition2(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME2", Language.GetLang("LANG_FAMILY_AND_TYPE"), Language.GetLang("LANG_IDENTITY"), true)
        {
            LabelDescription = Language.GetLang("LANG_CONCATENATION_OF_FAMILY_AND_TYPE_NAME_SAME");
        }

        #endregion

        #region Public members

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Element types are tested first. The colon separator here differs from the dash used
            // by the other family-and-type definition.
            var asElementType = fromObject as ElementType;

            if (asElementType != null)
            {
                // A type "1200x600" in family "Desk" gives "Desk: 1200x600".
                return new ElementValue("{0}: {1}".FormatWith(
                    asElementType.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString()
                    , asElementType.Name
                    ), Infrastructure.Units.UnitTypes.NoUnit);
            }

            // Materials combine their material category with their name, so category "Wood" and
            // name "Oak" give "Wood: Oak".
            var asMaterial = fromObject as Autodesk.Revit.DB.Material;

            if (asMaterial != null)
            {
                return new ElementValue("{0}: {1}".FormatWith(
                    asMaterial.MaterialCagtegory, asMaterial.Name
                    ), Infrastructure.Units.UnitTypes.NoUnit);
            }

            // Callers receive null, not an empty ElementValue, for objects that are neither types
            // nor materials.
            return null;
        }

        #endregion
    }
}
