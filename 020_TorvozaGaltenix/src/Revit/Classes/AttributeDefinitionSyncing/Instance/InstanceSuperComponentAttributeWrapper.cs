/*
 * Adapts another attribute definition so it reads and writes the value on a family instance's
 * SuperComponent rather than on the instance itself. For a wrapped id "x" the id becomes
 * "super_instance_x", the label is the wrapped group label and label joined by ": ", and read-only
 * state is inherited. Custom definitions are called directly on the super component; any other
 * attribute goes through RevitUtils.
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
    public class InstanceSuperComponentAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        public InstanceSuperComponentAttributeWrapper(IExternalAttributeDefinition attribute) : base("super_instance_" + attribute.StringId, attribute.GroupLabel + ": " + attribute.Label, Language.Language.GetLang("LANG_SUPER_COMPONENT"), attribute.IsReadOnly)
        {
            this.attribute = attribute;
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var superComponent = (fromObject as FamilyInstance)?.SuperComponent;
            // Objects that are not family instances, and instances with no SuperComponent, give an
            // empty value here and false on write.
            if (superComponent == null)
            {
                return new ElementValue(null);
            }

            // Custom definitions compute their own value, so they receive the super component as
            // the source object instead of the parameter helper.
            if (attribute is IExternalCustomAttributeDefinition definition)
            {
                return definition.GetValueFrom(superComponent, getValueAsRequestType);
            }

            return RevitUtils.GetElementValue(superComponent.Document, superComponent, attribute, getValueAsRequestType);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            var superComponent = (toObject as FamilyInstance)?.SuperComponent;
            if (superComponent == null)
            {
                return false;
            }

            if (attribute is IExternalCustomAttributeDefinition definition)
            {
                return definition.SetValueTo(superComponent, value);
            }

            return RevitUtils.SetElementValue(superComponent, value, attribute);
        }
    }
}
