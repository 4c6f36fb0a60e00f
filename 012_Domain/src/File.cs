/*
 * Base file record shared by the file kinds, holding metadata, classifications and permission
 * hooks. By default read access is denied and the file is read-only. Subclasses widen this through
 * CanBeRead and OnIsReadOnly, while MarkReadOnly forces read-only regardless of them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;

namespace Domain
{
	public class File : DbParametricItem, IPermissionCheck
	{
		/// <summary>
		/// Once MarkReadOnly sets this, nothing here clears it, so the file stays read-only for
		/// every user.
		/// </summary>
		private bool readOnlyOverride = false;

		public File()
		{
			Classifications = new List<FileClassification>();
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string Type { get; set; }
		public string Description { get; set; }
		public int Size { get; set; }
		public int CompressedSize { get; set; }
		public int Revision { get; set; }
		public DateTime Updated { get; set; }
		public GaltenixUser UpdatedBy { get; set; }
		public DateTime Created { get; set; }
		public GaltenixUser CreatedBy { get; set; }
		public IList<FileClassification> Classifications { get; set; }
		public string TempPath { get; set; }
		public string SizeAsString { get { return FileSystemHelper.FormatByteSize(Size); } }
		public string NameWithoutExtension { get { return Path.GetFileNameWithoutExtension(Name); } }

		public virtual bool CanBeRead(IUserPermission user)
		{
			return false;
		}

		public void MarkReadOnly()
		{
			readOnlyOverride = true;
		}

		public virtual bool IsReadOnly(IUserPermission user)
		{
			return readOnlyOverride || OnIsReadOnly(user);
		}

		protected virtual bool OnIsReadOnly(IUserPermission user)
		{
			return true;
		}

		/// <summary>
		/// Copies everything except Id, so the target keeps its own identity. Classifications are
		/// appended to the target's existing ones, so copying from the same source twice adds them
		/// twice.
		/// </summary>
		public void CopyFrom(File sourceFile)
		{
			if(ReferenceEquals(this, sourceFile))
			{
				return;
			}

			Name = sourceFile.Name;
			Type = sourceFile.Type;
			Description = sourceFile.Description;
			Size = sourceFile.Size;
			CompressedSize = sourceFile.CompressedSize;
			Revision = sourceFile.Revision;
			Updated = sourceFile.Updated;
			UpdatedBy = sourceFile.UpdatedBy;
			Created = sourceFile.Created;
			CreatedBy = sourceFile.CreatedBy;
			TempPath = sourceFile.TempPath;

			Classifications.AddRange(sourceFile.Classifications);
		}
	}
}
