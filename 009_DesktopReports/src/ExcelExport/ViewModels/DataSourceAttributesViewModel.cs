/*
 * Edits and saves the column selection of the data source selected first in the given mediator
 * scope. The constructor builds a DataSourceSelectViewModel for the data source's runtime target
 * type through reflection, exposes it as Select and subscribes to ItemChangedEvent; Dispose
 * unsubscribes. Setting IsDirty publishes an ItemChangedEvent for this data source, which comes
 * back through DataSourceChanged and makes SaveCommand re-check whether it can run.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Desktop.Common.ViewModels;
using Desktop.Reports.ExcelExport.Views;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.Office.ExcelExport.ExcelColumns;
using ISaveable = Desktop.Common.ViewModels.ISaveable;
using static Frontend.Infrastructure.Notification.Messenger;

namespace Desktop.Reports.ExcelExport.ViewModels
{
    public sealed class DataSourceAttributesViewModel : ViewModelBase, IExcelDetail, ISaveable, IDisposable
    {
        private readonly IDbItemPersister<ExcelExportDataSource> persister;
        private readonly ExcelExportDataSource dataSource;
        private readonly Mediator scope;
        
        public DataSourceAttributesViewModel(Mediator scope, IDbItemPersister<ExcelExportDataSource> persister, ISerializedColumnsFactory serializedColumnsFactory,
                                             IDialogHelper dialogHelper, IItemPropertyMapperFactory mapperFactory)
        {
            this.scope = scope;
            // First throws if the scope has no selected data source, so one must be selected
            // before this page is built.
            this.dataSource = scope.For<ExcelExportDataSource>().Selection.Get().First();
            this.persister = persister;
            var vmType = typeof(DataSourceSelectViewModel<>).MakeGenericType(dataSource.TargetType);
            // The arguments are matched to a constructor only at runtime, so a change to the
            // DataSourceSelectViewModel constructor signature surfaces here as an exception, not a
            // build error.
            Select =  Activator.CreateInstance(vmType, new DataSourceSelectView(), dataSource, dialogHelper, mapperFactory.Get(dataSource.TargetType), serializedColumnsFactory.Create(dataSource.TargetType)) as IPageSelect;
            Notify(() => Select);
            // Save is enabled only while the select page reports unsaved changes.
            SaveCommand = new DelegateCommand(o => Save(), p => IsDirty);

            OnSubscribeToEvents();
        }
        
        public event Action Reload;

        public IPageSelect Select { get; }
        public ICommand SaveCommand { get; }

        public bool IsDirty
        {
            get => Select.IsDirty;
            set
            {
                Select.IsDirty = value;
                Notify(() => IsDirty);
                GlobalMessenger.Publish(new ItemChangedEvent { Item = dataSource, Page = this });
            }
        }

        public void Dispose()
        {
            OnUnsubscribeFromEvents();
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            GlobalMessenger.SubscribeTo<ItemChangedEvent>(DataSourceChanged);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            GlobalMessenger.UnsubscribeFrom<ItemChangedEvent>(this);
        }

        private void Save()
        {
            dataSource.Columns = Select.GetColumns();
            // The callback's return value reports success to the edit action, and IsDirty is
            // cleared only after the persister has saved.
            scope.For<ExcelExportDataSource>().Edit.Execute(dataSource, source =>
            {
                if (!persister.Save(dataSource))
                {
                    return false;
                }
                IsDirty = false;
                return true;
            });
            // Reload is raised whether or not the save succeeded.
            Reload?.Invoke();
        }

        private void DataSourceChanged(ItemChangedEvent obj)
        {
            // Change events for other items are ignored.
            if (Equals(obj.Item, dataSource))
            {
                ((DelegateCommand)SaveCommand).RaiseCanExecuteChanged();
            }
        }
    }
}
