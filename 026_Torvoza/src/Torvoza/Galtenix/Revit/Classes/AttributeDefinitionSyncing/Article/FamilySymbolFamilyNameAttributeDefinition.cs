/*
 * Provides a read-only attribute that reports a type's family name, taken from the element's
 * built-in family name parameter.
 */
using Autodesk.Revit.DB;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.Extensions;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article
{
    using Language = Languages.Language;
    public class FamilySymbolFamilyNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        /// <summary>
        /// Exposed internally so other code can refer to this attribute by the same id that is
        /// passed to the base constructor.
        /// </summary>
        internal static string RevitFamilysymbolFamilyName { get => "REVIT_FAMILYSYMBOL_FAMILY_NAME"; }

        public FamilySymbolFamilyNameAttributeDefinition(Document doc) :
            base(RevitFamilysymbolFamilyName, Language.GetLang("LANG_FAMILY_NAME"), Language.GetLang("LANG_IDENTITY"), true)
        {
            this.LabelDescription = Language.GetLang( "LANG_NAME_OF_THE_FAMILY_FOR_THE_TYPE" );
        }

        public override Integration.Concepts.ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Unlike the dash-joined variant, nothing is checked here. The input must be an
            // Element that carries the family name parameter; otherwise the cast or the AsString
            // call throws.
            return new Integration.Concepts.ElementValue(((Element)fromObject).get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString());
        }

        public override bool SetValueTo(object toObject, Integration.Concepts.ElementValue value)
        {
            throw new System.NotImplementedException();
        }
    }
}
