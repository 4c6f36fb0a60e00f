/*
 * Provides a read-only attribute that reports the name of the category an element belongs to.
 */
using Autodesk.Revit.DB;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Extensions;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    using Language = Languages.Language;
    class FamilySymbolCategoryNameAttributeDefinition : AbstractCustomAttributeDefinition
    {

        public FamilySymbolCategoryNameAttributeDefinition(Document doc) :
            base("REVIT_FAMILYSYMBOL_CATEGORY_NAME", Language.GetLang("LANG_CATEGORY_NAME"), Language.GetLang("LANG_IDENTITY"), true)
        {
            this.LabelDescription = Language.GetLang( "LANG_NAME_OF_CATEGORY_FOR_THE_FAMILY_OF_THE_TYPE" );
        }

        public override Integration.Concepts.ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Casts directly and reads Category.Name with no checks. The input must therefore be a
            // non-null Element that has a category; anything else throws.
            return new Integration.Concepts.ElementValue(((Element)fromObject).Category.Name);
        }

        public override bool SetValueTo(object toObject, Integration.Concepts.ElementValue value)
        {
            throw new System.NotImplementedException();
        }
    }
}
