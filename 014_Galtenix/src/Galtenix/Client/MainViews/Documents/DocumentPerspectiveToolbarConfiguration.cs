/*
 * Supplies the documents perspective's ribbon. Its two tab view models are injected once, and
 * BuildMenu returns them in a fixed order.
 */
using Desktop.Common.Toolbar;
using System.Collections.Generic;
using Desktop.Common.Toolbar.Controls;
using Desktop.Common.Commands;
using Desktop.Common.Views;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Galtenix.Client.MainViews.Documents
{
    class DocumentPerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        private readonly DocumentPerspectiveDocumentsTab documentPerspectiveDocumentsTab;
        private readonly DocumentImportExportTab importExportTab;

        public DocumentPerspectiveToolbarConfiguration(
            DocumentPerspectiveDocumentsTab documentPerspectiveDocumentsTab,
            DocumentImportExportTab importExportTab)
        {
            this.documentPerspectiveDocumentsTab = documentPerspectiveDocumentsTab;
            this.importExportTab = importExportTab;
        }

        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            // Each call returns a new list over the same two tab instances, so state kept in a tab
            // survives repeated calls. The documents tab comes before import/export.
            return new List<ToolbarTabViewModel>
            {
                documentPerspectiveDocumentsTab,
                importExportTab,
            };
        }
    }

}
