/*
 * Drives a dialog in which the user picks several entities: inner selectors on one side feed a
 * SelectionViewModel holding the chosen entities, and OK hands them to a callback supplied by the
 * caller. Configure must run after construction and before the dialog is used, because it creates
 * Selectors and wires all events. Selector events come in through OnSelectionChanged and
 * OnAddToSelection. Changes in Selection go back out through OnFinalSelectionChanged to every
 * inner selector. Refresh re-evaluates OK when Selection reports a change or when a selector
 * replaces the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.Dialogs.Search;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple
{
    public class MultiSelectionViewModel<TEntity> : ViewModelBase<MultiSelectionView>
        where TEntity : DbParametricItem, new()
    {
        /// <summary>
        /// Configure replaces this predicate. If the new value is null, CanOk falls back to true,
        /// so OK stays enabled.
        /// </summary>
        private Func<IEnumerable<TEntity>, bool> canOkCallback = entities => true;
        private Action<IEnumerable<TEntity>> okCallback;
        private string title;
        private SelectorsViewModel<TEntity> selectors;

        public MultiSelectionViewModel(IInjectionFactory<IColumnBuilder<TEntity>> columnBuilderFactory,
                                       IItemPropertyMapperFactory propertyMapperFactory,
                                       IInjectionFactory<Frontend.Controls.WPF.Lists.IListExporter> listExporterFactory)
            : base(new MultiSelectionView())
        {
            ColumnBuilderFactory = columnBuilderFactory;

            Selection = new SelectionViewModel<TEntity>(new SelectionView(), ColumnBuilderFactory, propertyMapperFactory, listExporterFactory);

            // OK runs the callback and closes the view. Whether OK is enabled comes from CanOk and
            // is re-checked through Refresh.
            OkCommand = new DelegateCommand(o => OnOk(), CanOk);
            CloseCommand = new DelegateCommand(o => OnCancel());
        }

        public IInjectionFactory<IColumnBuilder<TEntity>> ColumnBuilderFactory { get; }

        public string Title
        {
            get => title;
            private set
            {
                title = value;
                Notify(nameof(Title));
            }
        }

        public SelectorsViewModel<TEntity> Selectors
        {
            get => selectors;
            private set
            {
                selectors = value;
                Notify(nameof(Selectors));
            }
        }

        public SelectionViewModel<TEntity> Selection { get; }

        public DelegateCommand OkCommand { get; }

        public System.Windows.Input.ICommand CloseCommand { get; }

        /// <summary>
        /// The callbacks are stored, Selectors is built from the configured inner selectors, and
        /// Selection is loaded with the list parameters and default selection. All of this happens
        /// before any handler below is attached, so events raised while loading don't reach these
        /// handlers.
        /// </summary>
        public void Configure(Setup.WithoutDropdown.DialogConfiguration<TEntity> configuration, Action<IEnumerable<TEntity>> callbackOnOk, Func<IEnumerable<TEntity>, bool> canCallbackOnOk = null)
        {
            okCallback = callbackOnOk;
            canOkCallback = canCallbackOnOk;

            Title = configuration.Title;

            Selectors = new SelectorsViewModel<TEntity>(configuration.Selectors);
            Selection.Load(configuration.ListParameters, configuration.DefaultSelection, configuration.MultiSelectionInSelectionView);
            
            this.Selectors.AddToList += OnAddToSelection;
            this.Selectors.SelectionChanged += OnSelectionChanged;

            Selection.SelectionChangedDetailed += OnFinalSelectionChanged;
            Selection.SelectionChanged += TheUserActuallyChangedSelectedItems;
            // The default entities are pushed to the selectors as if just added, with nothing
            // removed, so they leave the selector lists from the start. For example, defaults {A,
            // B} call each selector with added {A, B} and removed {}.
            if (configuration.DefaultSelection.Any())
            {
                OnFinalSelectionChanged(configuration.DefaultSelection, new List<TEntity>());
            }
        }

        /// <summary>
        /// A selector's own selection replaces the right-hand selection, then OK is re-evaluated.
        /// </summary>
        private void OnSelectionChanged(IList<TEntity> entities)
        {
            Selection.SetSelection(entities);
            Refresh();
        }
        private void OnAddToSelection(IList<TEntity> entities)
        {
            Selection.AddToSelection(entities);
        }

        private void OnCancel()
        {
            View.Close();
        }
        /// <summary>
        /// The callback receives CopyList of all selected entities. With a null callback the dialog
        /// just closes.
        /// </summary>
        private void OnOk()
        {
            okCallback?.Invoke(Selection.AllSelectedEntities.CopyList());
            View.Close();
        }
        private bool CanOk(object o)
        {
            // With no predicate configured, OK is enabled.
            return canOkCallback?.Invoke(Selection.AllSelectedEntities.CopyList()) ?? true;
        }

        private void Refresh()
        {
            OkCommand.RaiseCanExecuteChanged();
        }
        private void TheUserActuallyChangedSelectedItems(IList<TEntity> obj)
        {
            Refresh();
        }


        /// <summary>
        /// Mirrors a right-hand change in every inner selector: added entities leave the selector
        /// lists and removed ones come back. For example, adding A on the right asks each selector
        /// to drop A.
        /// </summary>
        private void OnFinalSelectionChanged(IList<TEntity> entitiesAdded, IList<TEntity> entitiesRemoved)
        {
            // Filter user interface:
            Selectors.Selectors.ForEach(s => s.OnRightHandSideItemsAddedOrRemoved(entitiesAdded, entitiesRemoved));
        }
    }
}
