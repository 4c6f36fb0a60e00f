using System.Collections.Generic;
using System.IO;
using System.Linq;
using Desktop.Common.Files;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.FileServices;
using Frontend.WPF.Services;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Torvoza.Galtenix.Revit.FamilyManagment
{
    /// <summary>
    /// The Revit families kept as item documents in the file service: an item's family file is its
    /// .rfa or .rvt document (as the item mapper's family-file attributes read it); the shared material
    /// library is the item document of that name. Files go up as item documents of their items and
    /// come down into the plug-in's temporary folder.
    /// </summary>
    public class DbFamilyFileManager : IDbFamilyFileManager
    {
        private static readonly string[] FamilyFileTypes = { "rfa", "rvt" };

        private readonly IArticleFileService articleFileService;
        private readonly IMessageBoxService messageBoxService;
        private readonly IFilePersisterServiceFactory filePersisterServiceFactory;

        public DbFamilyFileManager(IArticleFileService articleFileService, IMessageBoxService messageBoxService, IFilePersisterServiceFactory filePersisterServiceFactory)
        {
            this.articleFileService = articleFileService;
            this.messageBoxService = messageBoxService;
            this.filePersisterServiceFactory = filePersisterServiceFactory;
        }

        public bool HasFamilyFile(Article article)
        {
            return GetFamilyFile(article) != null;
        }

        public bool DownloadFamilyFile(Article article, out string filename, IFileProgress fileProgress)
        {
            var familyFile = GetFamilyFile(article);
            filename = familyFile == null ? null : Path.Combine(FileSystemHelper.GetdPrisatraTempPath(), familyFile.Name);
            return familyFile != null && DownloadFileById(fileProgress, familyFile, filename);
        }

        /// <summary>
        /// Replaces the item's family file, or adds one; the stored name keeps the extension of the
        /// uploaded file.
        /// </summary>
        public bool UploadFamilyFile(Article article, string filePath, string filename, IFileProgress fileProgress)
        {
            var name = Path.ChangeExtension(filename, Path.GetExtension(filePath));
            var file = GetFamilyFile(article) ?? articleFileService.Create(name, filePath, new[] { article });
            return Upload(file, filePath, fileProgress);
        }

        /// <summary>
        /// Whether one item document has this name (the material library is found by name).
        /// </summary>
        public FileStatus HasFile(string fileName)
        {
            var count = GetFilesByName(fileName).Count;
            if (count > 1)
                messageBoxService.Warn($"More than one item document is named {fileName}.", fileName);
            return count == 0 ? FileStatus.Missing : count == 1 ? FileStatus.Exists : FileStatus.NotUnique;
        }

        public bool DownloadFileByName(string fileName, string targetFolder, IFileProgress fileProgress)
        {
            var files = GetFilesByName(fileName);
            return files.Count == 1 && DownloadFileById(fileProgress, files[0], Path.Combine(targetFolder, files[0].Name));
        }

        /// <summary>
        /// Uploads the material library (folder + name) as the one document of that name, kept for
        /// every item whose material it holds.
        /// </summary>
        public bool UploadMaterialFile(IEnumerable<Article> articles, string folder, string fileName, IFileProgress fileProgress)
        {
            var path = Path.Combine(folder, fileName);
            var articleList = articles.ToList();
            var existing = GetFilesByName(fileName);
            ArticleFile file;
            if (existing.Count == 1)
            {
                file = existing[0];
                file.Articles.AddRangeUnique(articleList);
            }
            else
            {
                file = articleFileService.Create(fileName, path, articleList);
            }
            return Upload(file, path, fileProgress);
        }

        public bool DownloadFileById(IFileProgress fileProgress, ArticleFile file, string fullFileName)
        {
            var folder = Path.GetDirectoryName(fullFileName);
            if (!string.IsNullOrEmpty(folder))
                Directory.CreateDirectory(folder);
            // The progress range is the transferred (compressed) size.
            fileProgress?.SetProgressRange(file.CompressedSize);
            return new FileDownloadManager(Container.Instance.Get<IFileServicePreferences>(), fileProgress)
                .Download(file.Id, FilePersisterService.GetTableNameFor(typeof(ArticleFile)), fullFileName);
        }

        private ArticleFile GetFamilyFile(Article article)
        {
            return articleFileService.GetFilesFor(article, FileAttributes())
                .FirstOrDefault(file => FamilyFileTypes.Contains(file.Type?.ToLowerInvariant()));
        }

        private IList<ArticleFile> GetFilesByName(string fileName)
        {
            return articleFileService.GetFilesByName(fileName, FileAttributes()).ToList();
        }

        // What a download needs of a document: its name, type and transferred size.
        private static IEnumerable<AttributeDefinition> FileAttributes()
        {
            var mapper = DbItemMapperManager.GetInstance<ArticleFile>();
            return new AttributeDefinition[] { mapper.GetProperty(x => x.Name), mapper.GetProperty(x => x.Type), mapper.GetProperty(x => x.CompressedSize) };
        }

        private bool Upload(ArticleFile file, string filePath, IFileProgress fileProgress)
        {
            var persister = filePersisterServiceFactory.GetFor(file, new FileData(file) { Path = filePath });
            if (!persister.SaveFileToStorage(fileProgress))
                return false;
            persister.SaveToDb();
            return true;
        }
    }
}
