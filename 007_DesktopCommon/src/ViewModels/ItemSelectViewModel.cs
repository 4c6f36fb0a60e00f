/*
 * Base for a dialog that lets the user pick one item from a list. The constructor wires the view's
 * select, cancel and close events to this model. Items are loaded lazily through RefreshList and
 * cached until Refresh runs. A changed search value calls OnSearchValueChanged and then raises
 * change notifications for Items and SelectedItem. Picking an item sets DialogResult to true and
 * closes the dialog.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Desktop.Common.Views;
using Frontend.Controls.WPF.GridListView;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;

namespace Desktop.Common.ViewModels
{
    public abstract class ItemSelectViewModel<TItem> : ViewModelBase<ItemSelectView> where TItem : DbParametricItem
    {
        private string searchValue = string.Empty;
        private TItem selectedItem;
        private IList<TItem> items;
        protected abstract void OnSearchValueChanged();
        protected abstract IList<TItem> RefreshList();

        protected ItemSelectViewModel(ItemSelectView view) : base(view)
        {
            View.ItemSelected += SelectItem;
            View.Cancel += View.Close;
            RequestCloseAction += View.Close;
            // When the view model initializes, it pushes the current selection to the view, so a
            // preselected item shows as selected.
            OnInit += () => View.SelectionChanged(SelectedItem);

            // The command reloads the list and notifies Items; its parameter is ignored.
            RebuildItems = new DelegateCommand(o => Refresh());
        }

        protected void Refresh()
        {
            items = RefreshList();
            Notify(() => Items);
        }

        public string SearchValue
        {
            get
            {
                return searchValue;
            }
            set
            {
                // An unchanged value returns early, so the subclass hook and the notifications do
                // not run twice.
                if (searchValue == value)
                {
                    return;
                }

                searchValue = value;
                Notify(() => searchValue);

                // Items returns the cached list, so it shows new results only if this hook
                // refreshes or replaces that list, for example by calling Refresh.
                OnSearchValueChanged();
                Notify(() => Items);
                Notify(() => SelectedItem);
            }
        }

        public GridListViewColumnDefinitionsManager ColumnDefinitions { get; protected set; }

        protected SortDescriptionCollection SortDescription
        {
            get; set;
        }

        public IList<TItem> Items
        {
            get
            {
                // Loads the list on the first read; later reads reuse it until Refresh runs.
                return items ?? (items = RefreshList());
            }
        }

        public TItem SelectedItem
        {
            get
            {
                return selectedItem;
            }
            set
            {
                // There is no equality check, so every assignment is forwarded to the view, even
                // when the item is the same.
                selectedItem = value;
                View.SelectionChanged(value);
            }
        }

        public DelegateCommand RebuildItems { get; set; }

        private void SelectItem()
        {
            DialogResult = true;
            Close();
        }
    }
}
