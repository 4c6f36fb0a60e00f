/*
 * Exposes the family name of a family type as a read-only identity attribute.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Language = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    public class FamilySymbolFamilyNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        #region Properties

        #endregion

        #region Constructor

        public FamilySymbolFamilyNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILY_NAME", Language.GetLang("LANG_FAMILY_NAME"), Language.GetLang("LANG_IDENTITY"), true)
        {
            LabelDescription = Language.GetLang("LANG_NAME_OF_THE_FAMILY_FOR_THE_TYPE");
        }

        #endregion

        #region Public members

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // The value comes from the SYMBOL_FAMILY_NAME_PARAM parameter read as a string. The
            // input must be an Element that has that parameter.
            return new ElementValue(((Element)fromObject).get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString(), Infrastructure.Units.UnitTypes.NoUnit);
        }

        #endregion
    }
}
