/*
 * Defines the equipment list view model's commands for editing, deleting, undeleting, adding,
 * opening an article and toggling sub-articles, plus change detection, saving and refreshing at a
 * chosen scope.
 */
using Domain;
using Desktop.Common.Panes;
using Desktop.Common.Toolbar.Controls;
using Frontend.Controls.WPF.GridListView;
using Infrastructure.ORM.Attribute;
using Frontend.Controls.WPF.Property;
using Desktop.Common;
using System.Windows.Input;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public interface IEquipmentListViewModel
    {
        ICommand EditOccurrenceCommand { get; }
        ICommand DeleteSelectedCommand { get; }
        ICommand DeleteAllCommand { get; }
        ICommand UndeleteSelectedCommand { get; }
        ICommand AddCommand { get; }
        ICommand OpenArticleCommand { get; }
        ICommand ToggleShowHideSubArticlesCommand { get; }
     
        bool HasChanges();
        void Save();
        void Refresh(RefreshOptions refreshOption);
    }

    /// <summary>
    /// Refresh scopes: only the selected rows, every row already in the list, or a fresh load from
    /// the database.
    /// </summary>
    public enum RefreshOptions
    {
        SelectedItemsInList,
        AllItemsInList,
        LoadFromDatabase
    }
}
