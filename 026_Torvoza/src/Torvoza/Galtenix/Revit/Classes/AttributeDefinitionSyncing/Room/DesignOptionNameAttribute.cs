/*
 * Provides a read-only attribute that holds the name of the design option an element belongs to.
 */
using Autodesk.Revit.DB;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Infrastructure.Syntax;
using Languages;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Room
{
    using Language = Languages.Language;
    public class DesignOptionNameAttribute : AbstractCustomAttributeDefinition
    {
        public const string ID = "design_option_name";

        public DesignOptionNameAttribute() : base(ID, Language.GetLang("LANG_NAME"), Language.GetLang("LANG_DESIGN_OPTION"), true) { }

        public override Integration.Concepts.ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var element = (Element)fromObject;
            // An element in no design option gives a null value, which is distinct from an empty
            // name. The input must be a non-null Element for the cast and member access to
            // succeed.
            return new Integration.Concepts.ElementValue(element.DesignOption == null ? null : element.DesignOption.Name);
        }

        public override bool SetValueTo(object toObject, Integration.Concepts.ElementValue value)
        {
            throw new System.NotImplementedException();
        }
    }
}
