using Frontend.WPF.ViewModel;
using Integration.Concepts.Import;
using Infrastructure.Extensions;
using System.Collections.ObjectModel;

namespace Integration.Office.Import
{
    /// <summary>
    /// Groups the attribute rows for the view; pass createRowViewModels false to start with an
    /// empty RowVms that the caller fills. canBeDisabled marks a group the user may leave out of the import.
    /// </summary>
    public class ImportAttributesGroupViewModel : ViewModelBase
    {
        public ImportAttributesGroupViewModel(IImportContext importContext, ImportAttributesGroup group, bool createRowViewModels = true, bool canBeDisabled = false)
        {
            Group = group;
            CanBeDisabled = canBeDisabled;

            RowVms = new ObservableCollection<ImportAttributesRowViewModel>();

            if (createRowViewModels)
            {
                Group.Rows.ForEach(row => RowVms.Add(new ImportAttributesRowViewModel(importContext, row)));
            }
        }

        public string Name { get { return Group.Name; } }

        public ImportAttributesGroup Group { get; }

        public bool CanBeDisabled { get; }

        public ObservableCollection<ImportAttributesRowViewModel> RowVms { get; }
    }
}
