/*
 * Command that deletes the selected Excel export after the user confirms it. It refuses while the
 * detail view has unsaved changes. After the delete it notifies listeners with the removed export.
 */
using System.Collections.Generic;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.ExcelExport.ViewModels;
using Domain;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Infrastructure.ORM.Persistence;
using Languages;

namespace Desktop.Common.ExcelExport.Commands 
{
	internal class RemoveExportCommand : DesktopCommand
	{
		private readonly IDataSourceSelectionProvider selection;
		private readonly IDbItemPersisterFactory persisterFactory;
		private readonly WeakEvent<Domain.ExcelExport> handler;
		private readonly System.Func<bool> isDetailDirty;
		
		public RemoveExportCommand( Mediator scope, IDataSourceSelectionProvider selection,
			IDbItemPersisterFactory persisterFactory, WeakEvent<Domain.ExcelExport> handler, System.Func<bool> isDetailDirty )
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
			return selection.Export != null && selection.Export.IsEditable;
		}

		protected override void ExecuteCore( object parameter )
		{
			var persister = persisterFactory.Get<Domain.ExcelExport>();
			// The unsaved-changes check comes before the confirmation prompt, so the user is never
			// asked to confirm a delete that would then be blocked.
			if ( isDetailDirty() )
			{
				MessageBox.Show( Language.GetLang( "LANG_NEED_TO_SAVE_CHANGES_FIRST" ) );
				return;
			}

			// The prompt ends with the export's name, for example "<confirm text> Sales".
			var result = MessageBox.Show( Language.GetLang( "LANG_CONFIRM_DELETE" ) + " " + selection.Export.Name, Language.GetLang( "LANG_WARNING" ), MessageBoxButton.YesNo );
            // A YesNo box returns only Yes or No, so any answer other than No goes ahead with the
            // delete.
            if ( result == MessageBoxResult.No)
                return;  
            // The export is read once, so the delete and the notification use the same instance.
            var export = selection.Export;
			persister.Delete( export );
            handler.Fire( export );
		}

		protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
		{
			return EmptyPermissionChecks;
		}
	}
}
