/*
 * Builds the system IFC configuration menu the same way as for rooms, but over the system
 * configuration manager and the System configuration type. Entries are rebuilt on every
 * GetMenuItems call, and their selection events drive SetConfiguration. The administrator-only
 * edit entry triggers ReloadConfigurations. Each change ends by notifying the current IFC data
 * source that its connection changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc;
using Integration.Ifc.Configuration;
using Integration.Ifc.Systems;

using Infrastructure.Extensions;
using Domain;
using Desktop.Common.Toolbar.Controls;

namespace Desktop.Ifc.AttributeConfigurations
{
	public class SystemIfcConfigurationsMenuItemProvider : MenuItemProviderBase
	{
		private readonly ISystemIfcConfigurationManager configurationManager;
		private readonly IExternalDataSourceRegistry dataSourceRegistry;
		private readonly IUserPermission userPermission;
		private readonly Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog;
		/// <summary>
		/// Holds the last built entries so each rebuild can detach this provider's handler from
		/// them before replacing the list.
		/// </summary>
		private IList<Object> menuItems;

		public SystemIfcConfigurationsMenuItemProvider(
			ISystemIfcConfigurationManager configurationManager,
			IExternalDataSourceRegistry dataSourceRegistry,
			IUserPermission userPermission,
			Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog)
		{
			this.configurationManager = configurationManager;
			this.dataSourceRegistry = dataSourceRegistry;
			this.userPermission = userPermission;
			this.openConfigurationDialog = openConfigurationDialog;
		}

		public override Boolean CanBeVisible => true;
		public override Boolean IsEnabled => true;

		protected override IList<Object> GetMenuItems()
		{
			if (this.menuItems != null)
			{
				this.menuItems
					.Where(vm => vm is IfcConfigurationViewModel)
					.Cast<IfcConfigurationViewModel>()
					.Where(vm => !vm.IsSeparator)
					.ForEach(vm => vm.ConfigurationSelectedChanged -= this.OnConfigurationIsSelected);
			}

			this.menuItems = new List<Object>();

			IAttributeConfiguration selectedConfiguration = this.configurationManager.GetConfiguration();
			// Entry order follows GetAllConfigurations; an empty result leaves only the
			// administrator items, or an empty menu.
			this.configurationManager.GetAllConfigurations().ForEach(
				config =>
				{
					// Checked only when config is the same reference GetConfiguration returned,
					// since == on an interface type does not call an overloaded operator.
					IfcConfigurationViewModel ifcConfigurationVM = new IfcConfigurationViewModel(config, config == selectedConfiguration);
					ifcConfigurationVM.ConfigurationSelectedChanged += this.OnConfigurationIsSelected;
					this.menuItems.Add(ifcConfigurationVM);
				});

			// The separator is added only together with the edit entry, ahead of it.
			if (this.userPermission.IsAdmin)
			{
				this.menuItems.Add(new IfcConfigurationViewModel());

				EditIfcConfigurationViewModel editConfigurationVM = new EditIfcConfigurationViewModel(IfcConfigurationType.System, this.openConfigurationDialog);
				editConfigurationVM.ConfigurationsChanged += this.OnConfigurationsChanged;
				this.menuItems.Add(editConfigurationVM);
			}

			return this.menuItems;
		}

		private void OnConfigurationIsSelected(IAttributeConfiguration configuration, Boolean selected)
		{
			if (!selected)
			{
				return;
			}

			this.configurationManager.SetConfiguration(configuration);
			(this.dataSourceRegistry.GetCurrent() as IIfcDataSource)?.FireConnectionChanged();
		}

		private void OnConfigurationsChanged(IfcConfigurationType configurationType)
		{
			// The edit entry reports its configuration type; anything other than System is ignored
			// here.
			if (configurationType != IfcConfigurationType.System)
			{
				return;
			}

			this.configurationManager.ReloadConfigurations();
			(this.dataSourceRegistry.GetCurrent() as IIfcDataSource)?.FireConnectionChanged();
		}
	}
}
