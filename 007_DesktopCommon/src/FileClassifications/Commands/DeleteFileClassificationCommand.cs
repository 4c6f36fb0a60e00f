/*
 * Deletes a single selected file classification after the user confirms. CanExecute allows this
 * only when exactly one classification is selected and it has no files and no subclassifications.
 * ExecuteCore runs the service deletion through the scope's Delete pipeline and, when the service
 * reports success, moves the selection to the deleted item's parent. The minimum permission is the
 * admin role check.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Languages;

namespace Desktop.Common.FileClassifications.Commands
{
    public class DeleteFileClassificationCommand : DesktopCommand
    {
        private readonly IFileClassificationService fileClassificationService;
		private readonly IUserPermission user;

        public DeleteFileClassificationCommand(Mediator scope, IFileClassificationService fileClassificationService, IUserPermission user) 
               : base(scope)
        {
            this.fileClassificationService = fileClassificationService;
            this.user = user;
            RefreshCanExecuteWhenSelectionChange<FileClassification>();
        }

        public override string Title
            => Language.GetLang("LANG_DELETE");

        protected override bool CanExecuteCore(object parameter)
        {
            var fileClassifications = Scope.For<FileClassification>().Selection.Get().ToList();

            if (fileClassifications.Count != 1)
                return false;

            var fileClassification = fileClassifications.First();

            // The null check covers a selection holding a null entry, which the count alone would
            // not exclude.
            return fileClassification != null && !fileClassification.Files.Any()
                   && !fileClassification.Subclassifications.Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            var selectedFileClassification = Scope.For<FileClassification>().Selection.Get().FirstOrDefault();

            if (selectedFileClassification == null)
                return;

            var message = string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILE_CLASSIFICATION"),
                                        selectedFileClassification.Name);
            // The message is the localized template with the classification's name filled in;
            // declining leaves everything unchanged.
            if (!new WpfUtilWrapper().ConfirmDelete(message))
                return;

            Scope.For<FileClassification>().Delete.Execute(new[] { selectedFileClassification }, fileClassification =>
            {
                // The parent is captured before the service call, so the selection can move to it
                // once the child is deleted.
                var parent = fileClassification.Parent;
                if (fileClassificationService.Delete(fileClassification))
                {
                    // The callback's return tells the Delete pipeline whether deletion succeeded;
                    // on failure the selection is left as it was.
                    Scope.For<FileClassification>().Selection.Set(parent);
                    return true;
                }

                return false;
            });
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new List<IStaticPermissionCheck>
            {
                new HasAdminRole(user)
            };
        }
    }
}
