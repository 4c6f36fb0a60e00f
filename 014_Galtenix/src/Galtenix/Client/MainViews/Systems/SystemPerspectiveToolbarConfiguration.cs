/*
 * Supplies the Systems perspective toolbar as seven injected tab view models. BuildMenu returns
 * them in a fixed order, systems tab first and log tab last. This order differs from the order of
 * the constructor parameters.
 */
using System.Collections.Generic;
using Frontend.Infrastructure;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Galtenix.Client.MainViews.Articles;
using Galtenix.Client.MainViews.Common.Tabs;
using System.Collections.ObjectModel;
using DocumentsTab = Galtenix.Client.MainViews.Common.Tabs.DocumentsTab;
using LogTab = Galtenix.Client.MainViews.Common.Tabs.LogTab;
using SystemsTab = Galtenix.Client.MainViews.Common.Tabs.SystemsTab;

namespace Galtenix.Client.MainViews.Systems
{
    internal class SystemPerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        private readonly ArticleTab articleTab;
        private readonly SystemsTab systemsTab;
        private readonly SystemImportExportTab importExportTab;
        private readonly BimTab bimTab;
        private readonly ImagesTab imagesTab;
        private readonly DocumentsTab documentsTab;
        private readonly LogTab logTab;

        /// <summary>
        /// Documents comes before images in the parameters but after them in BuildMenu; the fields
        /// keep each tab, so the parameter order does not affect the menu.
        /// </summary>
        public SystemPerspectiveToolbarConfiguration(ArticleTab articleTab,
            SystemsTab systemsTab,
            SystemImportExportTab importExportTab,
            BimTab bimTab,
            DocumentsTab documentsTab,
            ImagesTab imagesTab,
            LogTab logTab)
        {
            this.articleTab = articleTab;
            this.systemsTab = systemsTab;
            this.importExportTab = importExportTab;
            this.bimTab = bimTab;
            this.documentsTab = documentsTab;
            this.imagesTab = imagesTab;
            this.logTab = logTab;
        }

        /// <summary>
        /// Each call builds a new collection but reuses the same tab instances, so repeated calls
        /// return the same seven objects.
        /// </summary>
        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            // The initializer order is the tab order: systems, article, import/export, BIM,
            // documents, images, log.
            var tabs = new ObservableCollection<ToolbarTabViewModel>
            {
                systemsTab,
                articleTab,
                importExportTab,
                bimTab,
                documentsTab,
                imagesTab,
                logTab
            };
            return tabs;
        }
    }
}
