/*
 * Adapts a paged, searchable item list to the inner-selector contract used by the multi-selection
 * dialog. The list's selection and add requests are raised again as this model's SelectionChanged
 * and AddToList. Search text from the view has its wildcards rewritten before it reaches the list.
 * Changes on the right-hand selection move items into or out of the list, and the constructor
 * issues one empty search before the user types.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Desktop.Common.Dialogs.Search;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors
{
    public class InnerListViewModel<TEntity> : ViewModelBase<InnerListView>, IInnerSelectorViewModel<TEntity>
        where TEntity : DbParametricItem, new()
    {
        private string tabTitle;
        public InnerListViewModel(ItemListParameters<TEntity> configuration,
                                  IColumnBuilder<TEntity> columnBuilder,
                                  IDbItemBuilderFactory mapperBuilderFactory,
                                  IListExporter listExporter)
            : base(new InnerListView())
        {
            AddToList = new WeakEvent<IList<TEntity>>();
            SelectionChanged = new WeakEvent<IList<TEntity>>();
            List = new ItemListViewModel<TEntity>(
                        configuration,
                        true,
                        new Frontend.Controls.WPF.ParametricItemList.ParametricItemListConfiguration {DefaultPageSize = 100},
                        columnBuilder, listExporter, mapperBuilderFactory);

            View.SearchChanged += OnSearchChanged;

            List.SelectionChanged += OnSelectionChanged;
            List.AddToList += OnAddToList;
            List.KeyCommand += OnKeyCommand;

            // Runs an empty search once, after the view and list handlers are attached, so the
            // list starts unfiltered without user input.
            OnSearchChanged(string.Empty);
            tabTitle = Language.GetLang("LANG_CHOOSE");
        }

        public WeakEvent<IList<TEntity>> AddToList { get; set; }
        public WeakEvent<IList<TEntity>> SelectionChanged { get; set; }
        public string TabTitle
        {
            get => tabTitle;
            set
            {
                tabTitle = value;
                Notify(nameof(TabTitle));
            }
        }
        public ItemListViewModel<TEntity> List { get; }

        public void UpdateContextFilter(DbFilter newContextFilter)
        {
            List.UpdateContextFilter(newContextFilter);
        }

        /// <summary>
        /// Entities the user removed on the right come back into this list, and entities added on
        /// the right leave it, so an entity doesn't show on both sides.
        /// </summary>
        public void OnRightHandSideItemsAddedOrRemoved(IList<TEntity> itemsAddedOnRightSide, IList<TEntity> itemsRemovedFromRightSide)
        {
            List.AddItems(itemsRemovedFromRightSide);
            List.RemoveItems(itemsAddedOnRightSide);
        }

        private void OnKeyCommand(KeyCommand command)
        {
            // Find jumps to the search field only while a list row holds keyboard focus. Elsewhere
            // this handler ignores it.
            if (command == KeyCommand.Find && Keyboard.FocusedElement.GetType() == typeof(System.Windows.Controls.ListViewItem))
            {
                View.FocusSearchField();
            }
        }


        private void OnAddToList(IList<TEntity> entities)
        {
            AddToList.Fire(entities);
        }
        private void OnSelectionChanged(IList<TEntity> selection)
        {
            SelectionChanged.Fire(selection);
        }
        private void OnSearchChanged(string searchText)
        {
            // Rewrites user wildcards before searching: '*' becomes '%' and '?' becomes '_'. For
            // example, 'ab*c?' is passed on as 'ab%c_'.
            searchText = searchText.Replace('*', '%').Replace('?', '_');
            List.OnSearchChanged(searchText);
        }
    }
}
