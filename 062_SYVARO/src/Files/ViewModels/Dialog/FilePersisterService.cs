/*
 * Saves an edited file in two stages: content to storage, then the record to the database. The
 * storage stage first moves the record to the table of the kind the edits now describe, when that
 * kind changed. If FileData has a local path, it then uploads that content, reloads the record
 * under the returned id and replaces File with it. The database stage copies description, name,
 * classifications and linked items from FileData onto File and saves it with a persister for its
 * subtype. File changes during these steps, so callers should use the returned value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Infrastructure.FileService;
using Torvoza.Galtenix.ORM;
using Torvoza.Galtenix.Library;
using Infrastructure.ORM.Persistence;
using Infrastructure.Extensions;
using File = Domain.File;

namespace SYVARO.Files.ViewModels.Dialog
{
    public class FilePersisterService
    {
        private readonly FileData fileData;
        private readonly IFileServicePreferences preferences;

        public FilePersisterService(File file, FileData fileData, IFileServicePreferences preferences)
        {
            File = file;
            this.fileData = fileData;
            this.preferences = preferences;
        }

        public File File { get; private set; }

        /// <summary>
        /// Types without an entry, including the base File, map to "file"; for example ProductFile
        /// gives "offered_article_file". The dictionary is rebuilt on each call.
        /// </summary>
        public static string GetTableNameFor(Type type)
        {
            var mapping = new Dictionary<Type, string>()
                          {
                              {typeof (ArticleFile), "article_file"},
                              {typeof (OccurrenceFile), "occurrence_file"},
                              {typeof (ProductFile), "offered_article_file"},
                              {typeof (ProjectFile), "project_file"},
                              {typeof (RoomFile), "room_file"},
                              {typeof (SystemFile), "system_file"}
                          };
            return !mapping.ContainsKey(type) ? "file" : mapping[type];
        }

        public File Save(IFileProgress fileProgress)
        {
            // A failed upload skips the database save, but a table move done at the start of the
            // storage stage is already committed.
            if (!SaveFileToStorage(fileProgress))
                return File;
            return SaveToDb();
        }

        public File SaveToDb()
        {
            // Linked items and classifications are attached first so that the subtype's persister
            // saves them together with the record.
            SetExtraFileData(File);
            File.Description = fileData.Description;
            File.Name = fileData.NameAndExtension;
            // Each branch saves through a persister typed to the subtype, so the record is written
            // for the concrete kind of File.
            if (File is ArticleFile)
            {
                new DbItemPersister<ArticleFile>(null).Save(File as ArticleFile);
            }
            if (File is OccurrenceFile)
            {
                new DbItemPersister<OccurrenceFile>(null).Save(File as OccurrenceFile);
            }
            if (File is ProductFile)
            {
                new DbItemPersister<ProductFile>(null).Save(File as ProductFile);
            }
            if (File is ProjectFile)
            {
                new DbItemPersister<ProjectFile>(null).Save(File as ProjectFile);
            }
            if (File is RoomFile)
            {
                new DbItemPersister<RoomFile>(null).Save(File as RoomFile);
            }
            if (File is SystemFile)
            {
                new DbItemPersister<SystemFile>(null).Save(File as SystemFile);
            }
            return File;
        }

        public bool SaveFileToStorage(IFileProgress fileProgress)
        {
            MoveFileFromProjectTable();

            if (!String.IsNullOrWhiteSpace(fileData.Path)) //Empty string or Null means database file is up to date
            {
                // The upload is given the current id, the edited name and the table of the new
                // kind; an id below 1 signals failure.
                var fileId = new FileUploadManager(preferences, fileProgress).Upload(File.Id, fileData.Name,
                    GetTableNameFor(fileData.CurrentFileType), fileData.Path);

                if (fileId < 1) return false;

                // The reload uses CurrentFileType, which after any move matches the table the
                // record now lives in.
                var reloadedFile = ReloadFile(fileId);

                // The local file's length must fit in an int; Convert.ToInt32 throws
                // OverflowException for files larger than int.MaxValue bytes.
                int size = Convert.ToInt32(new FileInfo(fileData.Path).Length);
                if (fileId > 0)
                {
                    reloadedFile.Id = fileId;
                    reloadedFile.Size = size;
                    reloadedFile.Type = fileData.Path.GetExtensionWithoutPunctuation();
                    reloadedFile.Name = fileData.NameAndExtension;
                    // Clearing Path marks the content as stored, so a repeated save skips the
                    // upload and SizeAsString falls back to the stored Size.
                    fileData.Path = null;
                    File = reloadedFile;
                }
            }
            return true;
        }

        private void MoveFileFromProjectTable()
        {
            // Nothing moves when the kind is unchanged or when a new base File has no row yet. An
            // existing file whose kind changed must be a ProjectFile, otherwise this throws. For
            // example, an existing ProjectFile that gained articles is moved from project_file to
            // article_file.
            if (File.GetType() == fileData.CurrentFileType) return;
            if (File.GetType() == typeof (File) && File.IsNew) return;
            if (!File.IsNew && File.GetType() != typeof (ProjectFile)) throw new InvalidDataException();
            File = RawSQLMoveFile();
        }

        private File ReloadFile(int fileId)
        {
            // Each supported type is read from its own table through a mapper typed to it; an
            // unmatched type throws.
            if (fileData.CurrentFileType == typeof (ArticleFile)) return new DbItemMapperBuilder<ArticleFile>().GetItem(fileId);
            if (fileData.CurrentFileType == typeof (OccurrenceFile)) return new DbItemMapperBuilder<OccurrenceFile>().GetItem(fileId);
            if (fileData.CurrentFileType == typeof (ProductFile)) return new DbItemMapperBuilder<ProductFile>().GetItem(fileId);
            if (fileData.CurrentFileType == typeof (ProjectFile)) return new DbItemMapperBuilder<ProjectFile>().GetItem(fileId);
            if (fileData.CurrentFileType == typeof (RoomFile)) return new DbItemMapperBuilder<RoomFile>().GetItem(fileId);
            if (fileData.CurrentFileType == typeof (SystemFile)) return new DbItemMapperBuilder<SystemFile>().GetItem(fileId);
            throw new InvalidDataException("File is not of any recognized type");
        }

        private void SetExtraFileData(File newFile)
        {
            // The lists are assigned by reference, so File and FileData share the same collection
            // objects afterwards.
            newFile.Classifications = fileData.Classifications;

            if (newFile is ArticleFile)
                ((ArticleFile) newFile).Articles = fileData.Articles;
            if (newFile is OccurrenceFile)
                ((OccurrenceFile) newFile).Occurrences = fileData.Occurrences;
            if (newFile is ProductFile)
                ((ProductFile) newFile).Products = fileData.Products;
            if (newFile is RoomFile)
                ((RoomFile) newFile).Rooms = fileData.Rooms;
            if (newFile is SystemFile)
                ((SystemFile) newFile).Systems = fileData.Systems;
        }

        private File RawSQLMoveFile()
        {
            // Moving means deleting the row from the old type's table and inserting it into the
            // new one under the same file id, in one transaction, then reloading it as the new
            // type. A failed insert rolls the delete back and throws.
            var connection = Torvoza.Galtenix.SQL.cSQLConnection.Current;
            connection.BeginTransaction();
            // The row is deleted from the table of the file's current runtime type, under the
            // transaction just opened.
            CSQLQuery.ExecuteNoneQuery("DELETE FROM " + GetTableNameFor(File.GetType()) + " WHERE fileid = ?", File.Id);

            var tablename = GetTableNameFor(fileData.CurrentFileType);
            // Joins the column names into "fileid, document_name, document_type, size,
            // compressed_size, revision".
            var values = System.Linq.Enumerable.Aggregate(new[]
                                                          {
                                                              "fileid",
                                                              "document_name",
                                                              "document_type",
                                                              "size",
                                                              "compressed_size",
                                                              "revision"
                                                          }
                .ToList(), (s1, s2) => s1 + ", " + s2);
            // The values must stay in the same order as the column list above, since they bind
            // positionally.
            var data = new object[]{File.Id, File.Name, File.Type, File.Size, File.Size, File.Revision}.ToList();
            // One "?" placeholder is generated per value, giving "?, ?, ?, ?, ?, ?" for the six
            // values.
            if (!CSQLQuery.ExecuteNoneQuery(string.Format("INSERT INTO {0}({1}) VALUES ({2})", tablename, values,
                data.Select(x => "?").Aggregate((s1, s2) => s1 + ", " + s2)), data.ToArray()))
            {
                connection.Rollback();
                throw new InvalidDataException(string.Format("Inserting file with Id {0} into table {1} failed.", File.Id, tablename));
            }
            connection.Commit();

            // The reload reads from the table of CurrentFileType, so the returned object already
            // has the new subtype.
            return ReloadFile(File.Id);
        }
    }
}
