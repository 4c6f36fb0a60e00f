/*
 * Page that picks which columns an export data source includes and saves them. The constructor
 * builds a DataSourceSelectViewModel closed over the data source's runtime target type, and dirty
 * state and columns both come from that selector. Save copies the columns into the data source,
 * persists it, clears the dirty flag on success and then raises Reload. A global ItemChangedEvent
 * subscription makes the Save command re-check its CanExecute whenever this data source is
 * reported as changed. Dispose removes that subscription.
 */
using System;
using System.Windows.Input;
using Desktop.Common.ExcelExport.Views;
using Desktop.Common.ViewModels;
using ISaveable = Desktop.Common.ViewModels.ISaveable;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property;

namespace Desktop.Common.ExcelExport.ViewModels
{
	public sealed class DataSourceAttributesViewModel : ViewModelBase<DataSourceAttributesView>,
		IExcelDetail, ISaveable, IDisposable
	{
		private readonly IDbItemPersister<ExcelExportDataSource> persister;
		private readonly ExcelExportDataSource dataSource;

        public DataSourceAttributesViewModel(DataSourceAttributesView view, ExcelExportDataSource dataSource,
            IDbItemPersister<ExcelExportDataSource> persister)
			: base(view)
		{
			this.dataSource = dataSource;
			this.persister = persister;

            // The target type is only known at runtime, so the generic selector is built by
            // reflection: target type X gives DataSourceSelectViewModel<X>.
            var type = typeof(DataSourceSelectViewModel<>).MakeGenericType(this.dataSource.TargetType);

            this.Select = Activator.CreateInstance(type, new DataSourceSelectView(), this.dataSource) as IPageSelect;

            this.Notify(() => this.Select);

			// Save is enabled only while IsDirty is true.
			SaveCommand = new DelegateCommand(o =>
			{
				Save();
			}, p => IsDirty);

			OnSubscribeToEvents();
		}

        public IPageSelect Select { get; }
        
		public ICommand SaveCommand { get; }

		public bool IsDirty
		{
			get
			{
                return Select.IsDirty;
			}
			set
			{
				Select.IsDirty = value;
				
				Notify(() => IsDirty);
				// The published event reaches DataSourceChanged below, which refreshes the Save
				// command's enabled state.
				Messenger.GlobalMessenger.Publish(new ItemChangedEvent { Item = dataSource, Page = this, });
			}
		}

        public event Action Reload;

        public void Dispose()
		{
			OnUnsubscribeFromEvents();
		}

		protected override void OnSubscribeToEvents()
		{
			base.OnSubscribeToEvents();

			Messenger.GlobalMessenger.SubscribeTo<ItemChangedEvent>(DataSourceChanged);
		}

		protected override void OnUnsubscribeFromEvents()
		{
			base.OnUnsubscribeFromEvents();

			Messenger.GlobalMessenger.UnsubscribeFrom<ItemChangedEvent>(this);
		}

		private void Save()
		{
            dataSource.Columns = Select.GetColumns();

			// Only a successful save clears the dirty flag. A failed save keeps it so the user can
			// try again.
			if (persister.Save(dataSource))
			{
				IsDirty = false;
			}

            // Raised after every save attempt, whether or not the persister succeeded.
            if (this.Reload != null)
            {
                this.Reload();
            }
		}

		private void DataSourceChanged(ItemChangedEvent obj)
		{
			// A reference comparison, so only events for this exact data source instance refresh
			// the command.
			if (obj.Item == dataSource)
			{
				((DelegateCommand)this.SaveCommand).RaiseCanExecuteChanged();
			}
		}
	}
}
