/*
 * Command that deletes the selected Excel export page and notifies listeners with it. It refuses
 * while the detail view has unsaved changes and, unlike the export delete, asks for no
 * confirmation.
 */
using System.Collections.Generic;
using System.Windows;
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
	internal class RemovePageCommand : DesktopCommand
	{
		private readonly IDataSourceSelectionProvider selection;
		private readonly IDbItemPersisterFactory persisterFactory;
		private readonly WeakEvent<ExcelExportPage> handler;
		private readonly System.Func<bool> isDetailDirty;

		public RemovePageCommand( Mediator scope, IDataSourceSelectionProvider selection, 
			IDbItemPersisterFactory persisterFactory, WeakEvent<ExcelExportPage> handler, System.Func<bool> isDetailDirty )
			: base( scope )
		{
			this.selection = selection;
			this.handler = handler;
			this.isDetailDirty = isDetailDirty;
			this.persisterFactory = persisterFactory;
		}

		public override string Title => Language.GetLang( "LANG_DELETE" );

		protected override bool CanExecuteCore( object parameter )
		{
			// Runs only for a selected, editable page.
			return selection.Page != null && selection.Page.IsEditable;
		}

		protected override void ExecuteCore( object parameter )
		{
			var persister = persisterFactory.Get<ExcelExportPage>();
			// Blocking the delete on unsaved changes stops it from running while the detail view
			// still has edits that are not saved.
			if ( isDetailDirty() )
			{
				MessageBox.Show( Language.GetLang( "LANG_NEED_TO_SAVE_CHANGES_FIRST" ) );
				return;
			}
			
			// The page is read once, so the delete and the notification use the same instance.
			var page = selection.Page;
			persister.Delete(page);
			this.handler.Fire(page);
		}
		

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return EmptyPermissionChecks;
		}
	}
}
