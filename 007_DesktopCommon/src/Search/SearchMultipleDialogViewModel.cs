/*
 * Runs a modal search for several entities. MultipleSearchViewModel performs the search and raises
 * EntitiesSelected, and each event replaces this dialog's copy of the selection and re-evaluates
 * CanOk. OK checks CanOk again before it calls the callback and closes, while Cancel closes
 * without calling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Preferences;

namespace Desktop.Common.Search
{
    /// <summary>
    /// Dialog for choosing several entities: a tree-and-list search feeds a selection list, which
    /// starts with the default selection; OK hands that list to the callback when canOk allows it
    /// (without canOk: when it holds at least one entity).
    /// </summary>
    public class SearchMultipleDialogViewModel<TTree, TEntity> : ViewModelBase<SearchMultipleDialogView>
        where TTree : DbParametricItem, new()
        where TEntity : DbParametricItem, new()
    {
        /// <summary>
        /// Called only from OK, and only when CanOk holds.
        /// </summary>
        private readonly Action<IList<TEntity>> callback;
        /// <summary>
        /// Decides whether OK is allowed for the current selection.
        /// </summary>
        private readonly Func<IList<TEntity>, bool> canOkCallback;
        /// <summary>
        /// Replaced as a whole on each selection event and never changed in place.
        /// </summary>
        private IList<TEntity> selectedEntities;

        public SearchMultipleDialogViewModel(SearchMultipleDialogView view,
            Action<IList<TEntity>> callback,
            TreeListSelectionDialogParameters<TTree, TEntity> options,
            IList<TEntity> defaultSelection,
            IUserPreferenceService preferenceService,
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IInjectionFactory<IListExporter> listExporterFactory,
            TreeLoadingStrategy treeLoadingStrategy = TreeLoadingStrategy.Lazy)
            : this(view, callback, null, options, defaultSelection, preferenceService, columnBuilderFactory, propertyMapperFactory, listExporterFactory, treeLoadingStrategy)
        {
        }

        public SearchMultipleDialogViewModel(SearchMultipleDialogView view,
            Action<IList<TEntity>> callback,
            Func<IList<TEntity>, bool> canOkCallback,
            TreeListSelectionDialogParameters<TTree, TEntity> options,
            IList<TEntity> defaultSelection,
            IUserPreferenceService preferenceService,
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IInjectionFactory<IListExporter> listExporterFactory,
            TreeLoadingStrategy treeLoadingStrategy = TreeLoadingStrategy.Lazy)
            : base(view)
        {
            this.callback = callback;
            // Without a rule, OK needs at least one selected entity.
            this.canOkCallback = canOkCallback ?? (entities => entities.Any());
            DialogTitle = options.DialogTitle;

            View.OK += () =>
            {
                // The rule is checked again on OK itself, so the callback never receives a
                // selection that it disallows.
                if (!CanOk)
                    return;

                // Hands over the list held at that moment, then closes the dialog.
                this.callback(selectedEntities);
                View.Close();
            };
            View.Cancel += () => View.Close();

            // A null default selection becomes an empty list.
            Multiple = new MultipleSearchViewModel<TTree, TEntity>(new MultipleSearchView(), options, defaultSelection ?? new List<TEntity>(), preferenceService, columnBuilderFactory, propertyMapperFactory, listExporterFactory, treeLoadingStrategy);
            // Copies the starting selection, so CanOk is correct before any event arrives.
            selectedEntities = Multiple.Selection.AllSelectedEntities.ToList();
            Multiple.EntitiesSelected += OnEntitiesSelected;
        }

        public string DialogTitle { get; }

        public MultipleSearchViewModel<TTree, TEntity> Multiple { get; }

        public IList<TEntity> SelectedEntities => selectedEntities;

        /// <summary>
        /// Evaluated on every read against the current list.
        /// </summary>
        public bool CanOk => canOkCallback(selectedEntities);

        private void OnEntitiesSelected(IList<TEntity> entities)
        {
            // Copying the list keeps the dialog's selection apart from later changes to the list
            // that the event passed.
            selectedEntities = entities.ToList();
            // Tells the view to re-read CanOk, for example to enable the OK button.
            Notify(() => CanOk);
        }
    }
}
