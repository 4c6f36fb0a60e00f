/*
 * Abstract base for rows of the import preview. Subclasses supply the label, icon, level, counts,
 * inclusion state and context menu, while the base keeps the selection and existence flags and
 * derives their negations. The constructor binds ChooseClassificationCommand to the subclass's
 * ChooseClassification, and ChooseExistingCommand is left for callers to assign.
 */
using System.Collections.ObjectModel;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Integration.IFCImport.Systems.ViewModel
{
    public abstract class PreviewElementViewModel : ViewModelBase
    {
        private bool isSelected;

        public abstract string Label { get; }

        public abstract HorizontalAlignment IconHorizontalAlignment { get; }

        public abstract int ImportElementCount { get; }

        public abstract bool IsEnabled { get; }

        public abstract bool IsIncluded { get; set; }

        /// <summary>
        /// Negations like this are computed on every get, and this class never raises a change for
        /// them, so bindings to them refresh only when something raises a change under this name.
        /// </summary>
        public bool IsNotIncluded
        {
            get { return !IsIncluded; }
        }

        public bool IsNotAlreadyImported { get; set; }

        public bool IsAlreadyImported
        {
            get { return !IsNotAlreadyImported; }
        }

        public abstract string Name { get; set; }

        public abstract int Level { get; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // The equality check means assigning the same value again raises no
                // PropertyChanged, so repeated assignments cause no redundant notifications.
                if (isSelected == value) return;

                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsExisting { get; protected set; }

        public bool IsNew
        {
            get { return !IsExisting; }
        }

        public abstract ImageSource Icon { get; }

        public abstract bool CanChooseExisting { get; }

        public ICommand ChooseClassificationCommand { get; set; }

        public ICommand ChooseExistingCommand { get; set; }

        public abstract ObservableCollection<ContextMenuItemViewModel> ContextMenuItems { get; }

        public abstract void ChooseClassification(object param);

        protected PreviewElementViewModel()
        {
            ChooseClassificationCommand = new DelegateCommand(ChooseClassification);
        }
    }
}
