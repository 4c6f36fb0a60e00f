/*
 * Creates an attribute configuration element that maps a galtenix attribute to a new IFC property
 * the user names. CreateExternalAttribute opens a small dialog pre-filled with the attribute's
 * group name and label. Only when that dialog is confirmed does it build the element through the
 * base class, mark it as flowing to the external application and attach the new property
 * definition.
 */
using System.Windows;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.Dialogs;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.Syncing;
using Integration.Ifc;
using Languages;

namespace Desktop.Ifc.AttributeConfigurations
{
    public class CreateIfcProperty : ExternalAttributeCreatorBase
    {
        private readonly IExternalAttributeManager externalAttributeManager;

        public CreateIfcProperty(IConfigurationAttributeDefinitionManager galtenixConfigAttributeManager, IExternalAttributeManager externalAttributeManager)
               : base(galtenixConfigAttributeManager)
        {
            this.externalAttributeManager = externalAttributeManager;

            Description = Language.GetLang("LANG_TOOLTIP_CREATE_IFC_PROPERTY");
        }

        public override IAttributeConfigurationElement CreateExternalAttribute(IAttributeDescriptor galtenixAttribute, int configId)
        {
            var externalAttribute = LetUserProvidePropertyDetails(galtenixAttribute.GroupName, galtenixAttribute.Label);

            // Null means the dialog was cancelled, so the caller gets null and no element is
            // built.
            if (externalAttribute == null)
            {
                return null;
            }

            var configurationElement = CreateConfigurationElement(galtenixAttribute.Attribute, configId);
            // Taken from the external attribute manager so the element records whether the
            // external system can create attributes.
            configurationElement.ExternalSystemSupportsAttributeCreation = externalAttributeManager.SupportsAttributeCreation;
            configurationElement.Direction = AttributeConfigurationElementDirection.ToExternalApplication;
            configurationElement.ExternalAttributeDefinition = externalAttribute;

            return configurationElement;
        }

        private IExternalAttributeDefinition LetUserProvidePropertyDetails(string groupLabel, string label)
        {
            var dialog = new CreateIfcPropertyView
            {
                Height = 150,
                Width = 450
            };

            var vm = new CreateIfcPropertyViewModel()
            {
                PropertySetName = groupLabel,
                PropertyName = label,
            };

            // NewExternalAttribute is read only after a confirmed dialog, because Cancel never
            // sets it.
            return DialogHelper.ShowDialog(dialog, vm, true) ? vm.NewExternalAttribute : null;
        }
    }
}
