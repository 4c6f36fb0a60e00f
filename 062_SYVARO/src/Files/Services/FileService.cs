/*
 * Moves files between local disk and the project's file storage, wrapping each step in dialogs.
 * AddFiles first records each file's size from its temp path. It then shows the edit dialog for a
 * single file, or a progress dialog that runs AddManyFiles for several. OpenFile, DownloadFile and
 * DownloadFiles each choose a target path and run a FileDownloadManager inside a
 * FileProgressDialog, whose second action opens the file or does nothing. PrepareSaveFile turns a
 * new project file into an article, occurrence, product or system file from the links in its
 * FileData. TableForFile picks the storage table from the file's runtime type.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Domain;
using Domain.Services.Files;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.FileService;
using Desktop.Common.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Utils;
using Torvoza.Galtenix.Language;
using SYVARO.Files.Commands;
using SYVARO.Files.Model;
using SYVARO.Files.ViewModels;
using SYVARO.Files.ViewModels.Dialog;
using SYVARO.Files.Views.Dialog;
using Frontend.Infrastructure.FileSystem;
using System.Windows.Forms;
using File = Domain.File;

namespace SYVARO.Files.Services
{
    public class FileService
    {
        private readonly IFileServicePreferences preferences;

        public FileService(IFileServicePreferences preferences)
        {
            this.preferences = preferences;
        }

        public void AddFiles(IReadOnlyCollection<File> files, Mediator scope, ISqlExecuter executer, IProject project)
        {
            foreach (var file in files)
            {
                // The file length is a long and is narrowed to int here, because Size is an int.
                file.Size = (int) new System.IO.FileInfo(file.TempPath).Length;
            }

            int fileCount = files.Count;
            // Zero files do nothing. One file goes through the modal edit dialog. Two or more are
            // stored in one batch through the progress dialog, with no per-file editing.
            if (fileCount == 1)
            {
                AddFile(files.First(), scope, executer, project);
            }
            else if (fileCount > 1)
            {
                UiThreadMarshaller marshal = new UiThreadMarshaller();
                // The sum sets the progress range, so files of 100 and 250 bytes give 350.
                int totalSize = files.Sum(file => file.Size);

                var dialog = new FileProgressDialog(scope.Views.DialogOwner);
                // The first action stores the files. The second action shows the file panel,
                // clears the FileWithContext selection and focuses the panel.
                dialog.SetUpDialogWith(() => AddManyFiles(files, scope, dialog, marshal), () =>
                {
                    scope.Views.Show(typeof(FilePanelViewModel));
                    scope.For<FileWithContext>().Selection.Clear();
                    scope.Focus.Set<FilePanelViewModel>();
                }, totalSize);

                dialog.Show();

            }
        }

        public void OpenFile(File file, Mediator scope)
        {
            // The temp name keeps the stored file's extension. The process below is started with
            // that path in the dialog's second action, after the download action.
            string tempFile = FileSystemHelper.TempFile(file.Name.GetExtensionWithoutPunctuation());
            var dialog = new FileProgressDialog(scope.Views.DialogOwner);
            // %1 is replaced by the file name and %2 by its formatted Size.
            dialog.Title = Language.GetLang("LANG_DOWNLOADING_FILE").Replace("%1", file.Name)
                .Replace("%2", Infrastructure.Utils.FormatByteSize(file.Size));
            Process process = new Process();
            process.StartInfo.FileName = tempFile;
            var manager = new FileDownloadManager(preferences, dialog);
            // The progress range uses CompressedSize, while the title shows Size.
            dialog.SetUpDialogWith(() => manager.Download(file.Id, TableForFile(file), tempFile), () =>
            {
                // A Win32Exception from Process.Start is shown as an error naming the file,
                // together with the system message.
                try
                {
                    process.Start();
                }
                catch (System.ComponentModel.Win32Exception ex)
                {
                    System.Windows.MessageBox.Show(scope.Views.DialogOwner,
                        string.Format(Language.GetLang("LANG_FAILED_TO_OPEN_FILE"), file.Name) + "\n" + ex.Message,
                            Language.GetLang("LANG_ERROR"),
                        MessageBoxButton.OK,
                        MessageBoxImage.Stop);
                }
            }, file.CompressedSize);
            dialog.Show();
        }

        /// <summary>
        /// Static, so it is shared by all instances for the whole session. It starts at the user's
        /// Personal folder and remembers the last folder chosen in DownloadFiles.
        /// </summary>
        static string lastFileDownloadFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

        public void DownloadFiles(IList<File> files, Mediator scope)
        {
            // One file goes through DownloadFile's save dialog instead of the folder browser; an
            // empty list does nothing.
            int numberFiles = files.Count();
            if (numberFiles == 1)
            {
                DownloadFile(files.First(), scope);
                return;
            }
            if (numberFiles > 1)
            {
                var sfd = new FolderBrowserDialog
                {
                    ShowNewFolderButton = true,
                    SelectedPath = lastFileDownloadFolder,
                    Description = Language.GetLang("LANG_SELECT_DOWNLOAD_FOLDER")
                };

                if (sfd.ShowDialog() != DialogResult.OK) return;
                // The folder is stored before the overwrite question, so declining still keeps it
                // for the next time.
                lastFileDownloadFolder = sfd.SelectedPath;
                // One question covers all name clashes in the folder. Declining cancels the whole
                // batch, not just the clashing files.
                if (files.Any(file => System.IO.File.Exists(Path.Combine(sfd.SelectedPath, file.Name))))
                {
                    if (System.Windows.MessageBox.Show(Language.GetLang("LANG_WARNING_DOWNLOAD_OVERWRITE_FILES"), string.Empty,
                            MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) return;

                }
                var dialog = new FileProgressDialog(scope.Views.DialogOwner);
                dialog.Title = Language.GetLang("LANG_DOWNLOADING");
                // The progress range is the sum of the compressed sizes of all files.
                int totalFileSize = files.Sum(file => file.CompressedSize);
                var manager = new FileDownloadManager(preferences, dialog);
                dialog.SetUpDialogWith(() =>
                {
                    foreach (var file in files)
                    {
                        // Title changes go through the dialog's Dispatcher so they run on the
                        // dialog's thread.
                        dialog.Dispatcher.Invoke(() => dialog.Title = Language.GetLang("LANG_DOWNLOADING_FILE").Replace("%1", file.Name)
                            .Replace("%2", Infrastructure.Utils.FormatByteSize(file.Size)));
                        var fileName = Path.Combine(sfd.SelectedPath, file.Name);
                        // The first failed download ends the loop and reports false; files already
                        // written stay in the folder.
                        if (!manager.Download(file.Id, TableForFile(file), fileName))
                            return false;

                    }
                    return true;

                }, () => { }, totalFileSize);

                dialog.Show();

            }
        }


        public void DownloadFile(File file, Mediator scope)
        {
            // OverwritePrompt makes the save dialog itself ask before replacing a file, so this
            // path needs no clash check like DownloadFiles.
            var sfd = new SaveFileDialog
            {
                OverwritePrompt = true,
                FileName = file.Name,
                DefaultExt = file.Type
            };

            if (sfd.ShowDialog() != DialogResult.OK) return;
            var fileName = sfd.FileName;
            var dialog = new FileProgressDialog(scope.Views.DialogOwner);
            dialog.Title = Language.GetLang("LANG_DOWNLOADING_FILE").Replace("%1", file.Name)
                .Replace("%2", Infrastructure.Utils.FormatByteSize(file.Size));
            var manager = new FileDownloadManager(preferences, dialog);
            dialog.SetUpDialogWith(() => manager.Download(file.Id, TableForFile(file), fileName), () => { }, file.CompressedSize);
            dialog.Show();
        }


        internal static File PrepareSaveFile(File file, FileData fileData)
        {
            // Only a new ProjectFile is converted; anything else is returned unchanged. Links are
            // checked in the order articles, occurrences, products, systems, and only the first
            // non-empty kind is used. A file linked to both articles and products therefore
            // becomes an ArticleFile.
            if (file.IsNew && file is ProjectFile)
            {
                if (fileData.Articles.Any())
                {
                    var articleFile = new ArticleFile();
                    articleFile.CopyFrom(file);
                    fileData.Articles.ForEach(article => articleFile.Articles.Add(article));
                    file = articleFile;
                }
                else if (fileData.Occurrences.Any())
                {
                    var occurrenceFile = new OccurrenceFile();
                    occurrenceFile.CopyFrom(file);
                    fileData.Occurrences.ForEach(occurrence => occurrenceFile.Occurrences.Add(occurrence));
                    file = occurrenceFile;
                }
                else if (fileData.Products.Any())
                {
                    var productFile = new ProductFile();
                    productFile.CopyFrom(file);
                    fileData.Products.ForEach(product => productFile.Products.Add(product));
                    file = productFile;
                }
                else if (fileData.Systems.Any())
                {
                    var systemFile = new SystemFile();
                    systemFile.CopyFrom(file);
                    fileData.Systems.ForEach(system => systemFile.Systems.Add(system));
                    file = systemFile;
                }
            }
            return file;
        }

        private static string TableForFile(File fileobject)
        {
            // The runtime type decides the table, so the subtypes built by PrepareSaveFile are
            // looked up by their own type rather than as File.
            return FilePersisterService.GetTableNameFor(fileobject.GetType());
        }

        private void AddFile(File file, Mediator scope, ISqlExecuter executer, IProject project)
        {
            var viewModel = new FileDialogViewModel(new FileDialogView(scope.Views.DialogOwner),
                file, scope, preferences, executer, project);
            // Cancelling the modal dialog leaves the panel, focus and selection as they were.
            if (!DialogHelper.ShowModalDialog(viewModel.View, viewModel))
                return;


            scope.Views.Show(typeof(FilePanelViewModel));
            scope.For<File>().Selection.Set(file);
            scope.For<FileWithContext>().Selection.Clear();
            scope.Focus.Set<FilePanelViewModel>();
        }

        private bool AddManyFiles(IReadOnlyCollection<File> files, Mediator scope, IFileProgress fileProgress, IUiThreadMarshaller marshal)
        {
            File lastFileAdded = null;
            foreach (var file in files)
            {
                var fileData = new FileData(file);
                fileData.Path = file.TempPath;
                fileData.Size = file.Size;
                // AddFiles has already set Size. The disk is read again only when the stored value
                // is zero, such as for an empty file.
                if (fileData.Size == 0)
                {
                    fileData.Size = (int)new System.IO.FileInfo(fileData.Path).Length;
                }
                // The next line reads lastFileAdded, which is assigned inside this marshalled
                // call, so that call must have finished before the next line runs.
                marshal.MarshallMethod(() => lastFileAdded = PrepareSaveFile(file, fileData), DispatcherPriority.Send);
                var filePersister = new FilePersisterService(lastFileAdded, fileData, preferences);
                // A failed storage upload skips the database save and the Add notification and
                // stops the batch as failed.
                if (filePersister.SaveFileToStorage(fileProgress))
                {
                    lastFileAdded = filePersister.SaveToDb();
                    // The notification carries the saved file returned by SaveToDb.
                    marshal.MarshallMethod(() => { scope.For<File>().Add.Fire(new[] { lastFileAdded }); }, DispatcherPriority.Send);
                }
                else
                {
                    return false;
                }
            }
            // True only when every file was both uploaded and saved to the database.
            return true;
        }
    }
}
