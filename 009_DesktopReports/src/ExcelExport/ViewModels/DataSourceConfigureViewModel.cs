/*
 * Holds the filter page (Where) and column page (Select) for the data source currently selected in
 * the mediator scope, and writes their results back onto a data source. Both pages are null until
 * Refresh creates them, so Refresh must run before the IsDirty setter, UpdateDataSource or
 * GetUpdatedDataSource are used. The target type is known only at runtime, so each page factory
 * reaches its generic overload through MethodCalls.CallGeneric, with a private placeholder type
 * that only names the generic method. Column changes on the current Select page are passed on
 * through ColumnsChanged.
 */
using System;
using System.Linq;
using Desktop.Common.Filter.ViewModels;
using Desktop.Common.ViewModels;
using Desktop.Reports.ExcelExport.Views;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Integration.Office.ExcelExport.ExcelColumns;
using ISaveable = Desktop.Common.ViewModels.ISaveable;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public class DataSourceConfigureViewModel : ViewModelBase, ISaveable
    {
        private readonly Mediator scope;
        private readonly ISerializedColumnsFactory serializedColumnsFactory;
        private readonly IDialogHelper dialogHelper;
        private readonly IItemPropertyMapperFactory mapperFactory;
        private readonly ValueSelectorFactory valueSelectorFactory;
        private IPageSelect select;
        /// <summary>
        /// Fired each time the current Select page fires its own ColumnsChanged.
        /// </summary>
        public WeakEvent ColumnsChanged { get; set; } = new WeakEvent();

        public DataSourceConfigureViewModel(Mediator scope, ISerializedColumnsFactory serializedColumnsFactory, IDialogHelper dialogHelper, 
                                            IItemPropertyMapperFactory mapperFactory, ValueSelectorFactory valueSelectorFactory)
        {
            this.scope = scope;
            this.serializedColumnsFactory = serializedColumnsFactory;
            this.dialogHelper = dialogHelper;
            this.mapperFactory = mapperFactory;
            this.valueSelectorFactory = valueSelectorFactory;
        }

        /// <summary>
        /// Read from the scope on each access, so it follows the current selection and is null when
        /// nothing is selected.
        /// </summary>
        public ExcelExportDataSource DataSource => scope.For<ExcelExportDataSource>().Selection.Get().FirstOrDefault();

        public bool IsDirty
        {
            // Missing pages count as clean, so the getter already works before Refresh.
            get => (Where?.IsDirty ?? false) || (Select?.IsDirty ?? false);
            set
            {
                // Unlike the getter, this dereferences both pages and needs Refresh to have run.
                Where.IsDirty = value;
                Select.IsDirty = value;
                Notify(() => IsDirty);
            }
        }

        public IPageWhere Where { get; private set; }

        public IPageSelect Select
        {
            get => select;
            private set
            {
                // Removes this view model's handler from the old page before replacing it, so a
                // discarded page stops forwarding column changes.
                select?.ColumnsChanged.RemoveHandlerFor(this);
                select = value;
                if (select != null)
                {
                    select.ColumnsChanged += () => { ColumnsChanged.Fire(); };
                }
            }
        }


        public ExcelExportDataSource GetUpdatedDataSource()
        {
            // Both reads go through the scope, so the instance updated and the one returned are
            // whichever data source is selected at each read.
            UpdateDataSource(DataSource);
            return DataSource;
        }

        public void UpdateDataSource(ExcelExportDataSource dataSource)
        {
            dataSource.Columns = Select.GetColumns();
            // The filter is stored in its string form.
            dataSource.Filter = Where.GetFilter().ToString();
        }

        public void Refresh()
        {
            Where = CreateDataSourceWhereViewModel();
            Select = CreateDataSourceSelectViewModel(new DataSourceSelectView());
            Notify(() => Where);
            Notify(() => Select);
        }

        private IPageWhere CreateDataSourceWhereViewModel()
        {
            // The lambda only names the generic overload; the data source's target type is passed
            // separately as the type to call it with.
            return MethodCalls.CallGeneric<DataSourceConfigureViewModel, IPageWhere>(this, DataSource.TargetType,
                x => x.CreateDataSourceWhereViewModel<DummyParametricItem>());
        }

        private IPageWhere CreateDataSourceWhereViewModel<TItem>() where TItem : DbParametricItem, new()
        {
            return new DataSourceWhereViewModel<TItem>(DataSource, mapperFactory, valueSelectorFactory);
        }

        private IPageSelect CreateDataSourceSelectViewModel(DataSourceSelectView view)
        {
            return MethodCalls.CallGeneric<DataSourceConfigureViewModel, IPageSelect>(this, DataSource.TargetType,
                x => x.CreateDataSourceSelectViewModel<DummyParametricItem>(view));
        }

        private IPageSelect CreateDataSourceSelectViewModel<TItem>(DataSourceSelectView view) where TItem : DbParametricItem, new()
        {
            // The cast needs the factory to return serialized columns for exactly the target type,
            // or it throws InvalidCastException.
            return new DataSourceSelectViewModel<TItem>(view, DataSource, dialogHelper, mapperFactory.Get<TItem>(), (SerializedColumns<TItem>)serializedColumnsFactory.Create(DataSource.TargetType));
        }

        /// <summary>
        /// Dummy Class needed for calling a generic method via reflection
        /// </summary>
        private sealed class DummyParametricItem : DbParametricItem
        {
            public DummyParametricItem()
            {
                throw new InvalidOperationException($"{nameof(DummyParametricItem)} is meant as placeholder object, never to be instantiated");
            }
        }
    }
}
