/*
 * Toolbar tab for BIM features of articles, registered with the Bim tab type and focus only when
 * its menu is empty. The constructor keeps the scope, command factory, the article IFC
 * configuration menu item provider and the external data source registry, then sets the localized
 * header. It builds no visibility rules.
 */
using Desktop.Common;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar.Controls;
using Frontend.Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using System.Collections.Generic;
using Desktop.Ifc.AttributeConfigurations;
using Integration.Concepts.ConnectionStatus;

namespace Galtenix.Client.MainViews.Articles.Tabs
{
    internal class BimTab : ToolbarTabViewModel
    {
        private readonly Mediator scope;
        private readonly ArticleIfcConfigurationsMenuItemProvider articleConfigurationsMenuItemProvider;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;

        private readonly ICommandFactory cmdFactory;

        public BimTab(Mediator scope, ICommandFactory cmdFactory, ArticleIfcConfigurationsMenuItemProvider articleConfigurationsMenuItemProvider, IExternalDataSourceRegistry externalDataSourceRegistry)
            : base(TabType.Bim, TabFocusBehavior.FocusIfMenuIsEmpty)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.articleConfigurationsMenuItemProvider = articleConfigurationsMenuItemProvider;
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            Header = Language.GetLang("LANG_BIM");
        }

        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            // Each call yields a new empty list, so this class adds no visibility rules.
            return new List<IVisibilityRule>();
        }
    }
}
