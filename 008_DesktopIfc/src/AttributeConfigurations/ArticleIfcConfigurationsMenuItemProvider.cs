/*
 * Builds the toolbar menu for choosing the active article IFC configuration. GetMenuItems rebuilds
 * the list each time, with one ArticleIfcConfigurationViewModel per configuration, the current one
 * checked, and a handler attached to each. Admins also get an extra IfcConfigurationViewModel and
 * an edit entry. Picking an item stores it as the article configuration, and editing reloads all
 * configurations. In both cases, the current data source is told its connection changed if it is
 * an IFC source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Infrastructure.Extensions;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Ifc;
using Integration.Ifc.Articles;
using Integration.Ifc.Configuration;

namespace Desktop.Ifc.AttributeConfigurations
{
    public class ArticleIfcConfigurationsMenuItemProvider : MenuItemProviderBase
    {
        private readonly IArticleIfcConfigurationProvider configurationProvider;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly IUserPermission userPermission;
        private readonly Lazy<IOpenIfcConfigurationDialog> openConfigurationDialog;
        /// <summary>
        /// Items from the last GetMenuItems call, kept so their handlers can be detached on the
        /// next rebuild; null before the first call.
        /// </summary>
        private IList<object> menuItems;

        public ArticleIfcConfigurationsMenuItemProvider(
            IArticleIfcConfigurationProvider configurationProvider,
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
            // Detach from the previous items first so old view models stop calling back into this
            // provider; separators are skipped because their event object is never created.
            var currentMenuItems = menuItems;
            if (currentMenuItems != null)
            {
                currentMenuItems
                    .Where(vm => vm is ArticleIfcConfigurationViewModel)
                    .Cast<ArticleIfcConfigurationViewModel>()
                    .Where(vm => !vm.IsSeparator)
                    .ForEach(vm => vm.ConfigurationSelectedChanged -= OnConfigurationIsSelected);
            }

            menuItems = new List<object>();
            var selectedConfiguration = configurationProvider.GetArticleConfiguration();

            configurationProvider.GetAllArticleConfigurations().ForEach(config =>
            {
                // The check uses reference identity: only the exact instance returned by
                // GetArticleConfiguration is checked, so a null or a different but equal object
                // leaves every item unchecked.
                var vm = new ArticleIfcConfigurationViewModel(config, ReferenceEquals(config, selectedConfiguration));
                vm.ConfigurationSelectedChanged += OnConfigurationIsSelected;
                menuItems.Add(vm);
            });

            if (userPermission.IsAdmin)
            {
                menuItems.Add(new IfcConfigurationViewModel());

                var editVm = new EditIfcConfigurationViewModel(IfcConfigurationType.Article, openConfigurationDialog);
                editVm.ConfigurationsChanged += OnConfigurationsChanged;
                menuItems.Add(editVm);
            }

            return menuItems;
        }

        private void OnConfigurationIsSelected(IHaveArticleConfiguration configuration, bool selected)
        {
            // Unchecking an item never clears the stored selection; only a checked item changes
            // it.
            if (!selected)
            {
                return;
            }

            // The setting is stored before the connection-change notice goes out, so anything
            // reacting to that notice can already read the new configuration from the provider.
            configurationProvider.SetArticleConfiguration(configuration);
            (dataSourceRegistry.GetCurrent() as IIfcDataSource)?.FireConnectionChanged();
        }

        private void OnConfigurationsChanged(IfcConfigurationType configurationType)
        {
            // The edit entry is created for the article type, but the type is still checked so
            // notices for other types do nothing here.
            if (configurationType != IfcConfigurationType.Article)
            {
                return;
            }

            configurationProvider.ReloadConfigurations();
            (dataSourceRegistry.GetCurrent() as IIfcDataSource)?.FireConnectionChanged();
        }
    }
}
