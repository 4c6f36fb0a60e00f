using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Commands;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;

namespace Desktop.Common.Dialogs.EntitySelection.Single
{
    /// <summary>
    /// Picks one item from a searchable, paged list (the parameters' search filter, sort and
    /// default columns; the column layout is kept under the dialog's registry key unless the
    /// parameters name one). OK, a double-click or Enter on a row hands the chosen item to the
    /// callback and closes the dialog; Cancel closes it without a call.
    /// </summary>
    public class SingleSuggestionDialogViewModel<TEntity> : ViewModelBase<SingleSuggestionDialogView>
        where TEntity : DbParametricItem, new()
    {
        private readonly Action<TEntity> onOk;
        private IList<TEntity> selection = new List<TEntity>();

        public SingleSuggestionDialogViewModel(Window owner, ItemListParameters<TEntity> parameters, Action<TEntity> onOk,
            IColumnBuilder<TEntity> columnBuilder, IDbItemMapperBuilderFactory mapperBuilderFactory, string registryKey, string title)
            : this(owner, parameters, onOk, columnBuilder, new BuilderFactory(mapperBuilderFactory), null, registryKey, title)
        {
        }

        public SingleSuggestionDialogViewModel(Window owner, ItemListParameters<TEntity> parameters, Action<TEntity> onOk,
            IColumnBuilder<TEntity> columnBuilder, IDbItemBuilderFactory builderFactory, IListExporter listExporter, string registryKey, string title)
            : base(new SingleSuggestionDialogView(owner))
        {
            this.onOk = onOk;
            Title = title;
            if (parameters.ColumnSaverKey == null)
            {
                parameters.DefineColumnSaverKey(registryKey);
            }

            Selector = new InnerListViewModel<TEntity>(parameters, columnBuilder, builderFactory, listExporter);
            OkCommand = new DelegateCommand(o => Choose(selection), o => selection.Any());
            Selector.SelectionChanged += OnSelectionChanged;
            Selector.AddToList += Choose;
        }

        public string Title { get; }

        public InnerListViewModel<TEntity> Selector { get; }

        public DelegateCommand OkCommand { get; }

        private void OnSelectionChanged(IList<TEntity> items)
        {
            selection = items ?? new List<TEntity>();
            OkCommand.RaiseCanExecuteChanged();
        }

        private void Choose(IList<TEntity> items)
        {
            var chosen = items?.FirstOrDefault();
            if (chosen == null)
            {
                return;
            }

            onOk(chosen);
            DialogResult = true;
            View.Close();
        }

        /// <summary>
        /// The item builders of a mapper builder factory (the same Get&lt;T&gt;) for the list.
        /// </summary>
        private sealed class BuilderFactory : IDbItemBuilderFactory
        {
            private readonly IDbItemMapperBuilderFactory factory;

            public BuilderFactory(IDbItemMapperBuilderFactory factory)
            {
                this.factory = factory;
            }

            public DbItemBuilder<TDbItem> Get<TDbItem>() where TDbItem : DbParametricItem, new() => factory.Get<TDbItem>();
        }
    }
}
