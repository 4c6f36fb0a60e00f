/*
 * Routes file reads, file creation, permission checks and reloads for file-carrying domain
 * entities to per-entity-type services, choosing the target by type through SimpleTypeSwitch or a
 * C# type pattern switch. The per-type services are held as Lazy values and are resolved only when
 * a call reaches their case. Read access goes in two steps: the injected file type service maps an
 * entity type to its file type, and CanReadFilesOfType maps that file type to the user's rights.
 * Edit checks return a predicate that combines the type-level edit rule with a check on the
 * specific entity. Reloads use the ORM builder factory to fetch CreatedBy and UpdatedBy into an
 * existing file instance.
 */
namespace Domain.Services.Files
{
	using global::System;
	using global::System.Collections.Generic;
	using global::System.Linq;
	using Domain;
	using Infrastructure.Helpers;
	using Infrastructure.ORM;
	using Infrastructure.ORM.Attribute;

	public sealed class GenericFileService : IGenericFileService
	{
		/// <summary>
		/// Lazy wrappers delay resolving a per-type service until its .Value is read, so a call
		/// resolves only the service for the entity type it handles.
		/// </summary>
		private readonly Lazy<IArticleFileService> articleFileService;
		private readonly Lazy<ISystemFileService> systemFileService;
		private readonly Lazy<IOccurrenceFileService> occurrenceFileService;
		private readonly Lazy<IProductFileService> productFileService;
		private readonly Lazy<IRoomFileService> roomFileService;
		private readonly Lazy<IRoomTemplateFileService> roomTemplateFileService;
		private readonly Lazy<IRoomLevelFileService> roomLevelFileService;
		private readonly Lazy<IFileClassificationService> fileClassificationService;
		private readonly Lazy<IUncategorizedFilesService> uncategorizedFilesService;
		private readonly Lazy<IProjectFileService> projectFileService;
		private readonly Lazy<IResponsibilityFileService> responsibilityFileService;
		/// <summary>
		/// Used directly, not lazily, because every GetFilesFor on a non-FileClassification entity
		/// needs it for the access check.
		/// </summary>
		private readonly IGenericFileTypeService genericFileTypeService;
		/// <summary>
		/// Source of the ORM builders that Reload uses to refetch a file with its creator and
		/// updater.
		/// </summary>
		private readonly IDbItemBuilderFactory itemMapperBuilderFactory;

		public GenericFileService(
			Lazy<IArticleFileService> articleFileService,
			Lazy<ISystemFileService> systemFileService,
			Lazy<IOccurrenceFileService> occurrenceFileService,
			Lazy<IProductFileService> productFileService,
			Lazy<IRoomFileService> roomFileService,
			Lazy<IRoomTemplateFileService> roomTemplateFileService,
			Lazy<IRoomLevelFileService> roomLevelFileService,
			Lazy<IFileClassificationService> fileClassificationService,
			Lazy<IUncategorizedFilesService> uncategorizedFilesService,
			Lazy<IProjectFileService> projectFileService,
			Lazy<IResponsibilityFileService> responsibilityFileService,
			IGenericFileTypeService genericFileTypeService,
			IDbItemBuilderFactory itemMapperBuilderFactory)
		{
			this.articleFileService = articleFileService;
			this.systemFileService = systemFileService;
			this.occurrenceFileService = occurrenceFileService;
			this.productFileService = productFileService;
			this.roomFileService = roomFileService;
			this.roomTemplateFileService = roomTemplateFileService;
			this.roomLevelFileService = roomLevelFileService;
			this.fileClassificationService = fileClassificationService;
			this.uncategorizedFilesService = uncategorizedFilesService;
			this.projectFileService = projectFileService;
			this.responsibilityFileService = responsibilityFileService;
			this.genericFileTypeService = genericFileTypeService;
			this.itemMapperBuilderFactory = itemMapperBuilderFactory;
		}

		/// <summary>
		/// Dispatch uses the runtime type of entity, not TEntity, so a value passed as ISupportFile
		/// still reaches its concrete case. Example: a Room whose type implements
		/// ISupportFile&lt;RoomFile&gt; is checked against RoomRights read and then handed to the
		/// room file service.
		/// </summary>
		public IEnumerable<File> GetFilesFor<TEntity>(TEntity entity, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad, IUserPermission userPermission) where TEntity : ISupportFile
		{
			// FileClassification skips the rights check. Any other type must map to a file type
			// the user can read; if it does not, the caller gets an empty sequence rather than an
			// error.
			if (entity.GetType() != typeof(FileClassification)
				&& !CanAccessFilesFor(entity.GetType(), userPermission))
			{
				return Enumerable.Empty<File>();
			}

			// Null is replaced with an empty sequence so the per-type services never receive null.
			attributesDefinitionsToLoad = attributesDefinitionsToLoad ?? Enumerable.Empty<AttributeDefinition>();

			// Entity types with no case here reach CaseDefaultFail.
			return new SimpleTypeSwitch<ISupportFile, IEnumerable<File>>()
				.Case((ProjectEntity project) => projectFileService.Value.GetFilesFor(project, attributesDefinitionsToLoad))
				.Case((Article article) => articleFileService.Value.GetFilesFor(article, attributesDefinitionsToLoad))
				.Case((Occurrence occurrence) => occurrenceFileService.Value.GetFilesFor(occurrence, attributesDefinitionsToLoad))
				.Case((Product product) => productFileService.Value.GetFilesFor(product, attributesDefinitionsToLoad))
				.Case((Domain.System system) => systemFileService.Value.GetFilesFor(system, attributesDefinitionsToLoad))
				.Case((Room room) => roomFileService.Value.GetFilesFor(room, attributesDefinitionsToLoad))
				.Case((RoomTemplate roomTemplate) => roomTemplateFileService.Value.GetFilesFor(roomTemplate, attributesDefinitionsToLoad))
				.Case((RoomLevel roomLevel) => roomLevelFileService.Value.GetFilesFor(roomLevel, attributesDefinitionsToLoad))
				.Case((Responsibility responsibility) => responsibilityFileService.Value.GetFilesFor(responsibility, attributesDefinitionsToLoad))
				.Case((FileClassification fileClassification) => fileClassificationService.Value.GetAllFilesFor(fileClassification, attributesDefinitionsToLoad))
				.CaseDefaultFail()
				.Switch(entity);
		}

		/// <summary>
		/// Unlike GetFilesFor, this does no permission check and passes the attribute list through
		/// as given, null included.
		/// </summary>
		public IEnumerable<File> GetUncategorizedFiles(IEnumerable<AttributeDefinition> attributesDefinitionsToLoad)
		{
			return uncategorizedFilesService.Value.GetAllUnCategorizedFiles(attributesDefinitionsToLoad);
		}

		/// <summary>
		/// The created and updated info needs CreatedBy and UpdatedBy. When either is missing, the
		/// file is reloaded in place through the builder of its own type, and the same instance is
		/// returned.
		/// </summary>
		public File ReloadIfRequiredAttributesMissing(File fileEntity)
		{
			// When both references are present, the instance is returned unchanged and the
			// database is not touched.
			if (fileEntity.CreatedBy != null && fileEntity.UpdatedBy != null)
			{
				return fileEntity;
			}

			// Matching the concrete subclass makes Reload run with that type as TFile, so the
			// builder maps that subclass. Any other File, including a subclass not listed here, is
			// reloaded as the base File type.
			switch (fileEntity)
			{
				case ProjectFile file: Reload(file); break;
				case ArticleFile file: Reload(file); break;
				case OccurrenceFile file: Reload(file); break;
				case ProductFile file: Reload(file); break;
				case SystemFile file: Reload(file); break;
				case RoomFile file: Reload(file); break;
				case RoomTemplateFile file: Reload(file); break;
				case RoomLevelFile file: Reload(file); break;
				case ResponsibilityFile file: Reload(file); break;
				default: Reload(fileEntity); break;
			}
			// The builder fills the passed instance, so the caller gets back the same object, now
			// updated.
			return fileEntity;
		}

		/// <summary>
		/// Builds a query for TFile that also loads the UpdatedBy and CreatedBy references, then
		/// writes the result into the given instance instead of creating a new one.
		/// </summary>
		private void Reload<TFile>(TFile file) where TFile : File, new()
		{
			itemMapperBuilderFactory.Get<TFile>().Including(x => x.UpdatedBy).Including(x => x.CreatedBy).Reload(file);
		}

		/// <summary>
		/// The case is picked from the compile-time TSupportFileType, not from the runtime types of
		/// the elements. The sequence is cast with LINQ Cast, which is lazy, so an element of a
		/// non-matching type throws InvalidCastException only when the target service enumerates
		/// it. No permission check is done here.
		/// </summary>
		public File CreateFor<TSupportFileType>(string fileName, string filePath, IEnumerable<TSupportFileType> entities) where TSupportFileType : ISupportFile
		{
			return new SimpleTypeSwitch<File>()
				.Case<ProjectEntity>(() => projectFileService.Value.Create(fileName, filePath, entities.Cast<ProjectEntity>()))
				.Case<Article>(() => articleFileService.Value.Create(fileName, filePath, entities.Cast<Article>()))
				.Case<Occurrence>(() => occurrenceFileService.Value.Create(fileName, filePath, entities.Cast<Occurrence>()))
				.Case<Product>(() => productFileService.Value.Create(fileName, filePath, entities.Cast<Product>()))
				.Case<Domain.System>(() => systemFileService.Value.Create(fileName, filePath, entities.Cast<Domain.System>()))
				.Case<Room>(() => roomFileService.Value.Create(fileName, filePath, entities.Cast<Room>()))
				.Case<RoomTemplate>(() => roomTemplateFileService.Value.Create(fileName, filePath, entities.Cast<RoomTemplate>()))
				.Case<RoomLevel>(() => roomLevelFileService.Value.Create(fileName, filePath, entities.Cast<RoomLevel>()))
				.Case<Responsibility>(() => responsibilityFileService.Value.Create(fileName, filePath, entities.Cast<Responsibility>()))
				.Case<FileClassification>(() => responsibilityFileService.Value.Create(fileName, filePath, entities.Cast<FileClassification>()))
				.CaseDefaultFail()
				.Switch<TSupportFileType>();
		}

		/// <summary>
		/// Convenience overload that forwards typeof(TSupportFileType).
		/// </summary>
		public Func<ISupportFile, bool> CanEditFileFunc<TSupportFileType>(IUserPermission userPermission) where TSupportFileType : ISupportFile
		{
			return CanEditFileFunc(typeof(TSupportFileType), userPermission);
		}

		/// <summary>
		/// The type is resolved once, when the predicate is built. The returned function evaluates
		/// the rights on every call and casts its argument to the entity type chosen here, so
		/// callers must pass entities of supportFileType or the cast throws. The ProjectEntity and
		/// FileClassification predicates ignore their argument. File and unlisted types get a
		/// predicate that is always false. Example: for typeof(Room), calling the predicate with a
		/// room is true only if the user has RoomRights at limited level and that room is not
		/// read-only for the user.
		/// </summary>
		public Func<ISupportFile, bool> CanEditFileFunc(Type supportFileType, IUserPermission userPermission)
		{
			return new SimpleTypeSwitch<Func<ISupportFile, bool>>()
				.Case<ProjectEntity>(() => new Func<ISupportFile, bool>(supportFile => CanEditProjectFile(userPermission)))
				.Case<Article>(() => new Func<ISupportFile, bool>(supportFile => CanEditArticle(userPermission, supportFile)))
				.Case<Occurrence>(() => new Func<ISupportFile, bool>(supportFile => CanEditOccurrenceFile(userPermission, supportFile)))
				.Case<Product>(() => new Func<ISupportFile, bool>(supportFile => CanEditProductFile(userPermission, supportFile)))
				.Case<Domain.System>(() => new Func<ISupportFile, bool>(supportFile => CanEditSystemFile(userPermission, supportFile)))
				.Case<Room>(() => new Func<ISupportFile, bool>(supportFile => CanEditRoomFile(userPermission, supportFile)))
				.Case<RoomTemplate>(() => new Func<ISupportFile, bool>(supportFile => CanEditRoomTemplateFile(userPermission, supportFile)))
				.Case<RoomLevel>(() => new Func<ISupportFile, bool>(supportFile => CanEditRoomLevelFile(userPermission, supportFile)))
				.Case<Responsibility>(() => new Func<ISupportFile, bool>(supportFile => CanEditResponsibilityFile(userPermission, supportFile)))
				.Case<FileClassification>(() => new Func<ISupportFile, bool>(supportFile => CanEditUnassignedFile(userPermission)))
				.Case<File>(() => new Func<ISupportFile, bool>(supportFile => false))
				.CaseDefault(() => new Func<ISupportFile, bool>(supportFile => false))
				.Switch(supportFileType);
		}

		/// <summary>
		/// A type that is not a discovered support-file entity, or that has no single
		/// ISupportFile&lt;&gt; interface, yields no file type, and access is denied.
		/// </summary>
		public bool CanAccessFilesFor(Type entityType, IUserPermission userPermission)
		{
			Type fileType = genericFileTypeService.GetFileTypeFor(entityType);
			if (fileType == null)
			{
				return false;
			}

			return CanReadFilesOfType(fileType, userPermission);
		}

		public bool IsUnassignedFile(Type fileType)
		{
			return GenericFileHelpers.IsUnassignedFile(fileType);
		}

		/// <summary>
		/// Uses the same rule as CanEditUnassignedFile, namely limited equipment rights.
		/// </summary>
		public bool CanCreateUnassignedFiles(IUserPermission userPermission)
		{
			return userPermission.EquipmentRights.HasLimitedPermission();
		}

		/// <summary>
		/// File types not listed here, including the base File, are never readable. Project files
		/// are readable with read rights in any of the system, equipment or room areas. Product
		/// files also accept tender read rights.
		/// </summary>
		public bool CanReadFilesOfType(Type fileType, IUserPermission userPermission)
		{
			return new SimpleTypeSwitch<bool>()
				.Case<ProjectFile>(() => userPermission.SystemRights.HasReadPermission() || userPermission.EquipmentRights.HasReadPermission() || userPermission.RoomRights.HasReadPermission())
				.Case<ArticleFile>(() => userPermission.EquipmentRights.HasReadPermission())
				.Case<OccurrenceFile>(() => userPermission.EquipmentRights.HasReadPermission())
				.Case<ProductFile>(() => userPermission.EquipmentRights.HasReadPermission() || userPermission.TenderRights.HasReadPermission())
				.Case<SystemFile>(() => userPermission.SystemRights.HasReadPermission())
				.Case<RoomFile>(() => userPermission.RoomRights.HasReadPermission())
				.Case<RoomTemplateFile>(() => userPermission.RoomRights.HasReadPermission())
				.Case<RoomLevelFile>(() => userPermission.RoomRights.HasReadPermission())
				.Case<ResponsibilityFile>(() => userPermission.EquipmentRights.HasReadPermission())
				.CaseDefault(() => false)
				.Switch(fileType);
		}

		/// <summary>
		/// The edit rule mixes levels: article and system files require write permission, and most
		/// other equipment and room file types require limited permission. Project files accept
		/// system write, equipment limited or room limited. Product files also accept tender write.
		/// </summary>
		public bool CanEditFilesOfType(Type fileType, IUserPermission userPermission)
		{
			return new SimpleTypeSwitch<bool>()
				.Case<ProjectFile>(() => userPermission.SystemRights.HasWritePermission() || userPermission.EquipmentRights.HasLimitedPermission() || userPermission.RoomRights.HasLimitedPermission())
				.Case<ArticleFile>(() => userPermission.EquipmentRights.HasWritePermission())
				.Case<OccurrenceFile>(() => userPermission.EquipmentRights.HasLimitedPermission())
				.Case<ProductFile>(() => userPermission.EquipmentRights.HasLimitedPermission() || userPermission.TenderRights.HasWritePermission())
				.Case<SystemFile>(() => userPermission.SystemRights.HasWritePermission())
				.Case<RoomFile>(() => userPermission.RoomRights.HasLimitedPermission())
				.Case<RoomTemplateFile>(() => userPermission.RoomRights.HasLimitedPermission())
				.Case<RoomLevelFile>(() => userPermission.RoomRights.HasLimitedPermission())
				.Case<ResponsibilityFile>(() => userPermission.EquipmentRights.HasLimitedPermission())
				.CaseDefault(() => false)
				.Switch(fileType);
		}

		/// <summary>
		/// Project files have no per-entity check, so only the type-level rule applies.
		/// </summary>
		private bool CanEditProjectFile(IUserPermission userPermission)
		{
			return CanEditFilesOfType(typeof(ProjectFile), userPermission);
		}

		/// <summary>
		/// Files under a FileClassification have no per-entity check, only limited equipment
		/// rights.
		/// </summary>
		private bool CanEditUnassignedFile(IUserPermission userPermission)
		{
			return userPermission.EquipmentRights.HasLimitedPermission();
		}

		/// <summary>
		/// This and the per-entity methods below it require both the type-level edit right and that
		/// the specific entity is not read-only for this user. The direct cast throws if the
		/// predicate receives another entity type.
		/// </summary>
		private bool CanEditOccurrenceFile(IUserPermission userPermission, ISupportFile supportFile)
		{
			return CanEditFilesOfType(typeof(OccurrenceFile), userPermission)
				&& !((Occurrence)supportFile).IsReadOnly(userPermission);
		}

		private bool CanEditRoomTemplateFile(IUserPermission userPermission, ISupportFile supportFile)
		{
			return CanEditFilesOfType(typeof(RoomTemplateFile), userPermission)
				&& !((RoomTemplate)supportFile).IsReadOnly(userPermission);
		}

		private bool CanEditRoomFile(IUserPermission userPermission, ISupportFile supportFile)
		{
			return CanEditFilesOfType(typeof(RoomFile), userPermission)
				&& !((Room)supportFile).IsReadOnly(userPermission);
		}

		private bool CanEditRoomLevelFile(IUserPermission userPermission, ISupportFile supportFile)
		{
			return CanEditFilesOfType(typeof(RoomLevelFile), userPermission)
				&& !((RoomLevel)supportFile).IsReadOnly(userPermission);
		}

		private bool CanEditProductFile(IUserPermission userPermission, ISupportFile supportFile)
		{
			return CanEditFilesOfType(typeof(ProductFile), userPermission)
				&& !((Product)supportFile).IsReadOnly(userPermission);
		}

		private bool CanEditSystemFile(IUserPermission userPermission, ISupportFile supportFile)
		{
			return CanEditFilesOfType(typeof(SystemFile), userPermission)
				&& !((Domain.System)supportFile).IsReadOnly(userPermission);
		}

		private bool CanEditArticle(IUserPermission userPermission, ISupportFile supportFile)
		{
			return CanEditFilesOfType(typeof(ArticleFile), userPermission)
				&& !((Article)supportFile).IsReadOnly(userPermission);
		}

		/// <summary>
		/// The type-level edit right is not enough for responsibilities: the user also needs
		/// ReadWrite permission on the code of this specific responsibility.
		/// </summary>
		private bool CanEditResponsibilityFile(IUserPermission userPermission, ISupportFile supportFile)
		{
			var responsibility = (Responsibility)supportFile;
			return CanEditFilesOfType(typeof(ResponsibilityFile), userPermission)
				&& userPermission.HasResponsibilityPermission(responsibility.Code, PermissionLevel.ReadWrite);
		}

		private bool NeedReloadFile(File fileEntity)
		{
			if (fileEntity.CreatedBy == null || fileEntity.UpdatedBy == null)
			{
				return true;
			}

			if (fileEntity as ResponsibilityFile != null && ((ResponsibilityFile)fileEntity).Responsibility == null)
			{
				return true;
			}

			return false;
		}

		private void DoReloadFile<TFileEntityType>(TFileEntityType fileEntity) where TFileEntityType : File, new()
		{
			MakeBuilder<TFileEntityType>()
				.Including(x => x.UpdatedBy)
				.Including(x => x.CreatedBy)
				.Reload(fileEntity);
		}

		private IDbItemBuilder<TEntityType> MakeBuilder<TEntityType>() where TEntityType : DbParametricItem, new()
		{
			return itemMapperBuilderFactory.Get<TEntityType>();
		}
	}
}
