/*
 * Links each view-model type to the domain item type it lists or shows, and answers the reverse
 * question: given an item type, which view model handles it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SYVARO.Articles.ViewModels;
using Desktop.Rooms.RoomList;
using Domain;
using SYVARO.ExternalSystems.ViewModels;
using SYVARO.Files.ViewModels;
using SYVARO.Firms.ViewModels;
using SYVARO.Navigation;
using SYVARO.Occurrences.ViewModels;
using SYVARO.Products.ViewModels;
using SYVARO.Systems.SystemBrowser;
using IfcViewerViewModel = Desktop.Ifc.IfcViewerViewModel;

namespace SYVARO.MainWindow {
    public static class ViewModelMapper {
        /// <summary>
        /// Keys are unique but values are not: Occurrence appears twice, under the occurrence list
        /// and the product-occurrences-by-firm list.
        /// </summary>
        public static Dictionary<Type, Type> ViewModelMappings = new Dictionary<Type, Type> {
            { typeof(ArticleListViewModel), typeof(Article) },
            { typeof(ArticleLevelTreeViewModel), typeof(ArticleLevel) },
            { typeof(ArticleSubsListViewModel), typeof(SubArticle) },
            { typeof(ClassificationPaneViewModel), typeof(ClassificationEntry) },
            { typeof(FilePanelViewModel), typeof(File) },
            { typeof(FileClassificationsViewModel), typeof(FileClassification) },
            { typeof(FirmContactsListViewModel), typeof(FirmContact) },
            { typeof(FirmListViewModel), typeof(Firm) },
            { typeof(OccurrenceListViewModel), typeof(Occurrence) },
            { typeof(ProductListViewModel), typeof(Product) },
            { typeof(ProductOccurrenceByFirmListViewModel), typeof(Occurrence) },
            { typeof(SystemBrowserViewModel), typeof(Domain.System) },
            { typeof(TemplateOccurrenceListViewModel), typeof(TemplateOccurrence) },
            { typeof(IfcViewerViewModel), typeof(Integration.IFC.Model.IfcExternalObject) },
            { typeof(RoomListViewModel), typeof(Room) }
        };

        public static Type GetViewModelType(Type itemType) {
            // A null item type returns null before any search.
            if (itemType == null)
                return null;

            // Scans the values one by one. When several view models share an item type,
            // FirstOrDefault returns whichever pair enumeration reaches first. An unmapped type
            // gives null.
            return ViewModelMappings
                .Where(x => x.Value == itemType)
                .Select(x => x.Key).FirstOrDefault();
        }
    }
}
