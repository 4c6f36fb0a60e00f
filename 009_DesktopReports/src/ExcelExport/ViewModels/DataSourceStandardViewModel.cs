/*
 * Coordinates editing and saving one Excel export data source. It takes the first item selected in
 * the mediator scope and wires an edit view model for the name and source type with a configure
 * view model that holds the filter (Where) and column (Select) pages. Selection changes and page
 * changes from the edit model lead to Refresh. Messenger item and filter events make the save
 * command re-check CanSave. Save builds the data source from the pages, persists it inside the
 * scope's edit operation and then raises Reload. Subscriptions made in the constructor are removed
 * again on Dispose or when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Desktop.Common.Filter;
using Desktop.Common.ViewModels;
using Domain;
using Domain.Services.Filter.Serialization;
using Frontend.Controls.WPF.AttributePicker;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Office.ExcelExport.ExcelColumns;
using ISaveable = Desktop.Common.ViewModels.ISaveable;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public class DataSourceStandardViewModel : ViewModelBase, IExcelDetail, ISaveable, IDisposable
    {
        private readonly Mediator scope;
        private readonly IDbItemPersister<ExcelExportDataSource> persister;

        public DataSourceStandardViewModel(Mediator scope, IUserPermission user, IDbItemPersister<ExcelExportDataSource> persister,
            AvailableExportTypesForUserService availableTypesService, DataSourceConfigureViewModel dataSourceVM)
        {
            this.scope = scope;
            this.persister = persister;
            Configure = dataSourceVM;
            // This is null when nothing is selected, and Edit is still built with that value.
            DataSource = scope.For<ExcelExportDataSource>().Selection.Get().FirstOrDefault();
            Edit = new DataSourceEditViewModel(DataSource, availableTypesService);
            Edit.PageChanged += OnPageChanged;
            Edit.DataSourceChanging += OnDataSourceChanging;
            // Refresh takes the first item again and, when its TargetType is set, also refreshes
            // the Configure pages.
            Refresh(scope.For<ExcelExportDataSource>().Selection.Get());
            SaveCommand = new DelegateCommand(o => Save(), p => CanSave);
            OnSubscribeToEvents();
        }

        public ExcelExportDataSource DataSource { get; set; }
        public bool IsEditable => DataSource.IsEditable;
        public ICommand SaveCommand { get; }
        public DataSourceConfigureViewModel Configure{ get; }
        public DataSourceEditViewModel Edit { get; }

        public bool CanSave
        {
            // Saving needs built filter and column pages, unsaved changes and a non-empty name.
            get { return Configure.Where != null && Configure.Select != null && IsDirty && !string.IsNullOrEmpty(Edit.Name); }
        }

        public bool IsDirty
        {
            // The getter tolerates missing pages, but the setter writes to Configure and Edit
            // without null checks, so both must exist before it is used.
            get { return (Configure != null && Configure.IsDirty) || (Edit != null && Edit.IsDirty); }
            set
            {
                // Setting false after a successful save clears both pages. CanSave then stays
                // false until the next edit, and the command is told to re-query it.
                Configure.IsDirty = value;
                Edit.IsDirty = value;
                Notify(() => IsDirty);
                Notify(() => CanSave);
                ((DelegateCommand) SaveCommand).RaiseCanExecuteChanged();
            }
        }

        public void Dispose()
        {
            OnUnsubscribeFromEvents();
        }

        public ExcelExportDataSource GetDataSource()
        {
            var dataSource = Edit.DataSource;
            // The pages' current state is written into Edit.DataSource itself, not into a copy.
            // Configure.Where and Configure.Select must be non-null, which CanSave ensures before
            // Save runs.
            dataSource.Filter = Configure.Where.GetFilter().ToString();
            dataSource.Columns = Configure.Select.GetColumns();
            return dataSource;
        }

        public void Refresh(IList<ExcelExportDataSource> excelExportDataSources)
        {
            // Only the first item is used. An empty list leaves DataSource null and returns before
            // Configure is touched.
            DataSource = excelExportDataSources.FirstOrDefault();
            if (DataSource == null)
            {
                return;
            }
            if (DataSource.TargetType == null)
            {
                // A source without a TargetType only triggers the message, and Configure keeps its
                // previous state.
                DialogServiceBase.CommonDialogService.ShowMessageBox(this, "Invalid datatype for source", "ERROR", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            
            // The notifications make bindings read Configure and Edit again after the pages have
            // reloaded.
            Configure.Refresh();           
            Notify(() => Configure);
            Notify(() => Edit);
        }

        protected override void HandleWindowClosing()
        {
            base.HandleWindowClosing();
            // Closing the window removes the same subscriptions as Dispose, so a view model whose
            // window is closed stops reacting to selection and messenger events.
            OnUnsubscribeFromEvents();
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            // Refresh is attached to the selection's Changed.After event and is removed again,
            // together with the two messenger subscriptions, when unsubscribing.
            scope.For<ExcelExportDataSource>().Selection.Changed.After += Refresh;
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.SubscribeTo<ItemChangedEvent>(DataSourceChanged);
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.SubscribeTo<FilterChangedEvent>(FilterChanged);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            scope.For<ExcelExportDataSource>().Selection.Changed.After -= Refresh;
            // Messenger subscriptions are removed by subscriber (this), not by handler.
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.UnsubscribeFrom<ItemChangedEvent>(this);
            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.UnsubscribeFrom<FilterChangedEvent>(this);
        }

        private void OnDataSourceChanging(OperationInfo info)
        {
            var columns = Configure.Select?.GetColumns();
            // The question is asked only when columns are already chosen. If the user declines,
            // the operation is marked as cancelled.
            if (columns != null && columns.Any() && !AskForBool(Languages.Language.GetLang("LANG_DATA_SOURCE_CHANGING_WARNING")))
            {
                info.Cancel = true;
            }
        }

        private void Save()
        {
            var dataSource = GetDataSource();
            dataSource.Name = this.Edit.Name;
            // The callback returns false when the persister fails, and IsDirty then stays true.
            // Reload and the command refresh run whether or not the save succeeded.
            scope.For<ExcelExportDataSource>().Edit.Execute(dataSource, source =>
            {
                var success = persister.Save(dataSource);
                if (!success) return false;
                IsDirty = false;
                return true;
            });
            Reload?.Invoke();
            ((DelegateCommand)SaveCommand).RaiseCanExecuteChanged();
        }

        public event Action Reload;

        private void OnPageChanged(ExcelExportDataSource newDataSource)
        {
            DataSource = newDataSource;
            // Refresh assigns DataSource to the same item again and shows the message if its
            // TargetType is missing.
            Refresh(new List<ExcelExportDataSource>{newDataSource});
            ((DelegateCommand)SaveCommand).RaiseCanExecuteChanged();
        }

        private void DataSourceChanged(ItemChangedEvent obj)
        {
            // Events about other items are ignored, so only changes to the shown source re-check
            // CanSave.
            if (Equals(obj.Item, DataSource))
            {
                ((DelegateCommand)SaveCommand).RaiseCanExecuteChanged();
            }
        }

        private void FilterChanged(FilterChangedEvent obj)
        {
            ((DelegateCommand)SaveCommand).RaiseCanExecuteChanged();
        }
    }
}
