/*
 * Plain data that the file views bind to. FileAddData gathers distinct existing paths as
 * FileOnDisk entries. FileData copies a Domain.File into editable fields plus one list per kind of
 * linkable entity; it lets entities be linked, cleared and validated, and SyncWith writes
 * classifications and links back to a file. FileWithContext pairs a file with the entity it
 * belongs to. In FileData, whichever entity list is non-empty decides the type reported by
 * CurrentFileType, and Clear and validation switch on that type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media;
using Domain;
using Domain.Services.Files;
using Frontend.WPF.Icons;
using Infrastructure;
using Infrastructure.Helpers;
using Languages;

namespace Desktop.Common.Files
{

	public class FileAddData
	{
		private readonly List<FileOnDisk> files = new List<FileOnDisk>();

		public FileAddData()
		{
		}

		/// <summary>
		/// Duplicates are removed first, then null or empty entries and paths with no file on disk
		/// at this moment. For example, {a, a, "", missing} yields one entry for a. Distinct
		/// compares strings ordinally, so paths that differ only in case stay separate. A null
		/// sequence throws.
		/// </summary>
		public FileAddData(IEnumerable<string> files)
		{
			var filesData = files.Distinct()
								 .Where(file => !string.IsNullOrEmpty(file) && System.IO.File.Exists(file))
								 .Select(file => new FileOnDisk(file));
			this.files.AddRange(filesData);
		}

		public IList<FileOnDisk> Files => files;

	}

	public sealed class FileData
	{
		readonly string fileName;
		readonly bool isNew;
		readonly List<Article> articles = new List<Article>();
		readonly List<Occurrence> occurrences = new List<Occurrence>();
		readonly List<Product> products = new List<Product>();
		readonly List<Room> rooms = new List<Room>();
		readonly List<RoomTemplate> roomTemplates = new List<RoomTemplate>();
		readonly List<Domain.System> systems = new List<Domain.System>();
		readonly List<RoomLevel> roomLevels = new List<RoomLevel>();
		readonly List<ProjectEntity> projects = new List<ProjectEntity>();
		/// <summary>
		/// Maps each file subtype to the very list instances the public properties return, so links
		/// added through the properties are seen here. CurrentFileType returns the first non-empty
		/// list in this dictionary's enumeration order. Responsibility has no entry in this map.
		/// </summary>
		readonly Dictionary<Type, IEnumerable<ISupportFile>> relatedItemsLists;

		public FileData(Domain.File file)
		{
			Name                        = file.NameWithoutExtension;
			Description                 = file.Description ?? string.Empty;
			Type                        = file.Type;
			Size                        = file.Size;
			CompressedSize              = file.CompressedSize;
			// ToList gives FileData its own list, and a null collection becomes an empty one, so
			// Classifications is never null after construction.
			Classifications             = file.Classifications != null ? file.Classifications.ToList() : new List<FileClassification>();
			Revision                    = file.Revision;
			fileName                    = file.Name;
			isNew                       = file.IsNew;
			relatedItemsLists = new Dictionary<Type, IEnumerable<ISupportFile>>
								{
									{typeof (ArticleFile), articles}, {typeof (OccurrenceFile), occurrences},
									{typeof (ProductFile), products}, {typeof (SystemFile), systems},
									{typeof (RoomFile), rooms}, {typeof (RoomTemplateFile), roomTemplates},
									{typeof (RoomLevelFile), roomLevels}, {typeof (ProjectFile), projects}
								};

			// Only the list matching the file's runtime type is seeded. A ResponsibilityFile sets
			// Responsibility instead, and any other runtime type reaches CaseDefaultFail.
			new SimpleTypeSwitch()
				.Case<ArticleFile>(() => articles.AddRange(((ArticleFile)file).Articles))
				.Case<OccurrenceFile>(() => occurrences.AddRange(((OccurrenceFile)file).Occurrences))
				.Case<ProductFile>(() => products.AddRange(((ProductFile)file).Products))
				.Case<SystemFile>(() => systems.AddRange(((SystemFile)file).Systems))
				.Case<RoomFile>(() => rooms.AddRange(((RoomFile)file).Rooms))
				.Case<RoomTemplateFile>(() => roomTemplates.AddRange(((RoomTemplateFile)file).RoomTemplates))
				.Case<RoomLevelFile>(() => roomLevels.AddRange(((RoomLevelFile)file).RoomLevels))
				.Case<ProjectFile>(() => projects.AddRange(((ProjectFile)file).Projects))
				.Case<ResponsibilityFile>(() => Responsibility = ((ResponsibilityFile)file).Responsibility)
				.CaseDefaultFail()
				.Switch(file.GetType());
		}

		public int Revision { get; set; }

		public int CompressedSize { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// Not set by the constructor; while it is null the size properties use the stored sizes.
		/// </summary>
		public string Path { get; set; }

		public string Description { get; set; }

		public string Type { get; set; }

		public int Size { get; set; }

		public List<FileClassification>  Classifications { get; set; }

		public List<Article> Articles => articles;

		public List<Occurrence> Occurrences => occurrences;

		public List<Product> Products => products;

		public List<Room> Rooms => rooms;

		public List<RoomTemplate> RoomTemplates => roomTemplates;

		public List<Domain.System> Systems => systems;

		public List<RoomLevel> RoomLevels => roomLevels;

		public List<ProjectEntity> Projects => projects;

		public Responsibility Responsibility { get; set; }

		public string TypeDescription => TypeDescriptionHelper.GetFileTypeDescription(Extension);

		public string NameAndExtension => Name + Extension;

		public string SizeAsString
		{
			get
			{
				// Prefers the size read from Path and falls back to the stored Size when
				// TryGetFileSize gives null.
				var actualSize = FileSystemHelper.TryGetFileSize(Path) ?? Size;
				return FileSystemHelper.FormatByteSize(actualSize);
			}
		}

		public string CompressedSizeAsString
		{
			// Returns the compressed size only while no Path is set; with a Path it returns null.
			get { return Path == null ? FileSystemHelper.FormatByteSize(CompressedSize): null; }
		}

		public Type CurrentFileType
		{
			get 
			{
				// Returns the key of the first list that holds any entity. With no links at all,
				// for example when only Responsibility is set, the helper's unassigned type is
				// returned.
				foreach (var relatedItems in relatedItemsLists)
				{
					if(relatedItems.Value.Any())
					{
						return relatedItems.Key;
					}
				}
				return GenericFileHelpers.UnassignedFileType;
			}
		}

		public ImageSource Icon => DefaultIconLocator.FindIconForFilename(fileName, true);

		/// <summary>
		/// Both branches apply the same link check, so the value does not depend on isNew.
		/// </summary>
		public bool IsValid => isNew ? ValidateNewFile() : ValidateExistingFile();

		public string Extension => System.IO.Path.GetExtension(fileName);

		/// <summary>
		/// Also reads every list, so it is true whenever any single list has an entry, whatever
		/// CurrentFileType reports.
		/// </summary>
		internal bool HaveRelatedEntities => relatedItemsLists.Values.Any(x => x.Any());


		/// <summary>
		/// Empties only the list for CurrentFileType. If several lists hold items, only the first
		/// in dictionary order is cleared and the rest remain.
		/// </summary>
		public void Clear()
		{
			new SimpleTypeSwitch()
				.Case<ArticleFile>(() => articles.Clear())
				.Case<OccurrenceFile>(() => occurrences.Clear())
				.Case<ProductFile>(() => products.Clear())
				.Case<SystemFile>(() => systems.Clear())
				.Case<RoomFile>(() => rooms.Clear())
				.Case<RoomTemplateFile>(() => roomTemplates.Clear())
				.Case<RoomLevelFile>(() => roomLevels.Clear())
				.Case<ProjectFile>(() => projects.Clear())
				.Case<ResponsibilityFile>(() => Responsibility = null)
				.CaseDefaultFail()
				.Switch(CurrentFileType);
		}

		/// <summary>
		/// Supported entities are:
		/// <see cref="Article"/>, <see cref="Occurrence"/>, <see cref="Product"/>, <see cref="Domain.System"/>, <see cref="Room"/>,
		/// <see cref="RoomTemplate"/>, <see cref="RoomLevel"/> and <see cref="ProjectEntity"/>.
		/// </summary>
		public void LinkTo(object entity)
		{
			try
			{
				// The dynamic cast moves overload resolution to run time on the entity's actual
				// type, so a Room, for example, reaches LinkTo(Room).
				LinkTo((dynamic)entity);
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
			{
				const string message = "Linking entities of type '{0} not supported";
				throw new InvalidOperationException(string.Format(message, entity.GetType().Name), ex);
			}
		}

		/// <summary>
		/// Each typed overload adds an entity at most once; Contains uses the entity's Equals, so a
		/// duplicate by that equality is ignored.
		/// </summary>
		public void LinkTo(ProjectEntity entity)
		{
			if (!Projects.Contains(entity))
			{
				Projects.Add(entity);
			}
		}

		public void LinkTo(Article entity)
		{
			if (!Articles.Contains(entity))
			{
				Articles.Add(entity);
			}
        }

		public void LinkTo(Occurrence entity)
		{
			if (!Occurrences.Contains(entity))
			{
				Occurrences.Add(entity);
			}
        }

		public void LinkTo(Product entity)
		{
			if (!Products.Contains(entity))
			{
				Products.Add(entity);
			}
        }

		public void LinkTo(Domain.System entity)
		{
			if (!Systems.Contains(entity))
			{
				Systems.Add(entity);
			}
        }

		public void LinkTo(Room entity)
		{
			if (!Rooms.Contains(entity))
			{
				Rooms.Add(entity);
			}
		}

		public void LinkTo(RoomTemplate entity)
		{
			if (!RoomTemplates.Contains(entity))
			{
				RoomTemplates.Add(entity);
			}
		}

		public void LinkTo(RoomLevel entity)
		{
			if (!RoomLevels.Contains(entity))
			{
				RoomLevels.Add(entity);
			}
		}

		/// <summary>
		/// Only the list matching newFile's runtime type is written, so links held in other lists
		/// are not carried over. Entity lists are copied with ToList, so later edits here do not
		/// reach the lists handed to newFile.
		/// </summary>
		public void SyncWith(Domain.File newFile)
		{
			// Passed as is rather than copied, unlike the entity lists below.
			newFile.Classifications = Classifications;
			new SimpleTypeSwitch()
				.Case<ArticleFile>(() => ((ArticleFile)newFile).Articles = Articles.ToList())
				.Case<OccurrenceFile>(() => ((OccurrenceFile)newFile).Occurrences = Occurrences.ToList())
				.Case<ProductFile>(() => ((ProductFile)newFile).Products = Products.ToList())
				.Case<SystemFile>(() => ((SystemFile)newFile).Systems = Systems.ToList())
				.Case<RoomFile>(() => ((RoomFile)newFile).Rooms = Rooms.ToList())
				.Case<RoomTemplateFile>(() => ((RoomTemplateFile)newFile).RoomTemplates = RoomTemplates.ToList())
				.Case<RoomLevelFile>(() => ((RoomLevelFile)newFile).RoomLevels = RoomLevels.ToList())
				.Case<ProjectFile>(() => ((ProjectFile)newFile).Projects = Projects.ToList())
				.Case<ResponsibilityFile>(() => ((ResponsibilityFile)newFile).Responsibility = Responsibility)
				.CaseDefaultFail()
				.Switch(newFile.GetType());
		}

		/// <summary>
		/// Existing and new files are validated by the same rule.
		/// </summary>
		bool ValidateExistingFile()
		{
			return ValidateRequiredLinks();
		}

		bool ValidateNewFile()
		{
			return ValidateRequiredLinks();
		}

		bool ValidateRequiredLinks()
		{
			// Without links CurrentFileType is the unassigned type, ResponsibilityFile, so such a
			// file, a responsibility file among them, is valid and is kept as unassigned.
			return
				new SimpleTypeSwitch<bool>()
					.Case<ArticleFile>(() => Articles.Any())
					.Case<OccurrenceFile>(() => Occurrences.Any())
					.Case<ProductFile>(() => Products.Any())
					.Case<SystemFile>(() => Systems.Any())
					.Case<RoomFile>(() => Rooms.Any())
					.Case<RoomTemplateFile>(() => RoomTemplates.Any())
					.Case<RoomLevelFile>(() => RoomLevels.Any())
					.Case<ProjectFile>(() => Projects.Any())
					.Case<ResponsibilityFile>(() => true)
					.CaseDefault(() => false)
					.Switch(CurrentFileType);
		}
	}

	public class FileOnDisk
	{
		/// <summary>
		/// Name is the last path segment taken by Path.GetFileName; for example, docs\plan.pdf
		/// gives plan.pdf, and PathAndFileName keeps the full string.
		/// </summary>
		public FileOnDisk(string pathAndFileName)
		{
			Name = Path.GetFileName(pathAndFileName);
			PathAndFileName = pathAndFileName;
		}

		public string Name { get; }

		public string PathAndFileName { get; }
	}

	public class FileWithContext
	{
		/// <summary>
		/// Both values are stored as given, with no null checks.
		/// </summary>
		public FileWithContext(Domain.File file, ISupportFile fileContext)
		{
			File = file;
			FileContext = fileContext;
		}

		public Domain.File File { get; private set; }

		public ISupportFile FileContext { get; private set; }
	}
	
}
