/*
 * Tree node for picking a category in a WPF view. It exposes its subcategories as Children and has
 * a Selected flag that notifies bindings when set.
 */
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Revit.Classes;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Torvoza.Galtenix.View;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class FamilyCategoryViewModel : ViewModelBase, IHaveChildren
    {
        public FamilyCategoryViewModel(IEnumerable<FamilyCategoryViewModel> subCategories, bool isSelectable = true, bool isSelected = false) 
        {
            if (subCategories == null)
            {
                this.subCategories = new ObservableCollection<IHaveChildren>();
            }
            else
            {
                // Copies the given subcategories once, so later changes to that sequence do not
                // reach Children.
                this.subCategories = new ObservableCollection<IHaveChildren>(subCategories);
            }
            Selectable = isSelectable;
            Selected = isSelected;
        }

        public ObservableCollection<IHaveChildren> Children
        {
            get { return subCategories; }
        }

        private readonly ObservableCollection<IHaveChildren> subCategories;

        private bool selected;
        public bool Selected
        {
            get { return selected; }
            set 
            { 
                selected = value;
                // Raises the change notice on every assignment, even when the value does not
                // change.
                OnPropertyChanged("Selected");
            }
        }

        public bool Selectable { get; private set; }

        /// <summary>
        /// Reads Category.Name, so Category must be set before the label is bound or read.
        /// </summary>
        public string Label { get { return this.Category.Name; } }

        public CategoryRead Category { get; set; }
    }
}
