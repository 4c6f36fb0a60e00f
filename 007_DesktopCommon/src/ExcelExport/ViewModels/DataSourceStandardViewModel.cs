/*
 * Hosts the editor for one Excel export data source and combines three pages: Edit for name and
 * data source choice, Where for the filter and Select for the columns. Where and Select are built
 * for the data source's TargetType through generic factory methods and rebuilt whenever Edit
 * switches to another data source. Save gathers the filter and columns into Edit's data source,
 * persists it and clears the dirty flags on success. Messenger subscriptions for item and filter
 * changes keep the Save command's enabled state current and are dropped on window close or
 * Dispose.
 */
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using static Frontend.Infrastructure.Notification.Messenger;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Integration.Office.ExcelExport.ExcelColumns;
using Desktop.Common.ExcelExport.Views;
using Desktop.Common.ViewModels;
using ISaveable = Desktop.Common.ViewModels.ISaveable;
using System;
using System.Windows.Input;
using Domain;
using Domain.Services.Filter;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using System.Linq;
using Infrastructure.ORM.Property;
using Languages;
using Desktop.Common.Filter;
using Desktop.Common.Filter.ViewModels;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;

namespace Desktop.Common.ExcelExport.ViewModels
{
    public class DataSourceStandardViewModel : ViewModelBase<DataSourceStandardView>, IExcelDetail, ISaveable, IDisposable
    {
        private readonly IUser user;
        private readonly IDbItemPersister<ExcelExportDataSource> persister;

        private ExcelExportDataSource dataSource;

        /// <summary>
        /// Edit is wired before Refresh so a data source switch is caught. Refresh must build Where
        /// and Select before the Save command exists, because CanSave reads them.
        /// </summary>
        public DataSourceStandardViewModel(
            DataSourceStandardView view,
            ExcelExportDataSource dataSource,
            IUser user,
            IDbItemPersister<ExcelExportDataSource> persister)
            : base(view)
        {
            this.dataSource = dataSource;
            this.user = user;
            this.persister = persister;

            this.Edit = new DataSourceEditViewModel(this.dataSource, this.user);
            this.Edit.PageChanged += this.OnPageChanged;
            this.Edit.DataSourceChanging += this.OnDataSourceChanging;
            this.Refresh();

            this.SaveCommand = new DelegateCommand(o => this.Save(), p => this.CanSave);
            this.OnSubscribeToEvents();
        }

        /// <summary>
        /// Raised after every save attempt, whether the persister succeeded or not.
        /// </summary>
        public event Action Reload;

        public bool IsEditable
        {
            get
            {
                return this.dataSource.IsEditable;
            }
        }
        public ICommand SaveCommand { get; private set; }

        public IPageWhere Where { get; private set; }

        public IPageSelect Select { get; private set; }

        public DataSourceEditViewModel Edit { get; private set; }

        public bool CanSave
        {
            get
            {
                // Save needs built filter and column pages, unsaved changes and a non-empty name.
                return this.Where != null && this.Select != null
                    && this.IsDirty && !string.IsNullOrEmpty(this.Edit.Name);
            }
        }

        /// <summary>
        /// Null checks let this be read before Refresh has built the pages, or after Refresh
        /// stopped early on a missing TargetType.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return (this.Select != null && this.Select.IsDirty)
                    || (this.Where != null && this.Where.IsDirty)
                    || (this.Edit != null && this.Edit.IsDirty);
            }

            // Pushes the flag to all three pages and then updates CanSave and the Save command,
            // since changing it can change whether saving is allowed.
            set
            {
                this.Select.IsDirty = value;
                this.Where.IsDirty = value;
                this.Edit.IsDirty = value;

                this.Notify(() => this.IsDirty);
                this.Notify(() => this.CanSave);
                ((DelegateCommand)this.SaveCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Copies the current filter, as its string form, and the column definitions onto Edit's
        /// data source object, which is returned. Columns becomes null when the list is empty.
        /// </summary>
        public ExcelExportDataSource GetDataSource()
        {
            var dataSource = this.Edit.DataSource;
            dataSource.Filter = this.Where.GetFilter().ToString();
            dataSource.Columns = this.Select.GetColumns();

            return dataSource;
        }

        /// <summary>
        /// If TargetType is missing it shows a message and returns, leaving any earlier Where and
        /// Select pages in place. Otherwise it builds both pages anew for that type.
        /// </summary>
        public void Refresh()
        {
            if (dataSource.TargetType == null)
            {
                DialogServiceBase.CommonDialogService.ShowMessageBox(this, "Invalid datatype for source", "ERROR", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                return;
            }

            // The property mapper factory comes from the global DI container.
            var itemPropertyMapperFactory = Frontend.Infrastructure.DI.Container.Instance.Get<IItemPropertyMapperFactory>();
            this.Where = CreateDataSourceWhereViewModel(this.dataSource.TargetType, this.dataSource, itemPropertyMapperFactory);
            this.Select = CreateDataSourceSelectViewModel(this.dataSource.TargetType, new DataSourceSelectView(), dataSource);

            this.Notify(() => this.Edit);
            this.Notify(() => this.Where);
            this.Notify(() => this.Select);
        }

        protected override void HandleWindowClosing()
        {
            base.HandleWindowClosing();
            this.OnUnsubscribeFromEvents();
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.SubscribeTo<ItemChangedEvent>(this.DataSourceChanged);
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.SubscribeTo<FilterChangedEvent>(this.FilterChanged);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.UnsubscribeFrom<ItemChangedEvent>(this);
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.UnsubscribeFrom<FilterChangedEvent>(this);
        }

        /// <summary>
        /// Calls the generic overload for targetType. DummyParametricItem in the lambda only names
        /// which generic method is meant, and targetType is passed to MethodCalls.CallGeneric
        /// alongside it.
        /// </summary>
        private IPageWhere CreateDataSourceWhereViewModel(Type targetType, ExcelExportDataSource page, IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            return MethodCalls.CallGeneric(
                this,
                targetType,
                x => x.CreateDataSourceWhereViewModel<DummyParametricItem>(page, itemPropertyMapperFactory));
        }

        private IPageWhere CreateDataSourceWhereViewModel<TItem>(
            ExcelExportDataSource page,
            IItemPropertyMapperFactory itemPropertyMapperFactory)
            where TItem : DbParametricItem, new()
        {
            return new DataSourceWhereViewModel<TItem>(page, itemPropertyMapperFactory);
        }

        private IPageSelect CreateDataSourceSelectViewModel(Type targetType, DataSourceSelectView view, ExcelExportDataSource dataSource)
        {
            return MethodCalls.CallGeneric(
                this,
                targetType,
                x => x.CreateDataSourceSelectViewModel<DummyParametricItem>(view, dataSource));
        }

        private IPageSelect CreateDataSourceSelectViewModel<TItem>(DataSourceSelectView view, ExcelExportDataSource dataSource)
            where TItem : DbParametricItem, new()
        {
            return new DataSourceSelectViewModel<TItem>(view, dataSource);
        }

        /// <summary>
        /// Warns only when columns already exist. If the user declines, the switch is cancelled, so
        /// chosen columns are not lost without confirmation.
        /// </summary>
        private void OnDataSourceChanging(OperationInfo info)
        {
            var columns = this.Select != null ? this.Select.GetColumns() : null;

            if (columns != null && columns.Any() && !AskForBool(Language.GetLang("LANG_DATA_SOURCE_CHANGING_WARNING")))
            {
                info.Cancel = true;
            }
        }

        /// <summary>
        /// The name typed in Edit is set on the data source just before persisting. Dirty flags are
        /// cleared only when the persister reports success.
        /// </summary>
        private void Save()
        {
            var dataSource = this.GetDataSource();
            dataSource.Name = this.Edit.Name;

            if (this.persister.Save(dataSource))
            {
                this.IsDirty = false;
            }

            if (this.Reload != null)
            {
                this.Reload();
            }

            ((DelegateCommand)this.SaveCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Takes the new data source and rebuilds the filter and column pages for its type.
        /// </summary>
        private void OnPageChanged(ExcelExportDataSource newDataSource)
        {
            this.dataSource = newDataSource;
            this.Refresh();

            ((DelegateCommand)this.SaveCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Only change events for the data source being edited matter here, and they can only
        /// change whether Save is enabled.
        /// </summary>
        private void DataSourceChanged(ItemChangedEvent obj)
        {
            if (obj.Item == this.dataSource)
            {
                ((DelegateCommand)this.SaveCommand).RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Any filter change re-queries Save, because the Where page's dirty state may have
        /// changed.
        /// </summary>
        private void FilterChanged(FilterChangedEvent obj)
        {
            ((DelegateCommand)this.SaveCommand).RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Stands as a type argument in the generic factory lambdas. Its constructor throws, so it
        /// cannot be instantiated.
        /// </summary>
        private sealed class DummyParametricItem : DbParametricItem
        {
            public DummyParametricItem()
            {
                throw new InvalidOperationException("DummyParametricItem is meant as placeholder object, never to be instantiated");
            }
        }

        /// <summary>
        /// Drops the messenger subscriptions, as closing the window does.
        /// </summary>
        public void Dispose()
        {
            this.OnUnsubscribeFromEvents();
        }
    }
}
