/*
 * A dialog view model where the user picks which linked models to include and, when any model has
 * design options, whether to use only the primary option. The constructor loads that flag from the
 * registry. Confirming sets HasResult, saves the flag back and calls Close; cancelling only calls
 * Close. SelectedModels returns the included models only after a confirm.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Registry;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Languages;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    using Language = Languages.Language;
    public class SelectLinkedModelsViewModel : ViewModelBase
    {
        public SelectLinkedModelsViewModel(IList<LinkedModelInfo> allModels, ISelectAttributeConfigurations selectAttributeConfigurations)
        {
            AllModels = allModels;
            SelectAttributeConfigurations = selectAttributeConfigurations;
            CreateRoomsCommand = new DelegateCommand(CreateRooms);
            CancelCommand = new DelegateCommand(Cancel);

            // When no model has design options, both flags stay false and the registry is not
            // read.
            if (allModels.Any(x => x.HasDesignOptions))
            {
                ModelHasDesignOptions = true;
                OnlyPrimaryDesignOption = Registry.ReadBoolean(Registry.Key.OnlyPrimaryDesignOption);
            }
        }

        public bool ModelHasDesignOptions { get; }
        public bool OnlyPrimaryDesignOption { get; set; }
        public IList<LinkedModelInfo> AllModels { get; }
        public bool HasResult { get; private set; }
        public ISelectAttributeConfigurations SelectAttributeConfigurations { get; }
        public System.Windows.Controls.UserControl SelectAttributeConfigurationsView { get; private set; }

        public IList<LinkedModelInfo> SelectedModels
        {
            get
            {
                // Null rather than an empty list tells a cancelled dialog apart from a confirmed
                // one with nothing included.
                if (!HasResult)
                    return null;

                return AllModels.Where(lm => lm.IsIncluded).ToList();
            }
        }

        public string WindowTitle => Language.GetLang("LANG_SELECT_LINKED_MODELS_TO_GET_DATA_FROM");
        public DelegateCommand CreateRoomsCommand { get; set; }
        public DelegateCommand CancelCommand { get; set; }

        private void CreateRooms(object param)
        {
            HasResult = true;

            // The flag is saved only when it was loaded, so its default false never overwrites the
            // stored setting.
            if (ModelHasDesignOptions)
            {
                Registry.WriteBoolean(Registry.Key.OnlyPrimaryDesignOption, OnlyPrimaryDesignOption);
            }

            Close();
        }

        private void Cancel(object param)
        {
            Close();
        }
    }
}
