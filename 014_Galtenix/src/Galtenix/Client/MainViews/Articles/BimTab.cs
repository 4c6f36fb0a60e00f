/*
 * Builds the BIM tab of the article perspective and supplies its recent-IFC-files menu. The tab
 * reuses the file and viewer groups from the rooms BIM tab and appends an occurrence-highlight
 * toggle to the viewer group. It then adds an articles group whose visibility rule is bound to the
 * external data source registry. LastOpenedIfcFilesProvider reads the stored list of recent IFC
 * paths each time its items are built. It turns each path into a menu item that runs
 * OpenIfcFileCommand with that path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.Wcf;
using Desktop.Ifc.Commands;
using Frontend.Infrastructure.Notification;
using Languages;
using Desktop.Ifc.AttributeConfigurations;
using Desktop.Common;
using Domain;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using System.Linq.Expressions;
using Integration.Concepts.ConnectionStatus;

namespace Galtenix.Client.MainViews.Articles
{
    internal class BimTab : ToolbarTabViewModel
    {
        #region Fields
        private readonly Mediator scope;
        private readonly ICommandFactory cmdFactory;
        private readonly ArticleIfcConfigurationsMenuItemProvider articleConfigurationsMenuItemProvider;
        private readonly OccurrenceIfcConfigurationsMenuItemProvider occurrenceConfigurationsMenuItemProvider;
        /// <summary>
        /// Kept as Lazy and passed on unchanged to the shared file group; the provider is created
        /// only when Value is first read.
        /// </summary>
        private readonly Lazy<LastOpenedIfcFilesProvider> lastOpenedIfcFiles;
        private readonly IExternalDataSourceRegistry externalDataSourceRegistry;
        #endregion

        #region Constructors
        public BimTab(
            Mediator scope,
            ICommandFactory cmdFactory,
            ArticleIfcConfigurationsMenuItemProvider articleConfigurationsMenuItemProvider,
            OccurrenceIfcConfigurationsMenuItemProvider occurrenceConfigurationsMenuItemProvider,
            Lazy<LastOpenedIfcFilesProvider> lastOpenedIfcFiles, IExternalDataSourceRegistry externalDataSourceRegistry)
            : base(TabType.Bim, TabFocusBehavior.MatchModuleAndSet)
        {
            this.scope = scope;
            this.cmdFactory = cmdFactory;
            this.articleConfigurationsMenuItemProvider = articleConfigurationsMenuItemProvider;
            this.occurrenceConfigurationsMenuItemProvider = occurrenceConfigurationsMenuItemProvider;
            this.lastOpenedIfcFiles = lastOpenedIfcFiles;
            this.externalDataSourceRegistry = externalDataSourceRegistry;
            Header = Language.GetLang("LANG_BIM");
        }
        #endregion

        #region Functions
        /// <summary>
        /// The file and viewer groups every BIM tab has, then the items' and occurrences'
        /// synchronize group, shown while a model is connected.
        /// </summary>
        protected override IEnumerable<IToolbarGroupViewModel> OnBuildGroups()
        {
            // The viewer group is held in a variable so the highlight toggle can be added to its
            // Buttons; the toggle ends up after the shared viewer buttons.
            var viewer = Rooms.BimTab.CreateViewerGroup(scope, cmdFactory, externalDataSourceRegistry);
            viewer.Buttons.Add(new ToggleRefreshableIconToolbarButtonViewModel(scope, cmdFactory.Create<HighlightOccurrencesCommand>(), "OccurrenceIcon", "OccurrenceIcon"));
            // The articles group is built with the value 0 and a VisibilityRules holding one
            // HideIfNotConnectedToIFCRule, so its visibility follows the IFC connection state in
            // the registry.
            return new List<ToolbarGroupViewModel>
            {
                Rooms.BimTab.CreateFileGroup(scope, cmdFactory, lastOpenedIfcFiles),
                viewer,
                new ToolbarGroupViewModel(new ToolbarButtonViewModel[]
                {
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<SynchronizeArticleWithIfcCommand>(), "SynchronizeIcon")
                    {
                        // Only the synchronize button is large. The two dropdowns share one label
                        // and icon, differ by overlay icon (article or occurrence) and by
                        // provider, and both pass true as their last argument.
                        UseLargeIcon = true,
                        ToolTipConstant = "LANG_TOOLTIP_SYNCHRONIZE_WITH_MODEL"
                    },
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<SynchronizeOccurrencesWithIfcCommand>(), "OccurrenceIcon", "SwapIcon"),
                    new ToolbarButtonViewModel(scope, cmdFactory.Create<ArticleMatchResultCommand>(), "ArticleIcon", "LinkIcon")
                    {
                        ToolTipConstant = "LANG_TOOLTIP_ITEM_MATCH"
                    },
                    new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_ATTRIBUTE_CONFIGURATIONS"), "AttributeConfigurationIcon", "ArticleIcon", scope, articleConfigurationsMenuItemProvider, true),
                    new ToolbarDropdownButtonViewModel(Language.GetLang("LANG_ATTRIBUTE_CONFIGURATIONS"), "AttributeConfigurationIcon", "OccurrenceIcon", scope, occurrenceConfigurationsMenuItemProvider, true)
                }, 0, new Desktop.Common.VisibilityRules.VisibilityRules(new IVisibilityRule[] { new HideIfNotConnectedToIFCRule(externalDataSourceRegistry) }))
                {
                    Header = Language.GetLang("LANG_ARTICLES"),
                    IconName = "ArticleIconBw"
                }
            };
        }

        /// <summary>
        /// Visibility is set on the articles group, so the tab itself returns no rules.
        /// </summary>
        protected override IEnumerable<IVisibilityRule> OnBuildRules()
        {
            return new List<IVisibilityRule>();
        }
        #endregion
    }

    /// <summary>
    /// Always visible and enabled; its menu items depend only on the stored preference.
    /// </summary>
    public class LastOpenedIfcFilesProvider : MenuItemProviderBase
    {
        #region Fields
        private readonly IUserPreferenceService preferenceService;
        private readonly ICommandFactory cmdFactory;
        #endregion

        #region Constructor
        public LastOpenedIfcFilesProvider(IUserPreferenceService preferenceService, ICommandFactory cmdFactory)
        {
            this.preferenceService = preferenceService;
            this.cmdFactory = cmdFactory;
        }
        #endregion

        #region Properites
        public override bool CanBeVisible
        {
            get { return true; }
        }
        public override bool IsEnabled
        {
            get { return true; }
        }
        #endregion

        #region Functions
        protected override System.Collections.Generic.IList<object> GetMenuItems()
        {
            // The preference is read with an empty array as the default. A stored value that is
            // not a string[] becomes null through 'as' and is then treated as empty, which yields
            // no items.
            string[] lastOpenedFiles = preferenceService.GetPreference("last-used-ifc-file", new string[0]) as string[];
            if (lastOpenedFiles == null)
            {
                lastOpenedFiles = new string[0];
            }

            List<object> menuItems = new List<object>();

            // Items keep the stored order, and duplicate paths give duplicate items. Each item
            // uses the path as both label and command parameter, with its own new
            // OpenIfcFileCommand, so a stored path p gives an item labelled p that opens p.
            foreach (string ifcFile in lastOpenedFiles)
            {
                menuItems.Add(
                    new Frontend.Controls.WPF.ContextMenu.ContextMenuItemViewModel(ifcFile, cmdFactory.Create<OpenIfcFileCommand>(), ifcFile));
            }

            return menuItems;
        }
        #endregion
    }
}
