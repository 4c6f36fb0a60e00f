/*
 * Lets any attribute definition be read and written on a family instance's super component instead
 * of on the instance itself. The wrapper takes its id, label and read-only state from the wrapped
 * attribute. On each call it resolves the super component and passes it either to the wrapped
 * definition, when that is a custom definition, or to RevitUtils.
 */
using System;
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
    public class InstanceSuperComponentAttributeWrapper : AbstractCustomAttributeDefinition
    {
        private readonly IExternalAttributeDefinition attribute;

        /// <summary>
        /// The super_instance_ prefix keeps this id apart from the wrapped attribute's own id.
        /// </summary>
        public InstanceSuperComponentAttributeWrapper(IExternalAttributeDefinition attribute) 
            : base($"super_instance_{attribute.StringId}", $"{attribute.GroupLabel}: {attribute.Label}", GetLang("LANG_SUPER_COMPONENT"), attribute.IsReadOnly)
        {
            this.attribute = attribute;
        }

        public override ElementValue GetValueFrom(object fromObject, Maybe<IGetElementValueRequestType> getValueAsRequestType)
        {
            var superComponent = (fromObject as FamilyInstance)?.SuperComponent;

            // Objects that are not a FamilyInstance, and instances with no super component, read
            // as a null value.
            if (superComponent == null)
            {
                return new ElementValue(null);
            }

            var customAttribute = attribute as IExternalCustomAttributeDefinition;

            if (customAttribute != null)
            {
                return customAttribute.GetValueFrom(superComponent, getValueAsRequestType);
            }

            return RevitUtils.GetElementValue(superComponent.Document, superComponent, attribute, getValueAsRequestType);
        }

        public override bool SetValueTo(Object toObject, ElementValue value)
        {
            var superComponent = (toObject as FamilyInstance)?.SuperComponent;

            if (superComponent == null)
            {
                // Unlike the read path, a missing super component makes the write report failure.
                return false;
            }

            if (attribute is IExternalCustomAttributeDefinition customAttribute)
            {
                return customAttribute.SetValueTo(superComponent, value);
            }

            return RevitUtils.SetElementValue(superComponent, value, attribute);
        }
    }
}
