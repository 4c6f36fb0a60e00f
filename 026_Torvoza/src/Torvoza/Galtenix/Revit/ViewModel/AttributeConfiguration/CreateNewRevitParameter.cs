/*
 * Builds a configuration element that creates a new Revit attribute from a selected Galtenix
 * attribute and sends data out to it. The base creator makes the element; this class copies
 * whether the external manager supports attribute creation and names the new attribute. It also
 * maps attribute ids through the manager's translator in reverse.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Languages;

namespace Torvoza.Galtenix.Revit.ViewModel.AttributeConfiguration
{
    using Language = Languages.Language;
    public class CreateNewRevitParameter : ExternalAttributeCreatorBase
    {
        private readonly IExternalAttributeManager externalAttributeManager;

        public CreateNewRevitParameter(IConfigurationAttributeDefinitionManager galtenixConfigAttributeManager, IExternalAttributeManager externalAttributeManager) : base(galtenixConfigAttributeManager)
        {
            this.externalAttributeManager = externalAttributeManager;
            Description = Language.GetLang("LANG_CREATE_A_NEW_ATTRIBUTE_IN_REVIT_BASED_ON_SELECTED_GALTENIX_ATTRIBUTE_TRANSFER_DATA");
        }

        public override IAttributeConfigurationElement CreateExternalAttribute(IAttributeDescriptor galtenixAttribute, int configId)
        {
            // The element comes from the base creator, built from the attribute definition and the
            // configuration id.
            IAttributeConfigurationElement configurationElement = base.CreateConfigurationElement(galtenixAttribute.Attribute, configId);

            configurationElement.ExternalSystemSupportsAttributeCreation = externalAttributeManager.SupportsAttributeCreation;

            string label;
            // A descriptor registered under the attribute's string id takes priority; the
            // passed-in descriptor is only the fallback when the lookup returns null.
            IAttributeDescriptor descriptor = GaltenixConfigAttributeManager.GetAttributeDescriptorForId(galtenixAttribute.StringId);

            if (descriptor != null) {
                // A group name is prefixed when present, so group "Dimensions" with label "Width"
                // gives "Dimensions: Width", and an empty group gives just "Width".
                label = string.IsNullOrEmpty(descriptor.GroupName) ? descriptor.Label : descriptor.GroupName + ": " + descriptor.Label; 
            } else { 
                label = string.IsNullOrEmpty(galtenixAttribute.GroupName) ? galtenixAttribute.Label : galtenixAttribute.GroupName + ": " + galtenixAttribute.Label;
            }

            configurationElement.Direction = AttributeConfigurationElementDirection.ToExternalApplication;
            // The id and the label both take this text, so the new external attribute is
            // identified by its display name.
            configurationElement.ExternalAttributeId = label;
            configurationElement.ExternalAttributeLabel = label;

            return configurationElement;
        }

        protected override string GetStringIdForAttribute(IAttributeDefinition attributeDefinition)
        {
            string stringId = attributeDefinition.StringId;

            // With no manager or no translator, the definition's own StringId is returned
            // unchanged.
            if (GaltenixConfigAttributeManager != null && GaltenixConfigAttributeManager.AttributeIdTranslator != null)
            {
                stringId = GaltenixConfigAttributeManager.AttributeIdTranslator.InverseTranslateId(stringId);
            }

            return stringId;
        }
    }
}
