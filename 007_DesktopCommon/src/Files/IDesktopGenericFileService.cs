using Domain;
namespace Desktop.Common.Files
{
	using System.Collections.Generic;
	using System.Windows.Media;
	using Desktop.Common.Lists;

	public interface IDesktopGenericFileService
	{
        /// <summary>
        /// Returns a file view entity list view model for the Entity System.
        /// </summary>
        IEntitiesListViewModel<Domain.System> FileViewEntityListViewModelForSystem();

        /// <summary>
        /// Returns a file view entity list view model for the Entity Article.
        /// </summary>
        IEntitiesListViewModel<Article> FileViewEntityListViewModelForArticle();

        /// <summary>
        /// Returns a file view entity list view model for the Entity Product.
        /// </summary>
        IEntitiesListViewModel<Product> FileViewEntityListViewModelForProduct();

        /// <summary>
        /// Returns a file view entity list view model for the Entity Occurrence.
        /// </summary>
        IEntitiesListViewModel<Occurrence> FileViewEntityListViewModelForOccurrence();

        /// <summary>
        /// Returns a file view entity list view model for the Entity Room.
        /// </summary>
        IEntitiesListViewModel<Room> FileViewEntityListViewModelForRoom();

        /// <summary>
        /// Returns a file view entity list view model for the Entity RoomTemplate.
        /// </summary>
        IEntitiesListViewModel<RoomTemplate> FileViewEntityListViewModelForRoomTemplate();

        /// <summary>
        /// Returns a file view entity list view model for the Entity RoomLevel.
        /// </summary>
        IEntitiesListViewModel<RoomLevel> FileViewEntityListViewModelForRoomLevel();

        /// <summary>
        /// Returns a file view entity list view model for the Entity ProjectEntity.
        /// </summary>
        IEntitiesListViewModel<ProjectEntity> FileViewEntityListViewModelForProject();

        /// <summary>
        /// Returns a file view entity list view model for the Entity Responsibility.
        /// </summary>
        IEntitiesListViewModel<Responsibility> FileViewEntityListViewModelForResponsibility();

		/// <summary>
		/// CanUnlinkFiles checks whether the files can be unlinked from their contexts, and
		/// UnlinkFiles reports whether unlinking succeeded.
		/// </summary>
		bool CanUnlinkFiles(IEnumerable<FileWithContext> filesWithContext);
		bool UnlinkFiles(IEnumerable<FileWithContext> filesWithContext);

		/// <summary>
		/// Display name for a file type.
		/// </summary>
		string GetFileTypeName(FileTypes fileType);

		/// <summary>
		/// Overlay icon per entity type, keyed by System.Type.
		/// </summary>
		IDictionary<System.Type, ImageSource> GetFileOverlayIcons();

		/// <summary>
		/// Overlay image marking read-only files.
		/// </summary>
		ImageSource GetReadOnlyOverlay();

        /// <summary>
        /// Extra text shown for the file.
        /// </summary>
        string GetExtraInfo(File file);
    }
}
