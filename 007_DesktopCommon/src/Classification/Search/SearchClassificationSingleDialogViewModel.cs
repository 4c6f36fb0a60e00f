/*
 * Drives a dialog for choosing one entity through a SearchClassificationViewModel in
 * single-selection mode. Selection changes keep the first reported entity and refresh CanOk. OK
 * calls the callback with that entity and closes the view, but only when an entity is held. An
 * add-to-list event from the search pane, such as a double-click on an entity, acts as an
 * immediate OK: it takes the first entity and, if there is one, calls back and closes.
 */
using Desktop.Common.Classification.ViewModels;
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
    public class SearchClassificationSingleDialogViewModel<TTree, TEntity> : ViewModelBase<SearchSingleDialogView> where TTree : DbParametricItem, new() where TEntity : DbParametricItem, new()
    {
        #region members

        private TEntity selectedEntity;

        #endregion

        public SearchClassificationSingleDialogViewModel(SearchSingleDialogView view, 
            System.Action<TEntity> callback, 
            TreeListSelectionDialogParameters<TTree, TEntity> options,
            System.Func<IEnumerable<ClassificationType>> classificationTypeSource,
            ISqlExecuter sqlExecuter,
            IItemCache itemCache,
            IClassificationTreeWidgetBoldManager boldManager,
            IUserPreferenceService preferenceService,
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IListExporter listExporter,
            DbFilter entryRestrictionFilter = null) : base(view)
        {
            this.callback = callback;

            View.OK += () =>
            {
                // Without this check the callback could receive null when nothing is selected.
                if (!CanOk)
                {
                    return;
                }

                this.callback(selectedEntity);
                View.Close();
            };

            View.Cancel += () => View.Close();

            // The false argument gives single selection; entryRestrictionFilter is forwarded to
            // the classification tree inside the search pane.
            Single = new SearchClassificationViewModel<TTree, TEntity>(new SearchView(preferenceService), options, false, classificationTypeSource, sqlExecuter, boldManager, itemCache, columnBuilderFactory, propertyMapperFactory, listExporter, entryRestrictionFilter);
            Single.SelectionChanged += OnSelectionChanged;
            Single.AddToList += OnAddToList;
            DialogTitle = options.DialogTitle;
        }

        public string DialogTitle { get; }

        public SearchClassificationViewModel<TTree, TEntity> Single { get; private set; }
        public bool CanOk => selectedEntity != null;

        private readonly System.Action<TEntity> callback;

        private void OnSelectionChanged(IList<TEntity> entities)
        {
            // Only the first reported entity counts; an empty list sets the selection to null and
            // disables OK.
            selectedEntity = entities.FirstOrDefault();
            Refresh();
        }

        private void OnAddToList(IList<TEntity> entities)
        {
            // With an empty list the selection becomes null and the dialog stays open.
            selectedEntity = entities.FirstOrDefault();
            if (CanOk)
            {
                callback(selectedEntity);
                View.Close();
            }
        }

        private void Refresh()
        {
            Notify(() => CanOk);
        }
    }
}
