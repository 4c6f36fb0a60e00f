/*
 * Exposes an element's Name as a synchronizable attribute keyed element_name and shown under the
 * Data parameter group label. Reading returns the name with no unit, and writing assigns the
 * value's string to the name.
 */
using Autodesk.Revit.DB;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Addins.Classes;
using Torvoza.Galtenix.Language;
using Infrastructure.Syntax;
using Infrastructure.Units;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    public class ElementNameAttributeDefinition : AbstractCustomAttributeDefinition
    {
        public ElementNameAttributeDefinition()
            : base("element_name", Language.Language.GetLang("LANG_NAME"), LabelUtils.GetLabelFor(BuiltInParameterGroup.PG_DATA), false)
        {
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var element = fromObject as Element;

            // Objects that are not Revit elements yield an ElementValue holding null instead of
            // throwing.
            if (element == null)
                return new ElementValue(null, UnitTypes.NONE);

            return new ElementValue(element.Name, UnitTypes.NONE);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            var element = toObject as Element;

            if (element != null)
            {
                element.Name = value.StringValue;
            }

            // True is returned even when nothing was written.
            return true;
        }
    }
}
