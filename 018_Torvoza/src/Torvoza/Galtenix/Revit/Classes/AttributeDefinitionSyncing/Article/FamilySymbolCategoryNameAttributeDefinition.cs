/*
 * Exposes the category name of an element as a read-only identity attribute.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Language = Torvoza.Galtenix.Language.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    class FamilySymbolCategoryNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        #region Properties

        #endregion

        #region Constructor

        public FamilySymbolCategoryNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_CATEGORY_NAME", Language.GetLang("LANG_CATEGORY_NAME"), Language.GetLang("LANG_IDENTITY"), true)
        {
            LabelDescription = Language.GetLang("LANG_NAME_OF_CATEGORY_FOR_THE_FAMILY_OF_THE_TYPE");
        }

        #endregion

        #region Public members

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // The input must be an Element with a category. The value is that category's display
            // name, carried with no unit.
            return new ElementValue(((Element)fromObject).Category.Name, Infrastructure.Units.UnitTypes.NoUnit);
        }

        #endregion
    }
}
