/*
 * Supplies the article perspective's toolbar as seven injected tabs in a fixed order, article
 * first and log last. Each BuildMenu call returns a new ObservableCollection that holds the same
 * tab instances, so repeated builds share tab state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;

using Galtenix.Client.MainViews.Common.Tabs;
using DocumentsTab = Galtenix.Client.MainViews.Common.Tabs.DocumentsTab;
using LogTab = Galtenix.Client.MainViews.Common.Tabs.LogTab;

namespace Galtenix.Client.MainViews.Articles
{
    internal class ArticlePerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        private readonly ArticleTab articleTab;
        private readonly ArticleOccurrenceTab occurrenceTab;
        private readonly ArticleImportExportTab importExportTab;
        private readonly BimTab bimTab;
        private readonly DocumentsTab documentsTab;
        private readonly ImagesTab imagesTab;
        private readonly LogTab logTab;

        public ArticlePerspectiveToolbarConfiguration(
            ArticleTab articleTab,
            ArticleOccurrenceTab occurrenceTab,
            ArticleImportExportTab importExportTab,
            BimTab bimTab,
            DocumentsTab documentsTab,
            ImagesTab imagesTab,
            LogTab logTab)
        {
            this.articleTab = articleTab;
            this.occurrenceTab = occurrenceTab;
            this.importExportTab = importExportTab;
            this.bimTab = bimTab;
            this.documentsTab = documentsTab;
            this.imagesTab = imagesTab;
            this.logTab = logTab;
        }

        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            return new ObservableCollection<ToolbarTabViewModel>
            {
                articleTab,
                occurrenceTab,
                importExportTab,
                bimTab,
                documentsTab,
                imagesTab,
                logTab
            };
        }
    }
}
