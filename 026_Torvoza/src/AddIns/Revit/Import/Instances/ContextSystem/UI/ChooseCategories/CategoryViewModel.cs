/*
 * Wraps a category as a tree node for the category chooser. Label reads the category's name,
 * Selected raises a change notification for bound views, and Children starts empty.
 */
using System.Collections.ObjectModel;
using Frontend.WPF.ViewModel;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.View;

namespace AddIns.Revit.Import.Instances.ContextSystem.UI.ChooseCategories {
  public class CategoryViewModel : ViewModelBase, IHaveChildren {
    private bool selected;

    public CategoryViewModel() {
      Children = new ObservableCollection<IHaveChildren>();
    }
    
    /// <summary>
    /// Category is null after construction, so it must be set before Label is read.
    /// </summary>
    public string Label { get { return Category.Name; } }

    public bool Selected {
      get { return selected; }
      set { selected = value; Notify("Selected"); }
    }

    public bool Selectable { get; set; }
    public ObservableCollection<IHaveChildren> Children { get; set; }
    public CategoryRead Category { get; set; }
  }
}
