/*
 * Runs the same replace flow as ReplaceFileCommand, but takes the single file from the
 * FileWithContext selection. It unwraps that file through its File property before calling the
 * inherited CanReplaceFile and ReplaceFile.
 */
using System.Linq;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;

namespace Desktop.Common.Files
{
    public class ReplaceFileWithContextCommand : ReplaceFileCommand
    {
        public ReplaceFileWithContextCommand(Mediator scope, IUserPermission userPermission, IFilePersisterServiceFactory persisterServiceFactory, System.Lazy<IGenericFileService> genericFileService, IMessageBoxService messageBoxService)
            : base(scope, userPermission, persisterServiceFactory, genericFileService, messageBoxService)
        {
        }

        protected override bool CanExecuteCore(object parameter)
        {
            // The base constructor already refreshes CanExecute on FileWithContext selection
            // changes, and this check depends on that.
            var selectedFiles = Scope.For<FileWithContext>().Selection.Get();
            if (selectedFiles.Count != 1)
            {
                return false;
            }

            var selectedFile = selectedFiles.First().File;
            return this.CanReplaceFile(selectedFile);
        }

        protected override void ExecuteCore(object parameter)
        {
            // Single() throws unless exactly one FileWithContext is selected; CanExecuteCore
            // enforces that count first.
            var selectedFile = Scope.For<FileWithContext>().Selection.Get().Single().File;
            this.ReplaceFile(selectedFile);
        }
    }
}
