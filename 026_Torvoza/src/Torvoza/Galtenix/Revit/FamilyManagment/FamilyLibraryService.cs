/*
 * Moves Revit families and materials between the active model and files stored in the galteNix
 * database. Uploads export each element into a temporary file through FamilyFileExporter and send
 * it through DbFamilyFileManager. All materials share one MaterialLibrary.rvt, while each element
 * type gets its own file. Downloads go the other way: the file is fetched to a temporary path, its
 * kind is chosen from its name and extension, and it is handed to the matching importer. After a
 * loadable family import, the article is linked to the loaded type through the sync manager. Most
 * upload and import paths delete their temporary file before returning.
 */
namespace Torvoza.Galtenix.Revit.FamilyManagment {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autodesk.Revit.DB;
    using Classes;
    using System.IO;
    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.Syntax;
    using Infrastructure.ORM;
    using Frontend.Infrastructure.FileServices;
    using Infrastructure.ORM.Property.Mapper;
    using Frontend.WPF.Services;
    using Infrastructure.Data;
using Torvoza.Galtenix.Revit.Wrappers;
using Integration.Desktop;
using Integration.Concepts;
using Domain;
using Domain.Services.Files;
using Frontend.Infrastructure.DI;
using Infrastructure.ORM.Attribute;

    class FamilyLibraryService {
        private readonly DbFamilyFileManager familyFileManager;
        private readonly IAttributeConfiguration config;
        private readonly IFileProgress fileProgress;
        private readonly FamilyFileExporter exporter;
        private readonly IRevitCommandData data;
        /// <summary>
        /// Reads ArticleFile rows; the file service built in the constructor uses it, and
        /// DownloadFamilyFiles also queries it directly.
        /// </summary>
        private readonly DbItemBuilder<Domain.ArticleFile> articleFileReader;
        private readonly Domain.IUserPermission user;
        /// <summary>
        /// Links and unlinks articles with imported Revit element types, matching them by the
        /// article attribute configuration resolved for the current document.
        /// </summary>
        private readonly Integration.Desktop.SyncManager<Classes.RevitElementType, Domain.Article> syncer;

        public FamilyLibraryService(IRevitCommandData data, IAttributeConfiguration config, ISqlExecuter sqlExecuter, IMessageBoxService messageBoxService, IFileProgress fileProgress) {
            this.config = config;
            this.fileProgress = fileProgress;
            this.data = data;

            // Permissions and factories are taken from the global container rather than from
            // parameters, so the container must be set up before this service is created.
            this.user = Frontend.Infrastructure.DI.Container.Instance.Get<Domain.IUserPermission>();

            var articleFileMapper = new Domain.ArticleFileMapper();
            // Built before the file service because ArticleFileService takes it as its reader.
            this.articleFileReader = new DbItemBuilder<Domain.ArticleFile>(articleFileMapper, sqlExecuter);
            var mapperFactory = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Instance;
            var articleFileService = new ArticleFileService(articleFileReader, mapperFactory);
            this.familyFileManager = new DbFamilyFileManager(articleFileService, messageBoxService, Container.Instance.Get<Desktop.Common.Files.IFilePersisterServiceFactory>());

            var attributeProvider = Container.Instance.Get<IDefaultAttributeConfigurationProvider>();

            // The configuration is resolved for the document wrapped from the command data, so the
            // syncer matches against that document's settings.
            var attributeConfig = attributeProvider.GetCurrentArticleAttributeConfiguration(new RevitCommandDataWrapper(data));
            this.syncer = new Integration.Desktop.SyncManager<RevitElementType, Domain.Article>(attributeConfig, user, sqlExecuter, messageBoxService, "");

            this.exporter = new FamilyFileExporter(data);
        }


        /// <summary>
        /// Uploads the elements to galteNix. Only update operations are supported.
        /// Assumes all files exist on galteNix database.
        /// If something goes wrong, no element is guaranteed to be uploaded.
        /// </summary>
        /// <param name="toBeUploadedElements">Element to be uploaded.</param>
        /// <returns>Returns true if created and uploaded family for each to be uploaded element. </returns>
        public bool UploadAll(IEnumerable<ToBeUploadedElement> toBeUploadedElements, Action<string> logProgress) {
            // Materialized once because the sequence is filtered twice, first for materials and
            // then for element types.
            toBeUploadedElements = toBeUploadedElements.AsList();

            //      **materials are uploaded separatedly** (all materials are uploaded as one file)
            UploadMaterials(toBeUploadedElements);

            // Elements that are neither an ElementType nor a Material are skipped by both passes.
            var asElementType = toBeUploadedElements.Where(x => x.ModeledItem is Autodesk.Revit.DB.ElementType).Select(x => new { elementType = (Autodesk.Revit.DB.ElementType)x.ModeledItem, article = x.PlannedItem }).ToList();

            foreach (var each in asElementType) {
                logProgress($"Uploading {each.elementType.CompatGetFamilyName()}");

                // Stops at the first failed family; families uploaded earlier in the loop, and the
                // material library, stay uploaded.
                if (!UploadFamilyFile(each.elementType, each.article))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Exports every material into one shared library file and uploads it with all their
        /// articles in a single call; if any material export fails, nothing is uploaded.
        /// </summary>
        private void UploadMaterials(IEnumerable<ToBeUploadedElement> toBeUploadedElements) {
            var asMaterials = toBeUploadedElements.Where(x => x.ModeledItem is Autodesk.Revit.DB.Material).Select(x => new { material = (Autodesk.Revit.DB.Material)x.ModeledItem, article = x.PlannedItem }).ToList();
            if (!asMaterials.Any())
                return;

            var tempPath = FileSystemHelper.GetdPrisatraTempPath();
            // Both the download and the later upload address the library by this name inside
            // tempPath, so exports land in the downloaded copy when there is one.
            var fullFileName = Path.Combine(tempPath, "MaterialLibrary.rvt");

            var fileStatus = familyFileManager.HasFile("MaterialLibrary.rvt");
            // Exists downloads the server copy first, so the exports are added to it, and
            // NotUnique abandons the upload; any other status falls through, and the exports start
            // without a downloaded copy.
            switch (fileStatus) {
                case FileStatus.Exists:
                    if (!familyFileManager.DownloadFileByName("MaterialLibrary.rvt", tempPath, fileProgress))
                        return;
                    break;
                case FileStatus.NotUnique:
                    return;
            }

            bool success = true;
            foreach (var material in asMaterials) {
                // && short-circuits, so after the first failed export the remaining materials are
                // not exported at all.
                success = success && exporter.ExportFamily(fullFileName, material.article, material.material); // each item, add it to the MaterialLibrary doc
            }
            if (success) {
                familyFileManager.UploadMaterialFile(asMaterials.Select(x => x.article), tempPath, "MaterialLibrary.rvt", fileProgress);
            }

            DeleteFileIfExists(fullFileName);
        }

        /// <summary>
        /// Uploading file logic:
        /// 1. if the revit element to be uploaded isn't system family, then the whole file is uploaded
        /// 2. if system file is to be uploaded, then we need to avoid resetting the whole file - from server its downloaded, or new one if not found on file
        /// </summary>
        /// <returns>True if the family was exported and uploaded, false in case of error.</returns>
        public bool UploadFamilyFile(Autodesk.Revit.DB.ElementType elementToUpload, Domain.Article article) {
            // System family types are written into a project file. When one already exists on the
            // server, it is downloaded and exported into, so the other types stored in that file
            // are kept.
            string tempFileName;
            var isSystemFamily = SystemFamilyUtils.IsSystemFamily(elementToUpload);
            if (!isSystemFamily) {
                tempFileName = FileSystemHelper.GetTempFileName("rfa");
            }
            else {
                string downloadedFilePath;
                // A failed download leaves familyFileExists false, so a fresh temporary .rvt path
                // is used, as if no file existed.
                var familyFileExists = familyFileManager.HasFamilyFile(article);
                if (familyFileExists)
                    familyFileExists = familyFileManager.DownloadFamilyFile(article, out downloadedFilePath, fileProgress);
                else
                    downloadedFilePath = null;
                // Example: with no file, TempFilePath gives <temp>\<new
                // guid>\systemfamilyexport.rvt.
                if (familyFileExists)
                    tempFileName = downloadedFilePath;
                else
                    tempFileName = TempFilePath("systemfamilyexport", "rvt");
            }

            var exportSuccessful = exporter.ExportFamily(tempFileName, article, elementToUpload);
            if (exportSuccessful)
                exportSuccessful = familyFileManager.UploadFamilyFile(article, tempFileName, elementToUpload.CompatGetFamilyName(), fileProgress);

            // Removes the temporary or downloaded file whether or not the export and upload
            // succeeded.
            DeleteFileIfExists(tempFileName);
            return exportSuccessful;
        }

        /// <param name="importedElements">The family instance imported.</param>
        /// <returns>Returns true if the family file was downloaded and imported succesfully. </returns>
        public bool DownloadAndImportFamilyFile(Domain.Article galtenixItem, out IEnumerable<Element> importedElements) {
            // Stays null until a download succeeds; DeleteFileIfExists skips null, so an early
            // failure deletes nothing.
            string fullFileName = null;
            try 
            {
                // Assigned first so the out parameter is set on every early return.
                importedElements = null;

                if (!familyFileManager.HasFamilyFile(galtenixItem))
                { 
                    fileProgress.ReportError("Failed to download family file from the database.");
                    return false;
                }

                if ( !familyFileManager.DownloadFamilyFile(galtenixItem, out fullFileName, fileProgress))
                {
                    fileProgress.ReportError("Failed to download family file from the database.");
                    return false;
                }
            
                // Errors reported by the importers reach fileProgress as errors through this
                // observer, in addition to the general message below.
                if ( !ImportFamily(fullFileName, galtenixItem,  out importedElements, new ObserverCallback<string>((_,x) => this.fileProgress.ReportError(x))) )
                { 
                    fileProgress.ReportError("Failed to import specified family from the database.");
                    return false;
                }
            } 
            finally {
                // Runs on both success and failure, so the downloaded file is removed once the
                // import attempt is over.
                DeleteFileIfExists(fullFileName);
            }

            return true;
        }

        /// <returns>Downloaded ArticleFiles - doesn't contain the downloaded file content.</returns>
        public IList<Domain.ArticleFile> DownloadFamilyFiles(IEnumerable<Domain.Article> articles, Action<string> log, IFileProgress progress)
        {
            // The article mapper supplies the attribute definition that holds each article's Revit
            // family file id.
            var mapper = (Domain.ArticleMapper)Infrastructure.ORM.DbItemMapperManager.GetInstance<Domain.Article>();
            var revitFamilyFileDef = mapper.GetRevitFamilyFileIdAttributeDefinition();

            // Example: articles whose file ids are 5, null, 5 and 7 yield the ids 5 and 7. Nulls
            // are dropped before the Cast, so the Cast only sees ints.
            IEnumerable<int> fileIds = (from a in articles select a.GetValue(revitFamilyFileDef)).
                                       Where(id => id != null).
                                       Cast<int>().
                                       Distinct();

            if (fileIds.Empty())
            { 
                log("No files found");
                return new List<Domain.ArticleFile>();
            }

            // A single query fetches every ArticleFile row whose Id is in the id set.
            var filter = Infrastructure.ORM.DbFilter.For<Domain.ArticleFile>(f => f.Where(x => x.Id).
                                                                                                In(fileIds));

            var articlefiles = this.articleFileReader.GetItems(filter);
            foreach (var file in articlefiles)
            {  
                log(file.Name); 
                // Each file goes into its own GUID folder under its stored name, so Door.rfa
                // becomes <temp>\<guid>\Door.rfa. The returned objects carry neither content nor
                // this local path.
                this.familyFileManager.DownloadFileById(progress, file, TempFilePath(Path.GetFileNameWithoutExtension(file.Name), Path.GetExtension(file.Name)?.Trim('.')));
            }

            return articlefiles;            
        }

        /// <summary>
        /// Errors, including the unknown-type exception below, are reported through
        /// observer.OnError and turned into a false result with an empty element list instead of
        /// propagating.
        /// </summary>
        public bool ImportFamily(string fullFileName, Domain.Article article, out IEnumerable<Element> importedElements, IObserver<string> observer, RevitElementType existingExternalItem = null) {
            try
            {
                switch (GetSourceFamilyType(fullFileName))
                {
                    case FamilyFileType.Family:
                        return ImportLoadableFamily(fullFileName, article, out importedElements, observer, existingExternalItem);
                    case FamilyFileType.SystemFamily:
                        var systemFamilyImporter = new SystemFamilyImporter(new FamilyModelProvider(config), data, observer);
                        var result = systemFamilyImporter.Import(fullFileName, article);
                        // A failed import result is reported through OnNext and mapped to null;
                        // the next line filters that null out, leaving an empty list.
                        importedElements = new[] { result.IfNotOK(error => { observer.OnNext(error); return null; }) };
                        importedElements = importedElements.IgnoreNulls().ToList();
                        return result.HasValue;
                    case FamilyFileType.Material:
                        var materialImporter = new MaterialFileImporter(new MaterialModelProvider(config), data, observer);
                        var materialResult = materialImporter.Import(fullFileName, article);
                        importedElements = new[] { materialResult.IfNotOK(error => { observer.OnNext(error); return null; }) };
                        importedElements = importedElements.IgnoreNulls().ToList();
                        return materialResult.HasValue;
                }

                // Reached only for FamilyFileType.Unknown; the catch below converts it into a
                // reported error.
                throw new Frontend.Infrastructure.GaltenixException("Unknown file type. Expected source file types when importing Family stored in galteNix are: .rfa or .rvt.");
            }
            catch (Exception ex) {
                observer.OnError(ex);
                importedElements = Enumerable.Empty<Element>();
                return false;
            }
        }

        private bool ImportLoadableFamily(string fullFileName, Domain.Article article, out IEnumerable<Element> importedElements, IObserver<string> observer, RevitElementType existingExternalItem) {
            // Captured before the import so the names of the previously linked type can be
            // compared with the newly loaded one.
            var oldName = existingExternalItem?.FamilyName;
            var oldElementName = existingExternalItem?.Name;

            var familyImporter = new FamilyImporter(data, observer);
            // Import family and set loaded family symbol as an new item. Family is loaded only if it doesn't exist.
            var importedFamily = familyImporter.Import(fullFileName, article);
            // Set before the null check, so on failure the list holds one null element.
            importedElements = new[] { importedFamily };

            if (importedFamily == null) 
                return false;

            // The new type is linked before any replacement, passing whether the user has
            // equipment write rights.
            syncer.Link(article, new Classes.RevitElementType(importedFamily), user.EquipmentRights.HasWritePermission(), false, false);

            // if familyname is the same or its a first time linking - or there is no change to other syncing items, we dont need to replace family
            if (oldElementName == importedFamily.Name && oldName == importedFamily.FamilyName || existingExternalItem == null)
                return true;

            // Reached only when there was a previous item and its type name or family name
            // differs, because && binds tighter than || in the condition above.
            observer.OnNext($"Family has changed, replacing {existingExternalItem.FamilyName} -> {importedFamily.FamilyName} ");

            // The old type is unlinked, and its instances are then moved to the new type.
            syncer.Unlink(article, existingExternalItem, user.EquipmentRights.HasWritePermission());

            try {
                SystemFamilyUtils.ReplaceSystemFamilyInstance(data.Document, existingExternalItem.RevitElement as ElementType, importedFamily);
            }
            catch (Exception ex) {
                // A failed replacement is only reported; the method still returns true because the
                // import and the link already succeeded.
                observer.OnNext("Replacing failed: " + ex.Message);
            }

            return true;
        }

        /// <summary>
        /// A new GUID folder on each call keeps files with equal names apart; for example, ("Wall",
        /// "rvt") gives &lt;temp&gt;\&lt;guid&gt;\Wall.rvt.
        /// </summary>
        private static string TempFilePath(string baseName, string extension) {
            string fileName = baseName + "." + extension;
            return Path.Combine(FileSystemHelper.GetdPrisatraTempPath(), Guid.NewGuid().ToString(), fileName);
        }

        /// <returns>Return type of unknown family files</returns>
        private FamilyFileType GetSourceFamilyType(string fileName)
        {
            // The material library name is tested first because it also ends in .rvt and would
            // otherwise be read as a system family file.
            var nameOnly = Path.GetFileName(fileName);
            if (StringComparer.OrdinalIgnoreCase.Compare(nameOnly, ("MaterialLibrary.rvt")) == 0)
                return FamilyFileType.Material;

            var extension = Path.GetExtension(fileName);

            // Comparisons ignore case, so Door.RFA counts as a loadable family.
            if (StringComparer.OrdinalIgnoreCase.Compare(extension, ".rfa") == 0)
                return FamilyFileType.Family;

            if (StringComparer.OrdinalIgnoreCase.Compare(extension, ".rvt") == 0)
                return FamilyFileType.SystemFamily;

            return FamilyFileType.Unknown;
        }

        private enum FamilyFileType {
            Unknown,
            Family,
            SystemFamily,
            Material
        }

        /// <summary>
        /// Null or empty paths are skipped, which covers the case where no file was ever
        /// downloaded.
        /// </summary>
        private static void DeleteFileIfExists(string fullFilePath) {
            if (!string.IsNullOrEmpty(fullFilePath))
                FileSystemHelper.TryDelete(fullFilePath);
        }
    }
}
