/*
 * Command that deletes the selected Excel export data source and then fires the handler with it.
 * It can run only when a data source is selected and that source is editable.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Desktop.Common.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.ExcelExport.Commands 
{
	internal class RemoveDataSourceCommand : DesktopCommand
	{
		private readonly IDbItemPersisterFactory persisterFactory;
		private readonly IDataSourceSelectionProvider selection;
		private readonly WeakEvent<ExcelExportDataSource> handler;

		public RemoveDataSourceCommand( Mediator scope, IDataSourceSelectionProvider selection,
			IDbItemPersisterFactory persisterFactory, WeakEvent<ExcelExportDataSource> handler )
			: base( scope )
		{
			this.selection = selection;
			this.handler = handler;
			this.persisterFactory = persisterFactory;
		}

		public override string Title => Language.GetLang( "LANG_DELETE" );

		protected override bool CanExecuteCore( object parameter )
		{
			// Checking for null first keeps IsEditable from being read on a missing selection.
			return selection.DataSource != null && selection.DataSource.IsEditable;
		}

		protected override void ExecuteCore( object parameter )
		{
			// The delete runs first, so listeners are only notified after the row has been
			// removed; if Delete throws, no notification is sent.
			this.persisterFactory.Get<ExcelExportDataSource>().Delete( this.selection.DataSource );
			this.handler.Fire( this.selection.DataSource );
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			// No static permission is required beyond the editable check.
			return EmptyPermissionChecks;
		}
	}
}
