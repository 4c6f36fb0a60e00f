/*
 * Synchronizes the selected zones by running a dialog service inside a named transaction and
 * reporting the outcome in a message box. Execution is deferred to the next ArchiCAD context
 * entry, and the transaction is opened inside that deferred callback. The dialog runs inside the
 * transaction, and the message box is shown before the transaction callback returns. The command
 * requires write room permission.
 */
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Torvoza.Galtenix.ArchiCAD.Dialogs;
using Frontend.Infrastructure.Notification;
using System.Collections.Generic;
using System.Windows;

namespace Torvoza.Galtenix.ArchiCAD.Commands.Room
{
    public class SyncRoomCommand : DesktopCommand
    {
        private readonly HasAtLeastWriteRoomPermission atLeastWriteRoomPermission;
        private readonly SyncRoomDialogService syncRoomDialogService;
        private readonly IArchiCADContextProxy acContext;
        private readonly ICanExecuteInTransaction acTransaction;

        public SyncRoomCommand(Mediator scope, 
            HasAtLeastWriteRoomPermission atLeastWriteRoomPermission,
            SyncRoomDialogService syncRoomDialogService,
            IArchiCADContextProxy acContext,
            ICanExecuteInTransaction acTransaction) : base(scope)
        {
            this.atLeastWriteRoomPermission = atLeastWriteRoomPermission;
            this.syncRoomDialogService = syncRoomDialogService;
            this.acContext = acContext;
            this.acTransaction = acTransaction;
        }

        /// <summary>
        /// A literal title, not a language lookup like the sibling commands, so it is not
        /// translated.
        /// </summary>
        public override string Title => "Sync Zone";
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() =>
            new List<IStaticPermissionCheck>
            {
                atLeastWriteRoomPermission
            };

        protected override void ExecuteCore(object parameter)
        {
            // Nothing runs when the command executes; the whole sequence waits for the next
            // context entry.
            acContext.ExecuteOnNextContextEntry(() =>
            {
                string sessionName = "Synchronize Zones with galteNix";

                // The same sessionName text names the transaction and serves as the message box
                // caption.
                acTransaction.ExecuteInTransaction(sessionName, () =>
                {
                    syncRoomDialogService.ShowSyncRoomDialog(
                        out string message,
                        out string errorReport, 
                        GetObjectsOption.Selected);
                    
                    // An errorReport that is null or empty counts as success and shows the plain
                    // message as information; any other text is shown as an error instead.
                    if(string.IsNullOrEmpty(errorReport))
                        MessageBox.Show(message, sessionName, MessageBoxButton.OK, MessageBoxImage.Information);
                    else
                        MessageBox.Show(errorReport, sessionName, MessageBoxButton.OK, MessageBoxImage.Error);

                    // The callback returns true in both branches, including when an error report
                    // was shown.
                    return true;
                });
            });
        }
    }
}
