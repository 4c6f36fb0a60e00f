/*
 * Deletes the selected files after a confirmation that names the file or gives their count, with a
 * separate wording when any of them is an article or product file. Each file's table name is taken
 * from its ORM mapping and passed with its Id to FileDeleteManager. On success a Delete.After
 * event fires and the selection is cleared. CanExecute requires a non-empty selection of saved
 * files, none of which is read-only for the user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Notification;
using Domain;
using Frontend.Controls.WPF;
using Frontend.WPF.Dialogs;
using Infrastructure.Data;
using Infrastructure.FileService;
using Infrastructure.ORM;
using Torvoza.Galtenix.Language;

namespace SYVARO.Files.Commands {
    public class DeleteFileCommand : MidafenCommand {
        private readonly IUser user;
        private readonly IFileServicePreferences preferences;
        private readonly ISqlExecuter sqlExecuter;

        public DeleteFileCommand(Mediator scope, IUser user, IFileServicePreferences preferences, ISqlExecuter sqlExecuter)
            : base(scope) {
            this.sqlExecuter = sqlExecuter;
            this.user = user;
            this.preferences = preferences;
        }

        public override string Title {
            get { return Language.GetLang("LANG_DELETE"); }
        }

        public override bool CanExecute(object parameter) {
            var selectedFiles = Scope.For<File>().Selection.Get();
            // Unsaved files are excluded, since they have no stored record to delete.
            if (!selectedFiles.Any() || selectedFiles.Any(f => f.IsNew))
                return false;

            return selectedFiles.All(f => !f.IsReadOnly(user));
        }

        public override void Execute(object parameter) {
            var selectedFiles = Scope.For<File>().Selection.Get().ToList();
            // The message is built from the full list before confirmation, so its count matches
            // the files that are then processed.
            var message = GetMessage(selectedFiles);
            if (!new WpfUtilWrapper(Scope.Views.DialogOwner).ConfirmDelete(message))
                return;

            var fileDeleteManager = new FileDeleteManager(preferences);


            // Files are deleted and announced one at a time, each with its own Delete.After event.
            foreach (var file in selectedFiles) {
                var fileTableName = GetFileTableName(file);

                // An empty EntityType yields a null table name; the error box and return stop the
                // remaining files, while files deleted earlier stay deleted.
                if (string.IsNullOrEmpty(fileTableName)) {
                    MessageBox.Show(string.Format(Language.GetLang("LANG_ERROR_DELETING_FILE"), file.Name),
                                    Language.GetLang("LANG_DELETE"), MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }

                try {
                    // A false result also stops the loop at this file.
                    if (!fileDeleteManager.Delete(file.Id, fileTableName)) {
                        MessageBox.Show(string.Format(Language.GetLang("LANG_ERROR_DELETING_FILE"), file.Name),
                                        Language.GetLang("LANG_DELETE"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }

                    Scope.For<File>().Delete.After.Fire(new List<File> {file});
                    // Clearing the selection does not affect the loop, which iterates the list
                    // copied by ToList above.
                    Scope.For<File>().Selection.Clear();
                }
                catch (Exception e) {
                    new ErrorPresenter(new Frontend.WPF.Utils.UiThreadMarshaller()).PresentError(Language.GetLang("LANG_DELETE"),
                                                      string.Format(Language.GetLang("LANG_ERROR_DELETING_FILE"),
                                                                    file.Name), e.Message);
                }
            }
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() {
            // No static permissions; the read-only check in CanExecute is the only gate.
            return new List<IStaticPermissionCheck>();
        }

        private string GetFileTableName(File file) {
            if (string.IsNullOrEmpty(file.EntityType))
                return null;

            // EntityType is only tested for emptiness; the table name itself is the RelationName
            // of the mapper for the file's runtime type.
            return DbItemMapperManager.GetInstance(file.GetType()).RelationName;
        }

        private string GetMessage(IReadOnlyCollection<File> files) {
            string message;

            // For example, three selected files, one of them a ProductFile, use
            // LANG_CONFIRM_DELETE_FILES_OCCURRENCE formatted with 3.
            if (files.Where(f => f is ArticleFile || f is ProductFile).Any())
                message = files.Count == 1
                              ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILE_OCCURRENCE"),
                                              files.First().Name)
                              : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILES_OCCURRENCE"), files.Count);
            else
                message = files.Count == 1
                              ? string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILE"), files.First().Name)
                              : string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILES"), files.Count);
            return message;
        }
    }
}
