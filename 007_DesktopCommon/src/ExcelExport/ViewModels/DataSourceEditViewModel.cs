/*
 * Holds the header fields of an export data source: its name and its target item type. Types holds
 * the domain types the current user may export, filtered once at construction. Changing TargetType
 * first fires DataSourceChanging so listeners can cancel. It then renames the source, clears the
 * filter and columns, and fires PageChanged with the data source. Name edits stay in sourceName
 * and set IsDirty, which publishes a global ItemChangedEvent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.ExcelExport.Views;
using Desktop.Common.ViewModels;
using ISaveable = Desktop.Common.ViewModels.ISaveable;
using Domain;
using Domain.Services;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Notification;

namespace Desktop.Common.ExcelExport.ViewModels
{
	public class DataSourceEditViewModel : ViewModelBase, ISaveable
	{
		private readonly IUser user;

		public WeakEvent<ExcelExportDataSource> PageChanged { get; set; } = new WeakEvent<ExcelExportDataSource>();
		public WeakEvent<OperationInfo> DataSourceChanging { get; set; } = new WeakEvent<OperationInfo>();

		private bool isDirty;
		private string sourceName;

		public DataSourceEditViewModel(ExcelExportDataSource dataSource, IUser user)
		{
			DataSource = dataSource;
			this.user = user;

			// Name reads and writes this copy. The Name setter shown here does not write back to
			// DataSource.Name.
			this.sourceName = dataSource.Name;

			// user must be assigned first, because the permission filter reads it.
			Types = GetAllDbParametricItemTypes();
		}

		public bool IsEditable => DataSource.IsEditable;

		public IList<Tuple<Type, string>> Types { get; }
		public ExcelExportDataSource DataSource { get; }
		
		public bool IsDirty
		{
			get
			{
				return isDirty;
			}
			set
			{
				isDirty = value;

				Notify(() => IsDirty);
				Messenger.GlobalMessenger.Publish(new ItemChangedEvent { Item = DataSource, Page = this });
			}
		}

		public Tuple<Type, string> TargetType
		{
			get
			{
				// First throws InvalidOperationException when the current target type is not among
				// the permitted Types.
				return Types.First(x => x.Item1 == DataSource.TargetType);
			}
			set
			{
				string selectedTypeName = NameToTypeMapping.GetNameForType(value.Item1);
				// Types are compared by their mapped names. Reselecting the same type returns
				// before any event fires.
				if (DataSource.TargetTypeName == selectedTypeName)
				{
					return;
				}

				var args = new OperationInfo();
				this.DataSourceChanging.Fire(args);
				// Any listener may set Cancel to keep the current type and its columns.
				if (args.Cancel)
				{
					return;
				}

				DataSource.TargetTypeName = selectedTypeName;
				// Renames the source after the chosen type. This also marks the page dirty and
				// publishes the change.
				this.Name = value.Item2;

				// Resetting all this stuff because target type changed, probably won't work otherwise 
				DataSource.Filter = null;
				DataSource.Columns = null;

				// IsDirty was already set through Name above. Writing the field directly avoids a
				// second publish.
				isDirty = true;

				this.PageChanged.Fire(DataSource);
			}
		}

		public string Name
		{
			get
			{
				return sourceName;
			}
			set
			{
				sourceName = value;
				IsDirty = true;

				Notify(() => Name);
			}
		}

        private IList<Tuple<Type, string>> GetAllDbParametricItemTypes()
        {
            ExportPermissionService exportPermissionService = new ExportPermissionService();

            // Only types that ExportPermissionService allows this user to select are offered.
            return DomainTypeMapper.AvailableTypesAsDataSource.Where(x => exportPermissionService.CanUserSelectType(x.Item1, user)).ToList();
        }

    }

}
