/*
 * Registers which view model type displays which domain type by passing each pair in an
 * anonymous-typed array to ViewModelMapper.AddViewModelTypeMapping, in array order.
 */
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.ExistingEquipments;
using Desktop.Common.Files;
using Desktop.Common.FileClassifications;
using Desktop.Common.Firms;
using Desktop.Common.Firms.ViewModels;
using Desktop.Common.ModuleRegistration;
using Desktop.Common.Occurrences;
using Desktop.Common.Products;
using Desktop.Common.ViewModels;
using Domain;
using Infrastructure.Extensions;

namespace Desktop.Common.Configuration
{
    public class RegisterCommonViewModelMappings : INeedToRegisterViewModelMappings
    {
        public void RegisterViewModelMappings()
        {
            // There are ten pairs. Occurrence appears twice, because both the occurrence list and
            // the by-firm occurrence list view models display it. ClassificationEntry is mapped to
            // ClassificationTabViewModel, not to ClassificationEntryViewModel, which
            // RegisterCommonGuidMappings registers as a pane. The anonymous type only groups each
            // view model with its domain type for the ForEach call.
            new[]
                    {
                        new {ViewModel = typeof (ClassificationTabViewModel), Type = typeof (ClassificationEntry) },
                        new {ViewModel = typeof (FilePanelViewModel), Type = typeof (File) },
                        new {ViewModel = typeof (FileClassificationsViewModel), Type = typeof (FileClassification) },
                        new {ViewModel = typeof (FirmContactsListViewModel), Type = typeof (FirmContact) },
                        new {ViewModel = typeof (FirmListViewModel), Type = typeof (Firm) },
                        new {ViewModel = typeof (OccurrenceListViewModel), Type = typeof (Occurrence) },
                        new {ViewModel = typeof (ProductListViewModel), Type = typeof (Product) },
                        new {ViewModel = typeof (ProductOccurrenceByFirmListViewModel), Type = typeof (Occurrence) },
                        new {ViewModel = typeof (TemplateOccurrenceListViewModel), Type = typeof (TemplateOccurrence) },
                        new {ViewModel = typeof (ExistingEquipmentListViewModel), Type = typeof (ExistingEquipment) },
                    }.ForEach(x => ViewModelMapper.AddViewModelTypeMapping(x.ViewModel, x.Type));
        }
    }
}
