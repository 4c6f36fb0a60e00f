/*
 * Replaces the content of one selected file with a file the user picks from disk. CanExecuteCore
 * enables the command only when exactly one Domain.File is selected and the generic file service
 * lets this user edit files of that type. ExecuteCore then runs ReplaceFile, which opens an
 * OpenFileDialog, rejects a file with a different extension, copies the selected file into
 * FileData pointed at the chosen path, and saves it through a persister inside the scope's Edit
 * action. CanReplaceFile and ReplaceFile are protected so a subclass can feed them a file taken
 * from another selection.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Files;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Services;
using Languages;
using Microsoft.Win32;

namespace Desktop.Common.Files
{
    public class ReplaceFileCommand : FileCommandBase
    {
        private readonly IUserPermission userPermission;
        private readonly IFilePersisterServiceFactory persisterServiceFactory;
        private readonly System.Lazy<IGenericFileService> genericFileService;
        private readonly IMessageBoxService messageBoxService;

        public ReplaceFileCommand(Mediator scope, IUserPermission userPermission, IFilePersisterServiceFactory persisterServiceFactory, System.Lazy<IGenericFileService> genericFileService, IMessageBoxService messageBoxService)
            : base(scope, genericFileService)
        {
            this.userPermission = userPermission;
            this.persisterServiceFactory = persisterServiceFactory;
            this.genericFileService = genericFileService;
            this.messageBoxService = messageBoxService;
            // Refreshing on both Domain.File and FileWithContext selection changes lets subclasses
            // that read the FileWithContext selection re-evaluate CanExecute too.
            this.RefreshCanExecuteWhenSelectionChange<Domain.File>();
            this.RefreshCanExecuteWhenSelectionChange<FileWithContext>();
        }

        public override string Title
        {
            get { return Language.GetLang("LANG_REPLACE"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            var selectedFiles = Scope.For<Domain.File>().Selection.Get();
            // Zero files or several selected files disable the command, because a replace works on
            // one file at a time.
            if (selectedFiles.Count != 1)
            {
                return false;
            }

            var selectedFile = selectedFiles.First();
            return this.CanReplaceFile(selectedFile);
        }

        protected override void ExecuteCore(object parameter)
        {
            // Single() throws unless exactly one file is selected, so this depends on
            // CanExecuteCore having passed.
            var selectedFile = Scope.For<Domain.File>().Selection.Get().Single();
            this.ReplaceFile(selectedFile);
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            return new[]
            {
                new HasOneOfPermission(
                    new HasAtLeastWriteSystemPermission(this.userPermission),
                    new HasAtLeastLimitedRoomPermission(this.userPermission),
                    new HasAtLeastLimitedEquipmentPermission(this.userPermission))
            };
        }

        protected bool CanReplaceFile(Domain.File file)
        {
            // Because genericFileService is Lazy, the service is resolved on the first CanExecute
            // check rather than in the constructor. The decision is made on the file's runtime
            // type.
            return genericFileService.Value.CanEditFilesOfType(file.GetType(), this.userPermission);
        }

        protected void ReplaceFile(Domain.File selectedFile)
        {
            // A cancelled dialog yields null and ends the replace with no change.
            var fileOnDisk = this.OpenDialog(this.GetOpenFileTitle(selectedFile));
            if (fileOnDisk == null)
            {
                return;
            }

            var newFileInformation = new FileData(selectedFile);
            var newFileExtension = Path.GetExtension(fileOnDisk.PathAndFileName);
            // C# string != is ordinal and case-sensitive. If Extension holds .pdf, a chosen
            // report.PDF gives .PDF and is refused with an error, and nothing is saved.
            if (newFileInformation.Extension != newFileExtension)
            {
                this.messageBoxService.Error(Language.GetLang("LANG_NOT_ALLOWED_TO_CHANGE_FILE_EXTENSION_WHEN_REPLACING_DOCUMENT"));
                return;
            }

            // Only the path is redirected to the disk file; every other value comes from the
            // selected file copied into FileData above.
            newFileInformation.Path = fileOnDisk.PathAndFileName;

            // The persister is chosen for the existing file together with its new data, and the
            // save runs as the callback of the scope's Edit action for selectedFile.
            var persisterService = persisterServiceFactory.GetFor(selectedFile, newFileInformation);

            Scope.For<Domain.File>()
                .Edit.Execute(selectedFile,
                    x => persisterService.SaveFileToStorage(new NoFileProgress()));
        }

        private string GetOpenFileTitle(Domain.File file)
        {
            string prefix = GenericFileHelpers.EntityFileTranslated(file);
            // With no translated prefix, the null or empty prefix is returned as-is, and
            // OpenDialog turns null into an empty title.
            if (string.IsNullOrEmpty(prefix))
            {
                return prefix;
            }

            return prefix + ": " + Language.GetLang("LANG_REPLACE_DOCUMENT");
        }

        private FileOnDisk OpenDialog(string title = null)
        {
            var fileDialog = new OpenFileDialog
            {
                Multiselect = false,
                ValidateNames = true,
                Title = title ?? string.Empty
            };

            // ShowDialog returns bool?, so both false and null count as a cancel.
            if (fileDialog.ShowDialog() != true)
            {
                return null;
            }

            return new FileOnDisk(fileDialog.FileName);
        }
    }
}
