/*
 * Produces a read-only text value joining an element's family name and its own name with a dash.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Language = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    class FamilySymbolAndTypeNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        #region Properties

        #endregion

        #region Constructor

        public FamilySymbolAndTypeNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME", Language.GetLang("LANG_FAMILY_AND_TYPE_DASH"), Language.GetLang("LANG_IDENTITY"), true)
        {
            LabelDescription = Language.GetLang("LANG_CONCATENATION_OF_FAMILY_AND_TYPE_NAME");
        }

        #endregion

        #region Public members

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var t = (Element)fromObject;
            // The cast passes null through, so a null input yields an empty text value. A
            // non-Element input throws at the cast instead.
            if (t == null)
                return new ElementValue(string.Empty, Infrastructure.Units.UnitTypes.NoUnit);

            var family = t.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM);

            // Elements with no family name parameter, such as ones not based on a family type,
            // also produce an empty value rather than a partial one.
            if (family == null)
                return new ElementValue(string.Empty, Infrastructure.Units.UnitTypes.NoUnit);
            // A family "Desk" with the type name "1200x600" gives "Desk - 1200x600".
            return new ElementValue("{0} - {1}".FormatWith(family.AsString(), t.Name), Infrastructure.Units.UnitTypes.NoUnit);
        }

        #endregion
    }
}
