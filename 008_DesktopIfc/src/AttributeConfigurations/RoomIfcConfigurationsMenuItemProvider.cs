/*
 * Builds the room IFC configuration menu: one checkable entry per configuration from the manager,
 * checked when it is the manager's current one, plus a separator and an edit entry for
 * administrators. Checking an entry makes it the current configuration, and a Room-type change
 * from the edit entry reloads the list. Both then raise the current IFC data source's
 * connection-changed notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc;
using Integration.Ifc.Configuration;
using Integration.Ifc.Room;

using Infrastructure.Extensions;
using Domain;
using Desktop.Common.Toolbar.Controls;

namespace Desktop.Ifc.AttributeConfigurations
{
	public class RoomIfcConfigurationsMenuItemProvider : MenuItemProviderBase
	{
		private readonly IRoomIfcConfigurationManager configurationManager;
		private readonly IExternalDataSourceRegistry dataSourceRegistry;
		private readonly IUserPermission userPermission;
		private readonly Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog;
		/// <summary>
		/// Holds the entries from the last GetMenuItems call so their handlers can be detached when
		/// the menu is rebuilt.
		/// </summary>
		private IList<Object> menuItems;

		public RoomIfcConfigurationsMenuItemProvider(
			IRoomIfcConfigurationManager configurationManager,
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
			IList<Object> menuItems = this.menuItems;

			if (menuItems != null)
			{
				// Unsubscribes the previous entries first, so repeated rebuilds do not leave old
				// entries wired to this provider; separators are skipped because they have no
				// event.
				menuItems
					.Where(vm => vm is IfcConfigurationViewModel)
					.Cast<IfcConfigurationViewModel>()
					.Where(vm => !vm.IsSeparator)
					.ForEach(vm => vm.ConfigurationSelectedChanged -= this.OnConfigurationIsSelected);
			}

			this.menuItems = new List<Object>();

			IAttributeConfiguration selectedConfiguration = this.configurationManager.GetConfiguration();
			this.configurationManager.GetAllConfigurations().ForEach(
				config =>
				{
					// == on the interface compares references, so only the very instance returned
					// by GetConfiguration starts checked.
					IfcConfigurationViewModel ifcConfigurationVM = new IfcConfigurationViewModel(config, config == selectedConfiguration);
					ifcConfigurationVM.ConfigurationSelectedChanged += this.OnConfigurationIsSelected;
					this.menuItems.Add(ifcConfigurationVM);
				});

			if (this.userPermission.IsAdmin)
			{
				this.menuItems.Add(new IfcConfigurationViewModel());

				EditIfcConfigurationViewModel editConfigurationVM = new EditIfcConfigurationViewModel(IfcConfigurationType.Room, this.openConfigurationDialog);
				editConfigurationVM.ConfigurationsChanged += this.OnConfigurationsChanged;
				this.menuItems.Add(editConfigurationVM);
			}

			return this.menuItems;
		}

		private void OnConfigurationIsSelected(IAttributeConfiguration configuration, Boolean selected)
		{
			// Unchecking never clears the current configuration; only a checked entry switches it.
			if (!selected)
			{
				return;
			}

			// FireConnectionChanged is skipped when there is no current source or it is not an
			// IIfcDataSource.
			this.configurationManager.SetConfiguration(configuration);
			(this.dataSourceRegistry.GetCurrent() as IIfcDataSource)?.FireConnectionChanged();
		}

		private void OnConfigurationsChanged(IfcConfigurationType configurationType)
		{
			if (configurationType != IfcConfigurationType.Room)
			{
				return;
			}

			this.configurationManager.ReloadConfigurations();
			(this.dataSourceRegistry.GetCurrent() as IIfcDataSource)?.FireConnectionChanged();
		}
	}
}
