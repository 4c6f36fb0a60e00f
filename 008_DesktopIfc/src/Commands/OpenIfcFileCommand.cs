/*
 * Opens an IFC model file and records it in a most-recently-used list. The first registered
 * IIfcDataSource is used. If it is already connected, unsaved changes reported by the file status
 * can be saved after a confirmation, and the connection is closed before a new file is chosen. The
 * file comes from a string parameter or from an open-file dialog. After the file is opened inside
 * the IFC exception handler, its name moves to the front of the stored list, which keeps at most
 * five distinct names.
 */
using Desktop.Common.Commands;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Services;
using Integration.Concepts.ConnectionStatus;
using Integration.Ifc;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Ifc.Commands
{
    public class OpenIfcFileCommand : DesktopCommand
    {
        private readonly IOpenFileDialogService openFileDialogService;
        private readonly IExternalDataSourceRegistry dataSourceRegistry;
        private readonly IIfcExceptionHandler exceptionHandler;
        /// <summary>
        /// Invoked on each execution, so the changed flag is read at that moment.
        /// </summary>
        private readonly Func<IIfcFileStatus> fileStatusFunc;
        private readonly IUserPreferenceService preferenceService;
        private readonly IMessageBoxService messageBoxService;

        public OpenIfcFileCommand(Mediator scope, IOpenFileDialogService openFileDialogService, IExternalDataSourceRegistry dataSourceRegistry, IIfcExceptionHandler exceptionHandler, Func<IIfcFileStatus> fileStatusFunc, IUserPreferenceService preferenceService, IMessageBoxService messageBoxService)
            : base(scope)
        {
            this.openFileDialogService = openFileDialogService;
            this.dataSourceRegistry = dataSourceRegistry;
            this.exceptionHandler = exceptionHandler;
            this.fileStatusFunc = fileStatusFunc;
            this.preferenceService = preferenceService;
            this.messageBoxService = messageBoxService;
        }

        public override string Title => Language.GetLang("LANG_OPEN");

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        protected override void ExecuteCore(object parameter)
        {
            var ifcDataSource = dataSourceRegistry.GetAvailableDataSources().FirstOrDefault(ds => ds is IIfcDataSource) as IIfcDataSource;

            if(ifcDataSource == null)
                return;

            if (ifcDataSource.IsConnected)
            {
                if (fileStatusFunc().IfcFileHasChanged)
                {
                    if (messageBoxService.Confirm(Language.GetLang("LANG_CONFIRM_SAVING_IFC_MODEL_BEFORE_CLOSING_CONNECTION"), string.Empty))
                        ifcDataSource.SaveConfirm();
                }

                ifcDataSource.Close();
            }

            // A string parameter skips the dialog; any other parameter, including null, opens it.
            var fileName = parameter as string;

            if (fileName == null)
            {
                //Retrieve the file path
                var ret = openFileDialogService.OpenFileDialog(new OpenFileDialogArgs
                {
                    MultiSelect = true,
                    Filter = "step files (*.ifc)|*.ifc|stp files (*.stp)|*.stp"
                });

                // A cancelled dialog (false or null result) returns here after the previous model
                // has already been closed. Only the first selected file is used even though
                // multi-select is on.
                if (ret.Result != true) return;

                fileName = ret.FileNames.First();
            }

            exceptionHandler.UsingIfcExceptionHandler(() => ifcDataSource.OpenIfcFile(fileName));

            // Building the stack from the reversed array keeps the stored order with the first
            // stored name on top: stored [a, b, c] gives a stack that enumerates a, b, c.
            var previousLastUsed = new Stack<string>(Enumerable.Reverse(preferenceService.GetPreference("last-used-ifc-file", new string[0]) as string[] ?? new string[0]));

            // Reopening b: the stack is reversed to c, b, a, b is removed, the rest is rebuilt as
            // a, c, and b is then pushed, giving b, a, c.
            if (previousLastUsed.Contains(fileName)) //Must be removed first to move file name to top
            {
                var t = previousLastUsed.Reverse().ToList();
                t.Remove(fileName);
                previousLastUsed = new Stack<string>(t);
            }

            previousLastUsed.Push(fileName); //Top list of last used files

            // Distinct keeps the first, newest occurrence of a name, and Take(5) drops the oldest
            // names beyond five.
            preferenceService.SetUserPreferenceValue("last-used-ifc-file", previousLastUsed.Distinct().Take(5).ToArray());
        }
    }
}
