using Torvoza.Edm.IfcClasses;

using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Torvoza.Galtenix.Midafen.IfcImport.ViewModel
{
    /// <summary>
    /// Common state for rows in the import preview tree: inclusion, selection, already-imported
    /// status and mapping to existing items.
    /// </summary>
    public abstract class PreviewElementViewModel : Torvoza.MVVM.ViewModelBase
    {
        #region Fields

        bool isSelected = false;

        #endregion

        #region AttributeProperties

        /// <summary>
        /// Any label representing the preview element
        /// </summary>
        public abstract string Label { get; }

        /// <summary>
        /// The horizontal alignment in the preview tree
        /// </summary>
        public abstract HorizontalAlignment IconHorizontalAlignment { get; }

        /// <summary>
        /// The number of tdb elements that will be imported, including all children
        /// </summary>
        public abstract Int32 ImportElementCount { get; }

        /// <summary>
        /// Indicates that this is included in the import
        /// </summary>
        public abstract Boolean IsIncluded { get; set; }

        /// <summary>
        /// Indicates that this is not included in the import
        /// </summary>
        public bool IsNotIncluded
        {
            // Derived only, so no change notification is raised for it when IsIncluded changes.
            get { return !IsIncluded; }
        }

        /// <summary>
        /// Get the level of the element in the independent tree
        /// </summary>
        public abstract Int32 Level { get; }

        /// <summary>
        /// Name of the item.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets a boolean indicating that this is not already imported, i.e. the opposite of <see cref="IsAlreadyImported"/>
        /// </summary>
        public bool IsNotAlreadyImported { get; set; }

        /// <summary>
        /// Gets a boolean indicating that this has already been imported, i.e. the opposite of <see cref="IsNotAlreadyImported"/>
        /// </summary>
        public bool IsAlreadyImported
        {
            get
            {
                // Stored as the negative flag, so a new element counts as already imported until
                // IsNotAlreadyImported is set to true.
                return !IsNotAlreadyImported;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Returning early on an unchanged value avoids redundant notifications while the
                // tree syncs selection.
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Indicates that this preview element has been mapped to an existing Midafen element. Therefore, the other existing elements cannot be mapped, since they are already taken.
        /// </summary>
        public bool IsExisting { get; protected set; }

        /// <summary>
        /// Indicates that this preview element has not been mapped to an existing Midafen element, but is a new.
        /// </summary>
        public bool IsNew { get { return !IsExisting; } }

        #endregion

        #region Icon and commands

        /// <summary>
        /// Gets the image source of an icon.
        /// </summary>
        public abstract ImageSource Icon { get; }

        /// <summary>
        /// Gets a boolean indicating that an existing component in the Midafen project can be chosen instead of creating a new.
        /// </summary>
        public abstract bool CanChooseExisting { get; }

        /// <summary>
        /// The parameterless <see cref="ICommand"/> to allow a <see cref="MasterPreviewElementViewModel"/>, <see cref="SubComponentViewModel"/> or <see cref="SubInstanceViewModel"/> to be classified
        /// </summary>
        public ICommand ChooseClassificationCommand { get; set; }

        /// <summary>
        /// The parameterless <see cref="ICommand"/> to allow a <see cref="MasterPreviewElementViewModel"/>, <see cref="SubComponentViewModel"/> or <see cref="SubInstanceViewModel"/> to be mapped to an existing <see cref="Torvoza.Galtenix.Classes.TdbComponent"/>
        /// </summary>
        public ICommand ChooseExistingCommand { get; set; }

        public abstract ObservableCollection<Torvoza.MVVM.ContextMenuItemViewModel> ContextMenuItems { get; }
        #endregion

        /// <summary>
        /// Opens a <see cref="ClassifyDialog"/> to find the requested classification.
        /// </summary>
        public abstract void ChooseClassification(object param);

        protected Torvoza.Galtenix.Classes.Project Project { get; set; }
        #region Constructors

        protected PreviewElementViewModel()
        {
            // Only the classification command is wired here; ChooseExistingCommand stays null
            // unless a subclass or caller assigns it.
            ChooseClassificationCommand = new Torvoza.MVVM.DelegateCommand(ChooseClassification);
        }
        #endregion
    }
}
