/*
 * Drives a dialog for choosing several entities. A SearchClassificationViewModel in
 * multi-selection mode feeds a SelectionViewModel, whose current contents become the result.
 * Selecting in the search pane replaces the selection list, while the pane's add-to-list event
 * appends to it. Every change to that list is stored in selectedEntities and raises a CanOk
 * notification. OK hands the stored list to the caller's callback and closes the view; Cancel only
 * closes it.
 */
using Desktop.Common.Classification.ViewModels;
using Desktop.Common.Dialogs.Search;
using Desktop.Common.Search;
using System.Collections.Generic;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Infrastructure.Preferences;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Classification.Search
{
    public class SearchClassificationMultipleDialogViewModel<TTree, TEntity> : ViewModelBase<SearchMultipleDialogView> where TTree : DbParametricItem, new() where TEntity : DbParametricItem, new()
    {
        #region members

        /// <summary>
        /// Holds the latest list reported by Selection; it starts empty, so CanOk is false until
        /// Selection reports a change.
        /// </summary>
        private IList<TEntity> selectedEntities = new List<TEntity>();

        #endregion

        public SearchClassificationMultipleDialogViewModel(SearchMultipleDialogView view,
           System.Action<IList<TEntity>> callback,
            TreeListSelectionDialogParameters<TTree, TEntity> options,
            IList<TEntity> defaultSelection, 
            System.Func<IEnumerable<ClassificationType>> classificationTypeSource,
            ISqlExecuter sqlExecuter,
            IClassificationTreeWidgetBoldManager boldManager,
            IItemCache itemCache,
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IUserPreferenceService preferenceService,
            IItemPropertyMapperFactory propertyMapperFactory,
            IInjectionFactory<IListExporter> listExporterFactory) : base(view)
        {
            this.callback = callback;

            View.OK += () =>
            {
                // The stored list reference from the last Selection change is passed as is.
                this.callback(selectedEntities);
                View.Close();
            };

            View.Cancel += () => View.Close();

            // The true argument puts the search pane into multi-selection mode.
            Multiple = new SearchClassificationViewModel<TTree, TEntity>(new SearchView(preferenceService), options, true, classificationTypeSource, sqlExecuter, boldManager, itemCache, columnBuilderFactory, propertyMapperFactory, listExporterFactory.Create());
            Multiple.SelectionChanged += OnSelectionChanged;
            Multiple.AddToList += OnAddToList;

            Selection = new SelectionViewModel<TEntity>(new SelectionView(), columnBuilderFactory, propertyMapperFactory, listExporterFactory);
            Selection.Load(options.Children, defaultSelection, true);
            // The handler is attached after Load, so any event Load raises for the default
            // selection is not seen here, and selectedEntities stays empty until the next change.
            Selection.SelectionChanged += OnItemsAddedRemoved;
        }

        public SearchClassificationViewModel<TTree, TEntity> Multiple { get; private set; }
        public SelectionViewModel<TEntity> Selection { get; private set; }
        /// <summary>
        /// True as soon as the selection holds at least one entity.
        /// </summary>
        public bool CanOk => selectedEntities.Any();

        private readonly System.Action<IList<TEntity>> callback;

        private void OnSelectionChanged(IList<TEntity> entities)
        {
            // A plain selection in the search pane replaces the whole selection list rather than
            // adding to it.
            Selection.SetSelection(entities);
        }

        private void OnAddToList(IList<TEntity> entities)
        {
            Selection.AddToSelection(entities);
        }

        private void OnItemsAddedRemoved(IList<TEntity> newSelection)
        {
            selectedEntities = newSelection;
            // Raises the CanOk notification so the OK button follows the new contents.
            Refresh();
        }

        private void Refresh()
        {
            Notify(() => CanOk);
        }
    }

}
