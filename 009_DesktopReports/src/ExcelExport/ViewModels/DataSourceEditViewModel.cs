using Desktop.Common.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ISaveable = Desktop.Common.ViewModels.ISaveable;

namespace Desktop.Reports.ExcelExport.ViewModels
{
	/// <summary>
	/// Edit state for one export data source: its name, the record type it exports and whether it
	/// has unsaved changes.
	/// </summary>
	public class DataSourceEditViewModel : ViewModelBase, ISaveable
	{
		private bool isDirty;

		/// <summary>The weak event to publish changes on an item.</summary>
		public WeakEvent<ExcelExportDataSource> PageChanged { get; set; } = new WeakEvent<ExcelExportDataSource>();

		/// <summary>
		/// The weak event that is fired when the data source is about to be changed on its editor.
		/// </summary>
		public WeakEvent<OperationInfo> DataSourceChanging { get; set; } = new WeakEvent<OperationInfo>();

		private string sourceName;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataSourceEditViewModel" /> class.
		/// </summary>
		/// <param name="dataSource">The data source.</param>
		/// <param name="availableTypesService">The available types service.</param>
		public DataSourceEditViewModel(
			ExcelExportDataSource dataSource,
			AvailableExportTypesForUserService availableTypesService)
		{
			DataSource = dataSource;
			// The name is copied so that renaming goes through Name and marks the page dirty.
			this.sourceName = dataSource?.Name;
			Types = availableTypesService.GetTypesForExport().ToList();
		}

		/// <summary>Gets a value indicating whether this instance is editable.</summary>
		/// <value><c>true</c> if this instance is editable; otherwise, <c>false</c>.</value>
		public bool IsEditable
		{
			get { return DataSource.IsEditable; }
		}

		/// <summary>Gets the types.</summary>
		/// <value>The types.</value>
		public IList<Tuple<Type, string>> Types { get; }

		/// <summary>Gets the data source.</summary>
		/// <value>The data source.</value>
		public ExcelExportDataSource DataSource { get; }

		/// <summary>Gets or sets a value indicating whether this instance is dirty.</summary>
		/// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
		public bool IsDirty
		{
			get { return isDirty; }
			set
			{
				isDirty = value;
				Notify(() => IsDirty);
				// Every assignment publishes ItemChangedEvent, including setting it back to false,
				// so listeners also hear when changes are saved.
				Messenger.GlobalMessenger.Publish(new ItemChangedEvent {Item = DataSource, Page = this});
			}
		}

		/// <summary>Gets or sets the type of the target.</summary>
		/// <value>The type of the target.</value>
		public Tuple<Type, string> TargetType
		{
			// Throws if the data source's type is not among the types offered to this user.
			get { return Types.First(x => x.Item1 == DataSource.TargetType); }
			set
			{
				string newType = NameToTypeMapping.GetNameForType(value.Item1);

				if (DataSource.TargetTypeName == newType)
				{
					return;
				}

				OperationInfo operationInfo = new OperationInfo();

				// Subscribers can set Cancel to veto the switch, so nothing on the data source is
				// touched before they are asked.
				DataSourceChanging.Fire(operationInfo);
				if (operationInfo.Cancel)
				{
					return;
				}

				DataSource.TargetTypeName = newType;
				Name = value.Item2;
				// Filter and columns refer to the previous type's attributes, so both are cleared
				// when the type changes.
				DataSource.Filter = null;
				DataSource.Columns = null;

				// The field is set directly because Name has already raised IsDirty and the change
				// event for this change.
				isDirty = true;

				PageChanged.Fire(DataSource);
			}
		}

		/// <summary>
		/// Gets or sets the name of the tab.
		/// </summary>
		public string Name
		{
			get { return sourceName; }
			set
			{
				sourceName = value;
				IsDirty = true;
				Notify(() => Name);
			}
		}
	}
}
