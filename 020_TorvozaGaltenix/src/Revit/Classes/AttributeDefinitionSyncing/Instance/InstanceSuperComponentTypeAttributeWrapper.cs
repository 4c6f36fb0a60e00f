/*
 * Adapts another attribute definition so it reads and writes the value on the type (Symbol) of a
 * family instance's super component. For a wrapped id "x" the id becomes "super_type_x", the label
 * joins the wrapped group label and label with ": ", and read-only state is inherited. Custom
 * definitions receive the symbol directly; any other attribute is read or written through
 * RevitUtils.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    public class InstanceSuperComponentTypeAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        public InstanceSuperComponentTypeAttributeWrapper(IExternalAttributeDefinition attribute) : base("super_type_" + attribute.StringId, attribute.GroupLabel + ": " + attribute.Label, Language.Language.GetLang("LANG_SUPER_COMPONENT_TYPE"), attribute.IsReadOnly)
        {
            this.attribute = attribute;
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // Both casts must succeed: the object must be a FamilyInstance and its SuperComponent
            // must itself be a FamilyInstance, whose Symbol is the type; otherwise the chain
            // yields null.
            var superComponentType = (((fromObject as FamilyInstance)?.SuperComponent as FamilyInstance))?.Symbol;
            if (superComponentType == null)
            {
                return new ElementValue(null);
            }
            // Custom definitions compute their own value from the symbol, bypassing the parameter
            // helper.
            if (attribute is IExternalCustomAttributeDefinition definition)
            {
                return definition.GetValueFrom(superComponentType, getValueAsRequestType);
            }

            return RevitUtils.GetElementValue(superComponentType.Document, superComponentType, attribute, getValueAsRequestType);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            var superComponentType = (((toObject as FamilyInstance)?.SuperComponent as FamilyInstance))?.Symbol;
            // With no resolvable super component type, the write is reported as failed rather than
            // silently accepted.
            if (superComponentType == null)
            {
                return false;
            }

            if (attribute is IExternalCustomAttributeDefinition definition)
            {
                return definition.SetValueTo(superComponentType, value);
            }

            return RevitUtils.SetElementValue(superComponentType, value, attribute);
        }
    }
}
