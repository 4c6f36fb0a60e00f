/*
 * Handles file transfers for the desktop client: adding local files, opening a downloaded copy,
 * and downloading one or many files to disk. Each transfer builds a FileProgressDialog and hands
 * it a work delegate that returns whether the transfer succeeded, a follow-up delegate and a byte
 * total, then shows it. Downloads go through FileDownloadManager with a table name derived from
 * the file's runtime type. Adding several files saves each through a persister from
 * IFilePersisterServiceFactory, after PrepareSaveFile turns a new unassigned file into the subtype
 * matching its FileData links. The last chosen multi-file download folder is kept in static state.
 */
namespace Desktop.Common.Files
{
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Utils;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;
using MainViews;
using File = Domain.File;
using MessageBox = System.Windows.MessageBox;

internal class FileService : IFileService
{
    /// <summary>
    /// Shared by every FileService instance; it starts at the user's Documents folder and is
    /// updated only after a folder is confirmed in DownloadFiles(files, scope).
    /// </summary>
    private static string lastFileDownloadFolder = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
    private readonly GetMainWindow getMainWindow;
    private readonly IFilePersisterServiceFactory persisterServiceFactory;
    private readonly IFileServicePreferences preferences;
    private readonly IPerspectiveModule module;

    public FileService(
        GetMainWindow getMainWindow,
        IFilePersisterServiceFactory persisterServiceFactory,
        IFileServicePreferences preferences,
        IPerspectiveModule module)
    {
        this.getMainWindow = getMainWindow;
        this.persisterServiceFactory = persisterServiceFactory;
        this.preferences = preferences;
        this.module = module;
    }

    /// <summary>
    /// Returns false for an empty collection and hands a single file to the interactive AddFile.
    /// For several files it returns true once the progress dialog is shown, not when saving ends.
    /// </summary>
    public bool AddFiles(
        IReadOnlyCollection<File> files,
        Mediator scope)
    {
        // Sizes are read from each TempPath on disk before the count check, so a missing temp file
        // makes FileInfo throw even for a single file.
        foreach (File f in files)
        {
            f.Size = (int)new FileInfo(f.TempPath).Length;
        }

        var fileCount = files.Count;
        if (fileCount <= 0)
        {
            return false;
        }

        if (fileCount == 1)
        {
            return AddFile(files.First(), scope);
        }

        var marshal = new UiThreadMarshaller();
        // The sum of the measured sizes is the progress total; with two files of 100 and 300 bytes
        // it is 400.
        var totalSize = files.Sum(file => file.Size);
        var fileProgress = new FileProgressDialog(getMainWindow());
        // After the batch, the follow-up shows the file panel, clears the FileWithContext
        // selection and focuses the panel.
        fileProgress.SetUpDialogWith(() => AddManyFiles(files, scope,
            fileProgress, marshal), () =>
        {
            module.Views.Show(typeof(FilePanelViewModel));
            scope.For<FileWithContext>().Selection.Clear();
            scope.Focus.Set<FilePanelViewModel>();
        }, totalSize);

        fileProgress.Show();
        return true;
    }

    public void OpenFile(
        File file,
        Mediator scope)
    {
        var tempFile = FileSystemHelper.GetTempFileName(file.Name.GetExtensionWithoutPunctuation());

        // The title placeholders %1 and %2 are replaced by the file name and its formatted Size,
        // while the progress total below uses CompressedSize.
        var fileProgress =
            new FileProgressDialog(getMainWindow())
            {
                Title =
                    Language
                    .GetLang("LANG_DOWNLOADING_FILE")
                    .Replace("%1", file.Name)
                    .Replace(
                        "%2",
                        FileSystemHelper.FormatByteSize(file.Size))
            };
        var manager = new FileDownloadManager(preferences, fileProgress);
        // The process is prepared up front but started only in the follow-up delegate, after the
        // download.
        var p = new Process { StartInfo = { FileName = tempFile } };
        fileProgress.SetUpDialogWith(
            () =>
            {
                var ok = manager.Download(file.Id, TableForFile(file), tempFile);
                if (ok)
                {
                    // TempPath is updated only on success, so a failed download leaves the file
                    // pointing at its previous path.
                    file.TempPath = tempFile;
                }

                return ok;
            },
            () =>
            {
                try
                {
                    // A Win32Exception from Process.Start is shown in a message box with the file
                    // name and the exception text and is not rethrown.
                    p.Start();
                }
                catch (Win32Exception ex)
                {
                    MessageBox.Show(getMainWindow(), string.Format(Language.GetLang("LANG_FAILED_TO_OPEN_FILE"), file.Name) + "\n" + ex.Message, Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            },
            file.CompressedSize);
        fileProgress.Show();
    }

    public void DownloadFiles(
        IList<File> files,
        Mediator scope)
    {
        // One file goes to the save dialog of DownloadFile, several go to a folder choice, and an
        // empty list does nothing.
        var filesCount = files.Count();
        if (filesCount == 1)
        {
            DownloadFile(files.First(), scope);
        }
        else if (filesCount > 1)
        {
            using var sfd = new FolderBrowserDialog
            {
                ShowNewFolderButton = true,
                SelectedPath = lastFileDownloadFolder,
                Description = Language.GetLang("LANG_SELECT_DOWNLOAD_FOLDER")
            };
            if (sfd.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            lastFileDownloadFolder = sfd.SelectedPath;
            // Only the file name part of each stored name is used. One question covers the whole
            // batch when any target already exists, and declining cancels every download.
            if (files.Any(file => global::System.IO.File.Exists(Path.Combine(sfd.SelectedPath, Path.GetFileName(file.Name)))))
            {
                if (MessageBox.Show(Language.GetLang("LANG_WARNING_DOWNLOAD_OVERWRITE_FILES"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            var dialog = new FileProgressDialog(getMainWindow())
            {
                Title = Language.GetLang("LANG_DOWNLOADING")
            };
            var fileSize = files.Sum(file => file.CompressedSize);
            var manager = new FileDownloadManager(preferences, dialog);
            dialog.SetUpDialogWith(() =>
            {
                foreach (var file in files)
                {
                    // The title is set through the dialog's Dispatcher, which runs the assignment
                    // on the thread that owns the dialog and waits for it.
                    dialog.Dispatcher.Invoke(() => dialog.Title = Language.GetLang("LANG_DOWNLOADING_FILE")
                    .Replace("%1", file.Name)
                    .Replace(
                        "%2",
                        FileSystemHelper.FormatByteSize(file.Size))
                    );
                    var path = Path.Combine(sfd.SelectedPath, Path.GetFileName(file.Name));
                    path = FileSystemHelper.MakeUniqueFileName(path);
                    // The first failed download ends the loop with false; files already written
                    // stay on disk with their TempPath updated.
                    if (!manager.Download(file.Id, TableForFile(file), path))
                    {
                        return false;
                    }

                    file.TempPath = path;
                }

                return true;
            }, () => { }, fileSize);

            dialog.Show();
        }
    }

    /// <summary>
    /// Same batch download as above, but into a folder given by the caller: there is no folder
    /// dialog and the remembered folder is not updated. It also runs for any count, including a
    /// single file.
    /// </summary>
    public void DownloadFiles(IList<File> files, string downloadFolderPath)
    {
        if (files.Any(file => global::System.IO.File.Exists(Path.Combine(downloadFolderPath, Path.GetFileName(file.Name)))))
        {
            if (MessageBox.Show(Language.GetLang("LANG_WARNING_DOWNLOAD_OVERWRITE_FILES"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
        }

        var dialog = new FileProgressDialog(getMainWindow())
        {
            Title = Language.GetLang("LANG_DOWNLOADING")
        };
        var fileSize = files.Sum(file => file.CompressedSize);
        var manager = new FileDownloadManager(preferences, dialog);
        dialog.SetUpDialogWith(() =>
        {
            foreach (var file in files)
            {
                dialog.Dispatcher.Invoke(() => dialog.Title = Language.GetLang("LANG_DOWNLOADING_FILE")
                    .Replace("%1", file.Name)
                    .Replace(
                        "%2",
                        FileSystemHelper.FormatByteSize(file.Size)));
                var path = Path.Combine(downloadFolderPath, Path.GetFileName(file.Name));
                path = FileSystemHelper.MakeUniqueFileName(path);
                if (!manager.Download(file.Id, TableForFile(file), path))
                {
                    return false;
                }

                file.TempPath = path;
            }

            return true;
        }, () => { }, fileSize);

        dialog.Show();
    }

    /// <summary>
    /// Lets the user pick a target through a save dialog with OverwritePrompt set, so replacing an
    /// existing file is confirmed there; a cancelled dialog downloads nothing.
    /// </summary>
    public void DownloadFile(
        File file,
        Mediator scope)
    {
        using var browser = new SaveFileDialog
        {
            FileName = file.Name,
            DefaultExt = file.Type,
            OverwritePrompt = true
        };
        if (browser.ShowDialog() != DialogResult.OK)
        {
            return;
        }

        var fileName = browser.FileName;
        var b =
            new FileProgressDialog(getMainWindow());
        b.Title = Language
            .GetLang("LANG_DOWNLOADING_FILE")
            .Replace("%1", file.Name)
            .Replace(
                "%2",
                FileSystemHelper.FormatByteSize(file.Size));
        var manager = new FileDownloadManager(preferences, b);
        b.SetUpDialogWith(() =>
        {
            var ok = manager.Download(file.Id, TableForFile(file), fileName);
            if (ok)
            {
                file.TempPath = fileName;
            }

            return ok;
        }, () =>
        {
        }, file.CompressedSize);

        b.Show();
    }

    /// <summary>
    /// Only a new file that is an unassigned ProjectFile or ResponsibilityFile is converted. The
    /// first non-empty link set in FileData wins, in the order articles, occurrences, products,
    /// systems, rooms, room templates, room levels, projects, responsibility. For example, a new
    /// ProjectFile without projects whose FileData holds two articles and one room becomes an
    /// ArticleFile with both articles, and the room is ignored. Any other file, or one with no
    /// links, is returned as given.
    /// </summary>
    public File PrepareSaveFile(
        File file,
        FileData fileData)
    {
        if (file.IsNew)
        {
            if (IsLegacyNewUnassignedFile(file) || IsNewUnassignedFile(file))
            {
                if (fileData.Articles.Any())
                {
                    var articleFile = new ArticleFile();
                    // CopyFrom fills the new subtype from the original, which this subtype then
                    // replaces.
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
                else if (fileData.Rooms.Any())
                {
                    var roomFile = new RoomFile();
                    roomFile.CopyFrom(file);
                    fileData.Rooms.ForEach(room => roomFile.Rooms.Add(room));
                    file = roomFile;
                }
                else if (fileData.RoomTemplates.Any())
                {
                    var roomTemplateFile = new RoomTemplateFile();
                    roomTemplateFile.CopyFrom(file);
                    fileData.RoomTemplates.ForEach(roomTemplate => roomTemplateFile.RoomTemplates.Add(roomTemplate));
                    file = roomTemplateFile;
                }
                else if (fileData.RoomLevels.Any())
                {
                    var roomLevelFile = new RoomLevelFile();
                    roomLevelFile.CopyFrom(file);
                    fileData.RoomLevels.ForEach(roomLevel => roomLevelFile.RoomLevels.Add(roomLevel));
                    file = roomLevelFile;
                }
                else if (fileData.Projects.Any())
                {
                    var projectFile = new ProjectFile();
                    projectFile.CopyFrom(file);
                    fileData.Projects.ForEach(project => projectFile.Projects.Add(project));
                    file = projectFile;
                }
                else if (fileData.Responsibility != null)
                {
                    var responsibilityFile = new ResponsibilityFile();
                    responsibilityFile.CopyFrom(file);
                    responsibilityFile.Responsibility = fileData.Responsibility;
                    file = responsibilityFile;
                }
            }
        }

        return file;
    }

    /// <summary>
    /// The table is chosen by runtime type, so a file converted by PrepareSaveFile resolves through
    /// its new subtype.
    /// </summary>
    private static string TableForFile(File fileobject)
    {
        return FilePersisterService.GetTableNameFor(fileobject.GetType());
    }

    private bool IsLegacyNewUnassignedFile(File file)
    {
        return file is ProjectFile projectFile
               && !projectFile.Projects.Any();
    }

    private bool IsNewUnassignedFile(File file)
    {
        return file is ResponsibilityFile responsibilityFile
               && responsibilityFile.Responsibility == null;
    }

    /// <summary>
    /// Focuses the file panel for File before the dialog, then shows the panel and selects the file
    /// only if the dialog is accepted. The file is passed by ref, so the selection uses whatever
    /// instance the dialog hands back.
    /// </summary>
    private bool AddFile(
        File file,
        Mediator scope)
    {
        scope.Focus.Set<FilePanelViewModel, File>();
        if (!Events.RequestFileDialog.ShowDialog(scope, this, preferences, ref file))
        {
            return false;
        }

        module.Views.Show(typeof(FilePanelViewModel));
        scope.For<File>().Selection.Set(file);
        scope.For<FileWithContext>().Selection.Clear();
        scope.Focus.Set<FilePanelViewModel>();

        return true;
    }

    /// <summary>
    /// Saves the files one by one. Each is converted by PrepareSaveFile, written to storage with
    /// progress reported to the dialog, and then saved to the database.
    /// </summary>
    private bool AddManyFiles(
        IReadOnlyCollection<File> files,
        Mediator scope, IFileProgress fileProgress, IUiThreadMarshaller marshal)
    {
        File lastFileAdded = null;

        foreach (var file in files)
        {
            var fileData = new FileData(file)
            {
                Path = file.TempPath, Size = file.Size
            };
            // A zero size is measured again from the path on disk.
            if (fileData.Size == 0)
            {
                fileData.Size = (int)new FileInfo(fileData.Path).Length;
            }

            // lastFileAdded is read on the next line, so this relies on the marshalled call having
            // completed before MarshallMethod returns.
            marshal.MarshallMethod(() => { lastFileAdded = PrepareSaveFile(file, fileData); }, DispatcherPriority.Send);

            // The persister is requested for the converted file together with its FileData.
            var persister = persisterServiceFactory.GetFor(lastFileAdded, fileData);
            if (persister.SaveFileToStorage(fileProgress))
            {
                lastFileAdded = persister.SaveToDb();

                // The add event is raised with the saved file, and only when saving succeeded.
                marshal.MarshallMethod(() => scope.For<File>().Add.FireAfter(lastFileAdded), DispatcherPriority.Send);
            }
            else
            {
                // A failed upload stops the batch as failed, so the dialog does not finish as a success.
                return false;
            }
        }

        return true;
    }
}
}
