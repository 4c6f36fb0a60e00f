/*
 * Backs a window where the user chooses which Revit family categories are used as article
 * categories. The constructor sets up the commands and then calls Load. Load rebuilds Items from
 * every category the manager returns and checks those that also appear in either the stored
 * defaults or the system defaults. Closing writes the checked categories as the current ones, and
 * cancelling discards the edits. Saving as default passes true to the same setter and is enabled
 * only for addon admins.
 */
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing.Article;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Registry = Desktop.Common.Registry.Registry;

namespace Torvoza.Galtenix.Revit.ViewModel
{
  public class FamilyCategorySelectorViewModel : ViewModelBase
  {
    private readonly IRevitCommandData data;

    public FamilyCategorySelectorViewModel(IRevitCommandData data)
    {
      this.data = data;

      Items = new ObservableCollection<FamilyCategoryViewModel>();
      // Sorting the default view by Label shows the list alphabetically, whatever order Load adds
      // the items in.
      ICollectionView collectionViewPersons = CollectionViewSource.GetDefaultView(Items);
      collectionViewPersons.SortDescriptions.Add(new SortDescription("Label", ListSortDirection.Ascending));

      // Clears the registry value and resets the current family symbol categories before
      // reloading, so the reload runs after both resets.
      RestoreDefaultsCommand = new DelegateCommand(o =>
      {        
        Registry.WriteString(Registry.Key.ArticleCategories, string.Empty);
        RevitExternalArticleAttributeManager.ResetCurrentFamilySymbolCategories();
        Load(false);
      });

      // Only rebuilds the list; nothing is stored until Close or Save as default runs.
      RestoreSystemDefaultsCommand = new DelegateCommand(o =>
      {
        Load(true);
      });

      SelectAllCommand = new DelegateCommand(o =>
      {
        Items.ForEach(c => c.Selected = true);
      });

      DeSelectAllCommand = new DelegateCommand(o =>
      {
        Items.ForEach(c => c.Selected = false);
      });

      CancelCommand = new DelegateCommand(o =>
      {
        Close();
      });

      // Saves before closing, unlike Cancel, which leaves the current categories unchanged.
      CloseCommand = new DelegateCommand(o =>
      {
        Save();
        Close();
      });

      SaveAsDefaultCommand = new DelegateCommand(o =>
      {
        SaveToDb();
      },
      p => ProjectBase.CurrentInstance.CurrentUser.IsAddonAdmin);

      Load(false);
    }

    public ObservableCollection<FamilyCategoryViewModel> Items { get; set; }

    public ICommand RestoreDefaultsCommand { get; private set; }
    
    public ICommand RestoreSystemDefaultsCommand { get; private set; }
    
    public ICommand CloseCommand { get; private set; }
    
    public ICommand SelectAllCommand { get; private set; }

    public ICommand DeSelectAllCommand { get; private set; }

    public ICommand CancelCommand { get; private set; }

    public ICommand SaveAsDefaultCommand { get; private set; }

    public string WindowTitle {
      get { return Languages.Language.GetLang("LANG_FAMILY_CATEGORIES"); }
    }

    private void Load(bool loadSystemDefault)
    {
      // Clearing first keeps a reload from duplicating entries.
      Items.Clear();

      var defa = loadSystemDefault ? RevitExternalArticleAttributeManager.GetSystemDefaultCategories(data.Document) : RevitExternalArticleAttributeManager.GetDefaultCategories(data.Document);

      foreach (var cat in RevitExternalArticleAttributeManager.GetAllCategories(data))
      {
        // An item is checked when its Id matches a default's Id; for example, a category with Id 5
        // starts checked if the defaults contain Id 5. The CategoryRead built here carries only
        // the name.
        Items.Add(new FamilyCategoryViewModel(null, true, false)
        {
          Selected = defa.Any(c => c.Id == cat.Id),
          Category = new CategoryRead()
          {
            Name = cat.Name
          }
        });
      }

      OnPropertyChanged("Items");
    }

    private void Save()
    {
      // Only checked items are passed; the false flag is the one difference from SaveToDb.
      RevitExternalArticleAttributeManager.SetCurrentCategories(Items.Where(vm => vm.Selected).Select(vm => vm.Category), false);
    }

    private void SaveToDb()
    {
      RevitExternalArticleAttributeManager.SetCurrentCategories(Items.Where(vm => vm.Selected).Select(vm => vm.Category), true);
    }

  }  
}
