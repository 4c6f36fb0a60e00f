/*
 * Downloads classified project files to disk as a folder tree that mirrors the classification
 * hierarchy. ExecuteCore picks one of three paths from the current selections: the first selected
 * classification with its descendants, the uncategorized files alone, or every root classification
 * followed by the uncategorized files. Each path asks for a target folder through
 * SelectDownloadFolder. The classification paths then build a parent-to-children map from all
 * classifications and recurse through CreateFolderAndDownloadDocuments, which creates one folder
 * per classification and hands its files to the file service. The last chosen folder is kept on
 * the instance and preselected in the next dialog.
 */
using System.Windows.Forms;

namespace Desktop.Common.FileClassifications.Commands
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Desktop.Common.Commands;
    using Domain;
    using Domain.Services.Files;
    using Files;
    using Frontend.Infrastructure;
    using Frontend.Infrastructure.Notification;
    using Infrastructure;
    using Infrastructure.Extensions;

    public class DownloadFileClassificationDocumentsCommand : DesktopCommand
    {
        private readonly IFileClassificationService fileClassificationService;
        private readonly IFileService fileService;
        private readonly IGenericFileService genericFileService;
        /// <summary>
        /// Built once from the localized resource; its raw Format text, with no arguments applied,
        /// becomes the name of the uncategorized folder.
        /// </summary>
        private readonly FormattableString uncategorizedFolderName;
        private string lastDownloadFolder;

        public DownloadFileClassificationDocumentsCommand(
            Mediator scope,
            IFileClassificationService fileClassificationService,
            IFileService fileService,
            IGenericFileService genericFileService)
            : base(scope)
        {
            this.fileClassificationService = fileClassificationService;
            this.fileService = fileService;
            this.genericFileService = genericFileService;
            this.uncategorizedFolderName = Languages.Language.Get("LANG_UNCATEGORIZED");

            // CanExecuteCore is re-evaluated whenever any of the three selections it reads
            // changes, so the command's enabled state follows them.
            this.RefreshCanExecuteWhenSelectionChange<ProjectEntity>();
            this.RefreshCanExecuteWhenSelectionChange<FileClassification>();
            this.RefreshCanExecuteWhenSelectionChange<UncategorizedFileClassification>();
        }

        public override string Title => Languages.Language.GetLang("LANG_DOWNLOAD_FILE_CLASSIFICATION_DOCUMENTS");

        protected override bool CanExecuteCore(object parameter)
        {
            return this.Scope.For<ProjectEntity>().Selection.Any() || this.Scope.For<FileClassification>().Selection.Any() || this.Scope.For<UncategorizedFileClassification>().Selection.Any();
        }

        protected override void ExecuteCore(object parameter)
        {
            // A selected classification takes precedence over a selected uncategorized node, and
            // only the first selected classification is used; with neither selected, everything is
            // downloaded.
            var classification = this.Scope.For<FileClassification>().Selection.Get().FirstOrDefault();

            if (classification != null)
            {
                this.DownloadClassificationDocuments(classification);
                return;
            }

            if (this.Scope.For<UncategorizedFileClassification>().Selection.Get().FirstOrDefault() != null)
            {
                this.DownloadUncategorizedDocuments();
                return;
            }

            this.DownloadAllDocuments();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No permission is required to run this command.
            return EmptyPermissionChecks;
        }

        private void DownloadAllDocuments()
        {
            var downloadFolder = this.SelectDownloadFolder();

            if (downloadFolder == null)
            {
                return;
            }

            this.lastDownloadFolder = downloadFolder;

            var childClassificationMap = this.GetChildClassificationMap();
            // An empty map means no classifications exist, and the method returns before the
            // uncategorized files are downloaded as well.
            if (!childClassificationMap.Any())
            {
                return;
            }

            // Roots are the classifications whose ParentId is 0, the key under which
            // GetChildClassificationMap groups them; each root becomes a top-level folder under
            // the chosen folder.
            childClassificationMap[0].ForEach(classification => this.CreateFolderAndDownloadDocuments(classification, downloadFolder, childClassificationMap));

            // Uncategorized files go into their own folder beside the root folders, reusing the
            // folder already chosen instead of prompting again.
            this.DownloadUncategorizedDocuments(downloadFolder);
        }

        private void DownloadClassificationDocuments(FileClassification classification)
        {
            var downloadFolder = this.SelectDownloadFolder();

            if (downloadFolder == null)
            {
                return;
            }

            this.lastDownloadFolder = downloadFolder;

            // The whole map is built here too, so that subfolders of the selected classification
            // can be found at any depth.
            var childClassificationMap = this.GetChildClassificationMap();

            this.CreateFolderAndDownloadDocuments(classification, downloadFolder, childClassificationMap);
        }

        private void DownloadUncategorizedDocuments(string downloadFolder = null)
        {
            // A null folder means the call came from ExecuteCore and the user is asked for one;
            // DownloadAllDocuments passes the folder it already chose.
            if (downloadFolder == null)
            {
                downloadFolder = this.SelectDownloadFolder();

                if (downloadFolder == null)
                {
                    return;
                }

                this.lastDownloadFolder = downloadFolder;
            }

            var classificationPath = Path.Combine(downloadFolder, this.uncategorizedFolderName.Format);
            Directory.CreateDirectory(classificationPath);
            var files = this.genericFileService.GetUncategorizedFiles(Enumerable.Empty<Infrastructure.ORM.Attribute.AttributeDefinition>()).ToList();

            this.fileService.DownloadFiles(files, classificationPath);
        }

        private void CreateFolderAndDownloadDocuments(FileClassification classification, string basePath, Dictionary<int, IList<FileClassification>> childClassificationMap)
        {
            // Classification names may contain characters that are not allowed in paths, so they
            // are turned into valid file names first.
            var folderName = FileSystemHelper.GetValidFileName(classification.Name);
            var classificationPath = Path.Combine(basePath, folderName);

            Directory.CreateDirectory(classificationPath);
            this.DownloadDocumentsForClassification(classification, classificationPath);

            // Leaf classifications have no map entry. Example: for A (Id 1) with child B (Id 2),
            // files of A go to base\A and files of B to base\A\B, visited depth-first.
            if (childClassificationMap.ContainsKey(classification.Id))
            {
                childClassificationMap[classification.Id].ForEach(childClassification => this.CreateFolderAndDownloadDocuments(childClassification, classificationPath, childClassificationMap));
            }
        }

        private void DownloadDocumentsForClassification(FileClassification classification, string downloadFolderPath)
        {
            var files = this.fileClassificationService.GetAllFilesFor(classification, Enumerable.Empty<Infrastructure.ORM.Attribute.AttributeDefinition>()).ToList();

            this.fileService.DownloadFiles(files, downloadFolderPath);
        }

        /// <summary>
        /// Groups all classifications by ParentId in the order GetAll returns them. Example: Ids 1
        /// (ParentId 0), 2 and 3 (both ParentId 1) give {0: [1], 1: [2, 3]}.
        /// </summary>
        private Dictionary<int, IList<FileClassification>> GetChildClassificationMap()
        {
            var allFileClassification = this.fileClassificationService.GetAll().ToList();

            var childClassificationMap = new Dictionary<int, IList<FileClassification>>();

            foreach (var classification in allFileClassification)
            {
                IList<FileClassification> childClassifications;

                if (childClassificationMap.ContainsKey(classification.ParentId))
                {
                    childClassifications = childClassificationMap[classification.ParentId];
                }
                else
                {
                    childClassifications = new List<FileClassification>();
                    childClassificationMap.Add(classification.ParentId, childClassifications);
                }

                childClassifications.Add(classification);
            }

            return childClassificationMap;
        }

        private string SelectDownloadFolder()
        {
            FolderBrowserDialog fbd = new()
            {
                ShowNewFolderButton = true,
                Description = Languages.Language.GetLang("LANG_SELECT_DOWNLOAD_FOLDER"),
            };

            if (this.lastDownloadFolder != null)
            {
                fbd.SelectedPath = this.lastDownloadFolder;
            }

            var result = fbd.ShowDialog();
            // Only Cancel yields null; any other dialog result returns the selected path, which is
            // also remembered so the next dialog opens there.
            if (result == DialogResult.Cancel)
            {
                return null;
            }

            this.lastDownloadFolder = fbd.SelectedPath;

            return fbd.SelectedPath;
        }
    }
}
