/*
 * View model for a plain list of entities. SetupColumns lets a caller configure the column builder
 * and produces the column manager. ChangeList replaces the displayed values and raises a
 * notification so the view refreshes. When the RebuildItems command runs, the current values are
 * reloaded through the item builder for T. Only the attributes behind the configured columns are
 * requested. SetupColumns must run before RebuildItems, because reloading reads ColumnDefinitions,
 * which stays null until then.
 */
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Desktop.Common.MainViews;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.View;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using System.Collections.ObjectModel;
using Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Extensions;
using IAttributeDefinition = Infrastructure.ORM.IAttributeDefinition;

namespace Desktop.Common.Lists
{
    public sealed class EntitiesListViewModel<T> : ViewModelBase<EntitiesListView>, IEntitiesListViewModel<T>
        where T : DbParametricItem, new()
    {
        private readonly IDbItemBuilderFactory builderFactory;
        private readonly IItemPropertyMapper<T> itemPropertyMapper;
        public WeakEvent<T> SelectionChanged { get; set; } = new WeakEvent<T>();
        private readonly IColumnBuilder<T> columnBuilder;
        private IEnumerable<T> values;
        private T selectedValue;
        private IColumnManager columnDefinitions;

        public EntitiesListViewModel(EntitiesListView view,
            IDbItemBuilderFactory builderFactory,
            IItemPropertyMapper<T> itemPropertyMapper,
            IColumnBuilder<T> columnBuilder)
            : base(view)
        {
            this.builderFactory = builderFactory;
            this.itemPropertyMapper = itemPropertyMapper;
            this.columnBuilder = columnBuilder;

            // Rebuilding reloads the existing values in place; it does not replace the list.
            RebuildItems = new DelegateCommand(o => { ReloadAll(); });
        }

        public IColumnManager ColumnDefinitions
        {
            get { return columnDefinitions; }
            private set
            {
                columnDefinitions = value;
                Notify(nameof(ColumnDefinitions));
            }
        }

        public DelegateCommand RebuildItems { get; set; }
        public bool HasChanged { get; private set; }

        public IEnumerable<T> Values
        {
            get { return values; }
        }

        public T SelectedValue
        {
            get { return selectedValue; }
            set
            {
                selectedValue = value;
                // Every assignment fires SelectionChanged, even when the new value equals the old
                // one or is null.
                SelectionChanged.Fire(selectedValue);
            }
        }

        public void SetupColumns(Action<IColumnBuilder<T>> configureColumnsCallback)
        {
            configureColumnsCallback.Invoke(columnBuilder);
            // The manager name includes the full type name, e.g. T = Shop.Order gives
            // "EntitiesListViewModel<Shop.Order>", so each entity type gets its own column
            // settings.
            ColumnDefinitions = columnBuilder.CreateColumnManager(string.Format("EntitiesListViewModel<{0}>", typeof(T)));
        }

        /// <summary>
        /// HasChanged stays false on the first call, because values is still null. It becomes true
        /// on any later call unless reset is passed, which clears it again.
        /// </summary>
        public void ChangeList(IEnumerable<T> newValues, bool reset = false)
        {
            if (values != null)
                HasChanged = true;
            if (reset)
                HasChanged = false;
            // A null argument is treated as an empty list, so Values is never null after the first
            // call.
            values = (newValues ?? Enumerable.Empty<T>()).CopyList();
            Notify(() => Values);
        }

        private void ReloadAll()
        {
            // Builds the item builder for T and reloads every current value, limited to the
            // attributes of the columns in ColumnCollection.
            builderFactory.Get<T>().Reload(Values.AsList(), GetAttributeDefinitionsForVisibleColumns(ColumnDefinitions.ColumnCollection));
        }

        private IReadOnlyCollection<IAttributeDefinition> GetAttributeDefinitionsForVisibleColumns(IEnumerable<IGridListViewColumnDefinition> columnDefinitions)
        {
            // Maps each column's StringId to a property through the mapper. Cast throws
            // InvalidCastException if a mapped property is not an IAttributeDefinition.
            return new ReadOnlyCollection<IAttributeDefinition>(columnDefinitions
                .Select(col => col.StringId)
                .Select(id => itemPropertyMapper.GetPropertyRecursiveById(id))
                .Cast<IAttributeDefinition>().AsList());
        }
    }
}
