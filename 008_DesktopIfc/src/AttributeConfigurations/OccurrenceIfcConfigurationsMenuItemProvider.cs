/*
 * Builds the toolbar menu for choosing the active occurrence IFC configuration. GetMenuItems
 * rebuilds the list each call: one IfcConfigurationViewModel per configuration, the current one
 * checked, each wired to the selection handler. Admins also get a parameterless
 * IfcConfigurationViewModel and an edit entry for the occurrence type. A checked item becomes the
 * stored configuration, and an edit reloads all of them. Either way, an IFC current data source
 * then gets a connection-changed notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc.Configuration;
using Integration.Ifc.Occurrences;

namespace Desktop.Ifc.AttributeConfigurations
{
    public class OccurrenceIfcConfigurationsMenuItemProvider : MenuItemProviderBase
    {
        private readonly IOccurrenceIfcConfigurationManager configurationProvider;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly IUserPermission userPermission;
        private readonly Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog;
        /// <summary>
        /// Items from the previous build, kept only to detach their handlers next time; null until
        /// the first call.
        /// </summary>
        private IList<object> menuItems;

        public OccurrenceIfcConfigurationsMenuItemProvider(
            IOccurrenceIfcConfigurationManager configurationProvider,
            IExternalDataSourceRegistry dataSourceRegistry,
            IUserPermission userPermission,
            Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog)
        {
            this.configurationProvider = configurationProvider;
            this.dataSourceRegistry = dataSourceRegistry;
            this.userPermission = userPermission;
            this.openConfigurationDialog = openConfigurationDialog;
        }

        public override bool CanBeVisible => true;

        public override bool IsEnabled => true;

        protected override IList<object> GetMenuItems()
        {
            // Detach the old items before replacing the list so discarded view models no longer
            // reach this provider; items reporting IsSeparator are skipped.
            var currentMenuItems = menuItems;
            if (currentMenuItems != null)
            {
                currentMenuItems
                    .Where(vm => vm is IfcConfigurationViewModel)
                    .Cast<IfcConfigurationViewModel>()
                    .Where(vm => !vm.IsSeparator)
                    .ForEach(vm => vm.ConfigurationSelectedChanged -= OnConfigurationIsSelected);
            }

            menuItems = new List<object>();
            var selectedConfiguration = configurationProvider.GetConfiguration();

            configurationProvider.GetAllConfigurations().ForEach(config =>
            {
                // Reference identity decides the check: only the very instance GetConfiguration
                // returned is marked, so a null or a copy marks nothing.
                var vm = new IfcConfigurationViewModel(config, ReferenceEquals(config, selectedConfiguration));
                vm.ConfigurationSelectedChanged += OnConfigurationIsSelected;
                menuItems.Add(vm);
            });

            if (userPermission.IsAdmin)
            {
                // Non-admin users get only the configuration items; the edit entry and its reload
                // handler are added for admins alone.
                menuItems.Add(new IfcConfigurationViewModel());

                var editVm = new EditIfcConfigurationViewModel(IfcConfigurationType.Occurrence, openConfigurationDialog);
                editVm.ConfigurationsChanged += OnConfigurationsChanged;
                menuItems.Add(editVm);
            }

            return menuItems;
        }

        private void OnConfigurationIsSelected(IAttributeConfiguration configuration, bool selected)
        {
            // An unchecked item leaves the stored configuration as it is.
            if (!selected)
            {
                return;
            }

            // Stored before the notice, so handlers of the connection change already see the new
            // configuration; a current source that is not IIfcDataSource, or none, gets no notice.
            configurationProvider.SetConfiguration(configuration);
            (dataSourceRegistry.GetCurrent() as global::Integration.Ifc.IIfcDataSource)?.FireConnectionChanged();
        }

        private void OnConfigurationsChanged(IfcConfigurationType configurationType)
        {
            // Notices for other configuration types are ignored, so only occurrence edits trigger
            // a reload.
            if (configurationType != IfcConfigurationType.Occurrence)
            {
                return;
            }

            configurationProvider.ReloadConfigurations();
            (dataSourceRegistry.GetCurrent() as global::Integration.Ifc.IIfcDataSource)?.FireConnectionChanged();
        }
    }
}
