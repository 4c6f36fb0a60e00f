/*
 * Menu entry that opens the IFC configuration editor for one configuration type and then fires
 * ConfigurationsChanged with that type, which the menu providers use to reload. It exposes the
 * same Enabled, IsChecked, IsSeparator, Header and Command members as the configuration items, so
 * it fits in the same menu list.
 */
using System;
using System.Windows.Input;
using Frontend.Infrastructure.Commands;
using Infrastructure.Notification;
using Integration.Ifc.Configuration;
using Languages;

namespace Desktop.Ifc.AttributeConfigurations
{
    public class EditIfcConfigurationViewModel
    {
        private readonly IfcConfigurationType configurationType;
        /// <summary>
        /// Lazy, so the dialog opener is resolved only when the entry is first used.
        /// </summary>
        private readonly Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog;

        public EditIfcConfigurationViewModel(IfcConfigurationType configurationType, Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog)
        {
            this.configurationType = configurationType;
            this.openConfigurationDialog = openConfigurationDialog;
            Header = Language.GetLang("LANG_EDIT_CONFIGURATIONS");

            ConfigurationsChanged = new WeakEvent<IfcConfigurationType>();

            Command = new DelegateCommand(OnOpenDialog);
        }

        public bool Enabled => true;

        public bool IsChecked { get; set; }

        public bool IsSeparator => false;

        public string Header { get; }

        public ICommand Command { get; }

        public WeakEvent<IfcConfigurationType> ConfigurationsChanged { get; set; }

        private void OnOpenDialog()
        {
            openConfigurationDialog.Value.OpenIfcConfiguration(configurationType);
            // Fired after the open call returns, with no check of what happened in the dialog, so
            // listeners reload on every use.
            ConfigurationsChanged.Fire(configurationType);
        }
    }
}
