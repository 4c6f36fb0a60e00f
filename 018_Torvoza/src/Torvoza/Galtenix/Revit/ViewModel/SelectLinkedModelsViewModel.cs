/*
 * Backs a dialog where the user picks which linked models to read data from. The constructor loads
 * a saved design-option preference only when some model has design options; confirming sets
 * HasResult, saves that preference under the same condition and closes. After the dialog closes,
 * callers read SelectedModels, which is null after cancel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Classes.Registry;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel {
    public class SelectLinkedModelsViewModel : ViewModelBase {
        public SelectLinkedModelsViewModel(IList<LinkedModelInfo> allModels,
                                           ISelectAttributeConfigurations selectAttributeConfigurations) {
            AllModels = allModels;
            SelectAttributeConfigurations = selectAttributeConfigurations;

            CreateRoomsCommand = new DelegateCommand(CreateRooms);
            CancelCommand = new DelegateCommand(Cancel);

            // An empty list makes Any() false, so the option stays off and the registry is not
            // read.
            if( allModels.Any(x => x.HasDesignOptions) ) {
                ModelHasDesignOptions = true;
                OnlyPrimaryDesignOption = Registry.ReadBoolean(Registry.Key.OnlyPrimaryDesignOption);
            }
        }

        public bool ModelHasDesignOptions { get; }
        public bool OnlyPrimaryDesignOption { get; set; }
        public IList<LinkedModelInfo> AllModels { get; }

        public bool HasResult { get; private set; }
        public ISelectAttributeConfigurations SelectAttributeConfigurations { get; }
        public UserControl SelectAttributeConfigurationsView { get; private set; }

        /// <summary>
        /// Rebuilt on each read, so it reflects the IsIncluded flags at that moment.
        /// </summary>
        public IList<LinkedModelInfo> SelectedModels =>
            HasResult
                ? AllModels.Where(lm => lm.IsIncluded).ToList()
                : null;

        public string WindowTitle
            => Language.Language.GetLang("LANG_SELECT_LINKED_MODELS_TO_GET_DATA_FROM");

        public DelegateCommand CreateRoomsCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        private void CreateRooms(object param) {
            // Set before closing so SelectedModels is non-null once the caller resumes.
            HasResult = true;

            if( ModelHasDesignOptions ) {
                Registry.WriteBoolean(Registry.Key.OnlyPrimaryDesignOption, OnlyPrimaryDesignOption);
            }

            Close();
        }

        /// <summary>
        /// HasResult stays false, so SelectedModels returns null and the preference is not saved.
        /// </summary>
        private void Cancel(object param)
            => Close();
    }
}
