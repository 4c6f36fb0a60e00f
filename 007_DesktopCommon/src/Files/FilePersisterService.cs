/*
 * Saves a file entity in two phases. The first sends new content to storage, and the second writes
 * the file's metadata to the database. Before uploading, an existing file whose runtime type
 * differs from the chosen file type is moved with raw SQL from its old type table to the new one.
 * Upload and move both replace the File property with a reloaded instance, so callers must read
 * File after saving. Save runs the phases in order and skips the database write when the upload
 * yields no id.
 */
using System;
using System.IO;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.FileServices;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using File = Domain.File;
using GaltenixException = Infrastructure.GaltenixException;

namespace Desktop.Common.Files {
	public class FilePersisterService
	{
		private readonly FileData fileData;
		private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;
		private readonly IFileServicePreferences preferences;
		private readonly ISqlExecuter executer;

		public FilePersisterService(File file, FileData fileData, IDbItemBuilderFactory dbItemMapperBuilderFactory,
			IFileServicePreferences preferences, ISqlExecuter executer)
		{
			File = file;
			this.fileData = fileData;
			this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
			this.preferences = preferences;
			this.executer = executer;
		}

		public File File { get; private set; }

		/// <summary>
		/// Table names come from the mapper registered for the type in the global container.
		/// </summary>
		public static string GetTableNameFor(Type type)
		{
			return Container.Instance.Get<IDbItemMapperFactory>().Get(type).RelationName;
		}

		public File Save(IFileProgress fileProgress)
		{
			// A failed upload returns the current File unsaved, so its metadata is not written.
			var wasUploaded = SaveFileToStorage(fileProgress);
			if (!wasUploaded)
			{
				return File;
			}
			return SaveToDb();
		}

		public File SaveToDb()
		{
			var file = File;
			SetExtraFileData(file);

			file.Description = fileData.Description;
			file.Name = fileData.NameAndExtension;

			// Casting to dynamic makes the generic Save bind to the runtime subclass, so the
			// persister uses that subclass's mapping rather than the base File one.
			Save((dynamic) file);

			return File;
		}

		public bool SaveFileToStorage(IFileProgress fileProgress)
		{
			// The move must come first so the upload below works on a row already in the current
			// type's table.
			MoveFileFromUnasignedFileTable();

			// An empty or whitespace path means there is no new content; the method still returns
			// true and Save goes on to the database write.
			if (!string.IsNullOrWhiteSpace(fileData.Path))
			{
				var uploadManager = new FileUploadManager(preferences, fileProgress);
				var newFileDbId = uploadManager.Upload(File.Id, fileData.Name,
					GetTableNameFor(fileData.CurrentFileType),
					fileData.Path);
				// An id below 1 is treated as a failed upload.
				if (newFileDbId < 1)
				{
					return false;
				}

				var file = ReloadFile(newFileDbId);

				// Convert.ToInt32 throws OverflowException for files longer than int.MaxValue
				// bytes.
				var fileSize = Convert.ToInt32(new FileInfo(fileData.Path).Length);

				if (newFileDbId > 0)
				{
					file.Id = newFileDbId;
					file.Size = fileSize;
					file.Type = fileData.Path.GetExtensionWithoutPunctuation();
					file.Name = fileData.NameAndExtension;
					// Clearing the path means a repeated save won't upload the same content again.
					fileData.Path = null;
					File = file;
				}
			}
			return true;
		}

		private void MoveFileFromUnasignedFileTable()
		{
			// A new file has no row yet, so there is nothing to move.
			if (File.IsNew)
			{
				return;
			}
			if (File.GetType() == fileData.CurrentFileType)
			{
				return;
			}
			if (File.GetType() == typeof(File) && File.IsNew)
			{
				return;
			}

			File = RawSQLMoveFile();
		}

		private File ReloadFile(int fileId)
		{
			// The reload goes through fileData.CurrentFileType, so the file is fetched as the
			// chosen type rather than the static File type.
			return MethodCalls.CallGeneric<FilePersisterService, File>(this, fileData.CurrentFileType, x => x.GetFile<File>(fileId));
		}

		private void SetExtraFileData(File newFile)
		{
			fileData.SyncWith(newFile);
		}

		/// <summary>
		/// Deletes the row from the old type's table, then inserts the same id into the new one, in
		/// one transaction; either step failing rolls the move back and throws.
		/// </summary>
		private File RawSQLMoveFile()
		{
			// The old table is resolved from File's runtime type before the move changes anything.
			var oldTable = GetTableNameFor(File.GetType());
			executer.BeginTransaction();
			if(!executer.Query("DELETE FROM " + oldTable + " WHERE fileid = :fileId").Arg("fileId", File.Id).ExecuteNonQuery())
			{
				executer.Rollback();
				throw new GaltenixException(string.Format("Deleting file with Id {0} from table {1} failed.", File.Id, oldTable));
			}

			var newTable = GetTableNameFor(fileData.CurrentFileType);
			// compressed_size receives the same value as size.
			if(!executer.Query("INSERT INTO " + newTable +  " (fileId, document_name, document_type, size, compressed_size, revision) VALUES (:fileId, :document_name, :document_type, :size, :compressed_size, :revision)")
				.Arg("fileid", File.Id)
				.Arg("document_name", File.Name)
				.Arg("document_type", File.Type)
				.Arg("size", File.Size)
				.Arg("compressed_size", File.Size)
				.Arg("revision", File.Revision)
				.ExecuteNonQuery())
			{
				executer.Rollback();
				throw new GaltenixException(string.Format("Inserting file with current Id {0} into table {1} failed.", File.Id, newTable));
			}
			executer.Commit();

			// Reloading after the commit returns an instance of the new type built from the
			// freshly inserted row.
			var file = ReloadFile(File.Id);
			if (file == null)
			{
				throw new GaltenixException(string.Format("Reloading file with Id {0} failed.", File.Id));
			}
			return file;

		}

		private DbItemPersisterBase<TItem> GetPersister<TItem>() where TItem: DbParametricItem, new()
		{
			return new DbItemPersisterBase<TItem>(DbItemMapperManager.GetInstance<TItem>(), executer);
		}

		private bool Save<TFile>(TFile file) where TFile : File, new()
		{
			return GetPersister<TFile>().Save(file);
		}

		private TFile GetFile<TFile>(int fileId) where TFile : File, new()
		{
			return dbItemMapperBuilderFactory.Get<TFile>().GetItem(fileId);
		}


	}
}
