using System;
using System.Collections.Generic;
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
    /// Dialog for choosing one entity from a tree of TTree and a search list: a selection enables
    /// OK, and a double click (or Enter in the tree) confirms it at once.
    /// </summary>
    public class SearchSingleDialogViewModel<TTree, TEntity> : ViewModelBase<SearchSingleDialogView>
        where TTree : DbParametricItem, new()
        where TEntity : DbParametricItem, new()
    {
        private readonly Action<TEntity> callback;
        private TEntity selectedEntity;

        public SearchSingleDialogViewModel(SearchSingleDialogView view,
            Action<TEntity> callback,
            TreeListSelectionDialogParameters<TTree, TEntity> options,
            IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
            IItemPropertyMapperFactory propertyMapperFactory,
            IUserPreferenceService preferenceService,
            IListExporter listExporter)
            : base(view)
        {
            this.callback = callback;
            DialogTitle = options.DialogTitle;

            View.OK += () => Confirm();
            View.Cancel += () => View.Close();

            Single = new SingleSearchViewModel<TTree, TEntity>(new SingleSearchView(), options, columnBuilderFactory, propertyMapperFactory, preferenceService, listExporter);
            Single.TEntitySelectionChanged += OnSelectionChanged;
            Single.TEntitySelectionConfirmed += entity =>
            {
                OnSelectionChanged(entity);
                Confirm();
            };
        }

        public string DialogTitle { get; }

        public SingleSearchViewModel<TTree, TEntity> Single { get; }

        public TEntity SelectedEntity => selectedEntity;

        public bool CanOk => selectedEntity != null;

        /// <summary>
        /// Hands the selected entity to the callback and closes; does nothing while none is selected.
        /// </summary>
        private void Confirm()
        {
            if (!CanOk)
                return;

            callback(selectedEntity);
            View.Close();
        }

        private void OnSelectionChanged(TEntity entity)
        {
            selectedEntity = entity;
            Notify(() => CanOk);
        }
    }
}
