/*
 * Provides a read-only boolean attribute that tells whether an element lies in the primary option
 * of its design option set.
 */
using Autodesk.Revit.DB;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    using Language = Languages.Language;
    public class DesignOptionIsPrimaryAttribute : AbstractCustomAttributeDefinition
    {
        public const string ID = "design_option_name_primary";

        public DesignOptionIsPrimaryAttribute() : base(ID, Language.GetLang("LANG_IS_PRIMARY"), Language.GetLang("LANG_DESIGN_OPTION"), true) { }

        public override Integration.Concepts.ElementValue GetValueFrom(object fromObject, Infrastructure.Syntax.Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var element = (Element)fromObject;
            // Elements outside any design option report false, as do those in a secondary option;
            // only membership in a primary option gives true. The input must be a non-null
            // Element, or the cast and member access throw.
            return new Integration.Concepts.ElementValue(element.DesignOption != null && element.DesignOption.IsPrimary);
        }

        public override bool SetValueTo(object toObject, Integration.Concepts.ElementValue value)
        {
            throw new System.NotImplementedException();
        }
    }
}
