/*
 * A node in the file classification tree, linking to its parent, children and files; only
 * administrators may edit it.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain
{
	public class FileClassification : DbParametricItem, ISupportFile, IPermissionCheck
	{
		public FileClassification()
		{
			Subclassifications = new List<FileClassification>();
			Files = new List<File>();
		}

		public int Id { get; set; }
		public IList<FileClassification> Subclassifications { get; set; }
		public string Name { get; set; }
		public int Position { get; set; }
		public IList<File> Files { get; set; }
		public int ParentId { get; set; }
		public FileClassification Parent { get; set; }
		public string FullPath { get; set; }
		/// <summary>
		/// Built by walking Parent references, not ParentId. For example, Plans under Drawings
		/// under Docs gives Docs &gt; Drawings &gt; Plans, and an unset Parent ends the chain.
		/// </summary>
		public string FullName {
			get
			{
				return (Parent == null) 
					? Name 
					: Parent.FullName + " > " + Name;
			}
		}

		public bool IsReadOnly (IUserPermission permission)
		{
			return !permission.IsAdmin;
		}
	}
}
