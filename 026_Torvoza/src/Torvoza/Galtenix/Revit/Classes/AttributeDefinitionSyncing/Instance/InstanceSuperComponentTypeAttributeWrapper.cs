/*
 * Lets any attribute definition be read and written on the family type of a family instance's
 * super component. Each call walks from the instance to its super component and then to that
 * component's Symbol. It then routes the type to the wrapped custom definition or to RevitUtils,
 * using a super_type_ id prefix.
 */
using Autodesk.Revit.DB;
using Infrastructure.Syntax;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Model;
using Torvoza.Galtenix.Revit.RevitServices;
using static Languages.Language;

// ReSharper disable once CheckNamespace
namespace Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Instance
{
    public class InstanceSuperComponentTypeAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        public InstanceSuperComponentTypeAttributeWrapper(IExternalAttributeDefinition attribute) 
            : base($"super_type_{attribute.StringId}", $"{attribute.GroupLabel}: {attribute.Label}", GetLang("LANG_SUPER_COMPONENT_TYPE"), attribute.IsReadOnly)
        {
            this.attribute = attribute;
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            // The chain yields null when the object is not a FamilyInstance, has no super
            // component, or has a super component that is not itself a FamilyInstance; all three
            // read as a null value.
            var type = ((fromObject as FamilyInstance)?.SuperComponent as FamilyInstance)?.Symbol;

            if (type == null)
            {
                return new ElementValue(null);
            }

            if (attribute is IExternalCustomAttributeDefinition customAttribute)
            {
                return customAttribute.GetValueFrom(type, getValueAsRequestType);
            }

            return RevitUtils.GetElementValue(type.Document, type, attribute, getValueAsRequestType);
        }

        public override bool SetValueTo(object toObject, ElementValue value)
        {
            var type = ((toObject as FamilyInstance)?.SuperComponent as FamilyInstance)?.Symbol;

            if (type == null)
            {
                // Any break in the chain makes the write report failure.
                return false;
            }

            if (attribute is IExternalCustomAttributeDefinition customAttribute)
            {
                return customAttribute.SetValueTo(type, value);
            }

            return RevitUtils.SetElementValue(type, value, attribute);
        }
    }
}
