/*
 * Supplies the room templates perspective's ribbon tabs in display order. It receives the six tab
 * instances from the container and returns them from BuildMenu.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Galtenix.Client.MainViews.Common.Tabs;
using Galtenix.Client.MainViews.Configuration;
using DocumentsTab = Galtenix.Client.MainViews.Common.Tabs.DocumentsTab;
using LogTab = Galtenix.Client.MainViews.Common.Tabs.LogTab;

namespace Galtenix.Client.MainViews.RoomTemplates
{
    /// <summary>
    /// It is exported under the contract named by the ToolbarConfiguration member name.
    /// </summary>
    [Export(nameof(PerspectiveConfigurationBase.ToolbarConfiguration))]
    internal class RoomTemplatesPerspectiveToolbarConfiguration : IToolbarConfiguration
    {
        /// <summary>
        /// These fields hold the tab instances given at construction; BuildMenu returns these same
        /// objects, never new tabs.
        /// </summary>
        private readonly RoomTemplatesTab roomTemplatesTab;
        private readonly RoomTemplatesOccurrenceTab occurrenceTab;
        private readonly RoomTemplatesImportExportTab importExportTab;
        private readonly DocumentsTab documentsTab;
        private readonly ImagesTab imagesTab;
        private readonly LogTab logTab;

        /// <summary>
        /// The parameter order does not set the display order; BuildMenu does.
        /// </summary>
        public RoomTemplatesPerspectiveToolbarConfiguration(RoomTemplatesTab roomTemplatesTab, RoomTemplatesOccurrenceTab occurrenceTab,
            RoomTemplatesImportExportTab importExportTab, DocumentsTab documentsTab, ImagesTab imagesTab, LogTab logTab)
        {
            this.roomTemplatesTab = roomTemplatesTab;
            this.occurrenceTab = occurrenceTab;
            this.importExportTab = importExportTab;
            this.documentsTab = documentsTab;
            this.imagesTab = imagesTab;
            this.logTab = logTab;
        }

        /// <summary>
        /// Each call returns a new collection holding the same tab instances.
        /// </summary>
        public IEnumerable<ToolbarTabViewModel> BuildMenu()
        {
            // Display order is: templates, occurrences, import/export, documents, images, log.
            return new ObservableCollection<ToolbarTabViewModel>
            {
                roomTemplatesTab,
                occurrenceTab,
                importExportTab,
                documentsTab,
                imagesTab,
                logTab
            };
        }
    }
}
