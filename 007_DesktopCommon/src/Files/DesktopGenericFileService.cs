/*
 * Supplies the desktop's file screens with per-entity list view models, unlink support, localized
 * file type names and overlay icons. Unlinking starts in UnlinkFiles, which first runs
 * CanUnlinkFiles on the whole batch. It then picks a typed UnlinkFile overload at runtime for each
 * file and context pair. Each overload calls DoUnlink, which edits the file's link list and saves
 * it through a persister, and then fires an edit-after event for the entity. The overlay icon
 * dictionary is built once on first request and the same instance is returned afterwards.
 */
using Desktop.Common.Lists;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.FileServices;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Infrastructure.Extensions;
using Infrastructure.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using ISupportFile = Domain.ISupportFile;

namespace Desktop.Common.Files
{
    internal sealed class DesktopGenericFileService : IDesktopGenericFileService
    {
        /// <summary>
        /// Built on the first GetFileOverlayIcons call rather than at construction, so icons are
        /// not loaded until a caller actually needs them.
        /// </summary>
        private readonly Lazy<IDictionary<Type, ImageSource>> overlayIconLoader;
        private readonly Mediator scope;
        private readonly IUserPermission userPermission;
        /// <summary>
        /// Resolved lazily, so the type service is only created once CanUnlinkFiles reaches its
        /// final per-pair check.
        /// </summary>
        private readonly Lazy<IGenericFileTypeService> genericFileTypeService;
        private readonly IGenericFileService genericFileService;
        private readonly FilePersisterServiceFactory filePersisterServiceFactory;
        private readonly IIconHelper iconHelper;

        public DesktopGenericFileService(Mediator scope, IUserPermission userPermission, Lazy<IGenericFileTypeService> genericFileTypeService, IGenericFileService genericFileService, FilePersisterServiceFactory filePersisterServiceFactory, IIconHelper iconHelper)
        {
            this.scope = scope;
            this.userPermission = userPermission;
            this.genericFileTypeService = genericFileTypeService;
            this.genericFileService = genericFileService;
            this.filePersisterServiceFactory = filePersisterServiceFactory;
            this.iconHelper = iconHelper;
            // The lambda reads this.iconHelper when Value is first accessed, which works because
            // the field is assigned on the line above.
            this.overlayIconLoader = new Lazy<IDictionary<Type, ImageSource>>(() => LoadOverlayIcons(this.iconHelper));
        }

        /// <summary>
        /// Each FileView method below returns an empty list view model when the user may not access
        /// files of that entity type; otherwise it returns a resolved view model with the given
        /// default columns.
        /// </summary>
        public IEntitiesListViewModel<Domain.System> FileViewEntityListViewModelForSystem()
        {
            return CreateEntityListViewModel<Domain.System>(builder =>
            {
                builder.SetDefaultColumn(x => x.Number);
                builder.SetDefaultColumn(x => x.Name);
            });
        }

        public IEntitiesListViewModel<Domain.Article> FileViewEntityListViewModelForArticle()
        {
            return CreateEntityListViewModel<Domain.Article>(builder =>
            {
                builder.SetDefaultColumn(x => x.Number);
                builder.SetDefaultColumn(x => x.Name);
            });
        }

        public IEntitiesListViewModel<Domain.Product> FileViewEntityListViewModelForProduct()
        {
            return CreateEntityListViewModel<Domain.Product>(builder =>
            {
                builder.SetDefaultColumn(x => x.Number);
                builder.SetDefaultColumn(x => x.Name);
            });
        }

        public IEntitiesListViewModel<Domain.Occurrence> FileViewEntityListViewModelForOccurrence()
        {
            return CreateEntityListViewModel<Domain.Occurrence>(builder =>
            {
                // Occurrence columns follow nested paths, showing the article's number and name
                // and the room's function number and name, with the occurrence's own
                // classification number between them.
                builder.SetDefaultColumn(x => x.Article, y => y.Number);
                builder.SetDefaultColumn(x => x.Article, y => y.Name);
                builder.SetDefaultColumn(x => x.ClassificationNumber);
                builder.SetDefaultColumn(x => x.Room, y => y.RoomFunctionNumber);
                builder.SetDefaultColumn(x => x.Room, y => y.Name);
            });
        }

        public IEntitiesListViewModel<Domain.Room> FileViewEntityListViewModelForRoom()
        {
            return CreateEntityListViewModel<Domain.Room>(builder =>
            {
                builder.SetDefaultColumn(x => x.RoomFunctionNumber);
                builder.SetDefaultColumn(x => x.Name);
            });
        }

        public IEntitiesListViewModel<Domain.RoomTemplate> FileViewEntityListViewModelForRoomTemplate()
        {
            return CreateEntityListViewModel<Domain.RoomTemplate>(builder =>
            {
                builder.SetDefaultColumn(x => x.RoomFunctionNumber);
                builder.SetDefaultColumn(x => x.Name);
            });
        }

        public IEntitiesListViewModel<Domain.RoomLevel> FileViewEntityListViewModelForRoomLevel()
        {
            return CreateEntityListViewModel<Domain.RoomLevel>(builder =>
            {
                builder.SetDefaultColumn(x => x.Number);
                builder.SetDefaultColumn(x => x.Name);
            });
        }

        public IEntitiesListViewModel<ProjectEntity> FileViewEntityListViewModelForProject()
        {
            return CreateEntityListViewModel<ProjectEntity>(builder =>
            {
                // Projects are listed by Id, where the other entity types use a number or code
                // column.
                builder.SetDefaultColumn(x => x.Id);
                builder.SetDefaultColumn(x => x.Name);
            });
        }

        public IEntitiesListViewModel<Responsibility> FileViewEntityListViewModelForResponsibility()
        {
            return CreateEntityListViewModel<Responsibility>(builder =>
            {
                builder.SetDefaultColumn(x => x.Code);
                builder.SetDefaultColumn(x => x.Name);
            });
        }

        public bool CanUnlinkFiles(IEnumerable<FileWithContext> filesWithContext)
        {
            // The sequence is materialized so the Any, Any and All calls below do not re-run a
            // lazy query. The reassignment is local, and UnlinkFiles enumerates its own argument
            // again.
            filesWithContext = filesWithContext.AsList();
            // An empty batch cannot be unlinked, so UnlinkFiles changes nothing and returns false.
            if (!filesWithContext.Any())
            {
                return false;
            }

            // A single project or responsibility context blocks the whole batch, even if every
            // other pair could be unlinked.
            if (filesWithContext.Any(fc => fc.FileContext is ProjectEntity || fc.FileContext is Responsibility))
            {
                return false;
            }

            // Every pair must pass the type service's file-for-context check. For example, one
            // mismatched pair in a batch of ten makes the result false for all ten.
            return filesWithContext.All(fileWithContext => this.genericFileTypeService.Value.IsFilefor(fileWithContext.FileContext.GetType(), fileWithContext.File.GetType()));
        }

        /// <summary>
        /// Returns false without touching anything when the batch check fails. It returns true once
        /// the loop completes, even if some overloads only showed a warning and left the link in
        /// place.
        /// </summary>
        public bool UnlinkFiles(IEnumerable<FileWithContext> filesWithContext)
        {
            if (!CanUnlinkFiles(filesWithContext))
            {
                return false;
            }

            foreach (var fileWithContext in filesWithContext)
            {
                try
                {
                    // Using dynamic makes the UnlinkFile overload be chosen at runtime from the
                    // actual file and context types. If no overload matches a pair, a
                    // RuntimeBinderException is raised, and pairs earlier in the loop have already
                    // been processed by then.
                    dynamic itemContext = fileWithContext.FileContext;
                    dynamic file = fileWithContext.File;

                    this.UnlinkFile(file, itemContext);
                }
                catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException ex)
                {
                    // The binder failure is rethrown with both concrete type names in the message,
                    // so the unsupported combination can be identified.
                    throw new InvalidOperationException("Unlinking files of type '" + fileWithContext.File.GetType().Name + "' from entities of type '" + fileWithContext.FileContext.GetType().Name + "' not supported", ex);
                }
            }

            return true;
        }

        /// <summary>
        /// Maps each known file type to a localized label via the language lookup.
        /// </summary>
        public string GetFileTypeName(FileTypes fileType)
        {
            switch (fileType)
            {
                case FileTypes.Article:
                    return Languages.Language.GetLang("LANG_ARTICLE");
                case FileTypes.Occurrence:
                    return Languages.Language.GetLang("LANG_OCCURRENCE");
                case FileTypes.Product:
                    return Languages.Language.GetLang("LANG_PRODUCT");
                case FileTypes.System:
                    return Languages.Language.GetLang("LANG_SYSTEM");
                case FileTypes.Room:
                    return Languages.Language.GetLang("LANG_ROOM");
                case FileTypes.RoomTemplate:
                    return Languages.Language.GetLang("LANG_STANDARD_ROOM");
                case FileTypes.RoomLevel:
                    return Languages.Language.GetLang("LANG_ROOM_FUNCTION");
                case FileTypes.Project:
                    return Languages.Language.GetLang("LANG_PROJECT");
                case FileTypes.Responsibility:
                    return Languages.Language.GetLang("LANG_RESPONSIBILITY");
            }

            // An unknown enum value throws only in debug builds. Release builds fall back to the
            // enum's own name, for example "Project" for a value with that name.
            if (Infrastructure.GaltenixInfo.DebugBuild())
            {
                throw new ArgumentException(String.Format("Unknown filetype {0}", fileType), "fileType");
            }

            return fileType.ToString();
        }

        public IDictionary<Type, ImageSource> GetFileOverlayIcons()
        {
            return this.overlayIconLoader.Value;
        }

        /// <summary>
        /// Unlike the overlay dictionary, this icon is fetched from IconManager anew on every call.
        /// </summary>
        public ImageSource GetReadOnlyOverlay()
        {
            return IconManager.GetCommonImage("LockClosed", "");
        }

        public string GetExtraInfo(Domain.File file)
        {
            // Only a ResponsibilityFile with a responsibility set yields text, its code and name.
            // Any other file type, a missing responsibility or a null file gives an empty string.
            return (file as ResponsibilityFile)?.Responsibility?.CodeAndName ?? string.Empty;
        }

        /// <summary>
        /// Keys are the concrete file types, nine in all, so a lookup with any other runtime type
        /// finds no entry. Each key maps to a black-and-white variant icon.
        /// </summary>
        private static IDictionary<Type, ImageSource> LoadOverlayIcons(IIconHelper iconHelper)
        {
            return new Dictionary<Type, ImageSource>
            {
                {typeof(ArticleFile), iconHelper.GetIcon("ArticleIconBw")},
                {typeof(OccurrenceFile), iconHelper.GetIcon("OccurrenceIconBw")},
                {typeof(ProductFile), iconHelper.GetIcon("ProductIconBw")},
                {typeof(RoomFile), iconHelper.GetIcon("RoomIconBw")},
                {typeof(RoomTemplateFile), iconHelper.GetIcon("RoomTemplateIconBw")},
                {typeof(SystemFile), iconHelper.GetIcon("SystemIconBw")},
                {typeof(RoomLevelFile), iconHelper.GetIcon("ClassificationIconBw")},
                {typeof(ProjectFile), iconHelper.GetIcon("NewProjectIconBw")},
                {typeof(ResponsibilityFile), iconHelper.GetIcon("UserIconBw")}
            };
        }

        /// <summary>
        /// Each UnlinkFile overload works the same way for its entity type. When DoUnlink refuses
        /// to remove the entity, a warning naming the entity and the file is shown and the link
        /// stays.
        /// </summary>
        private void UnlinkFile(ArticleFile articleFile, Article article)
        {
            if (!DoUnlink(articleFile, article, data => data.Articles))
            {
                MessageBox.Show(
                    Languages.Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_ARTICLE", article.NumberAndName, articleFile.Name),
                    string.Empty,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

            // The edit-after event fires for the entity whether the unlink succeeded, was refused
            // or found nothing to remove.
            this.scope.For<Domain.Article>().Edit.After.Fire(new[] { article });
        }

        private void UnlinkFile(OccurrenceFile occurrenceFile, Occurrence occurrence)
        {
            if (!DoUnlink(occurrenceFile, occurrence, data => data.Occurrences))
            {
                MessageBox.Show(
                    Languages.Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_OCCURRENCE", occurrence.Label, occurrenceFile.Name),
                    string.Empty,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

            this.scope.For<Domain.Occurrence>().Edit.After.Fire(new[] { occurrence });
        }

        private void UnlinkFile(ProductFile productFile, Product product)
        {
            if (!DoUnlink(productFile, product, data => data.Products))
            {
                MessageBox.Show(
                    Languages.Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_PRODUCT", product.NumberAndName, productFile.Name),
                    string.Empty,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

            this.scope.For<Domain.Product>().Edit.After.Fire(new[] { product });
        }

        private void UnlinkFile(Domain.SystemFile systemFile, Domain.System system)
        {
            if (!DoUnlink(systemFile, system, data => data.Systems))
            {
                MessageBox.Show(
                    Languages.Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_SYSTEM", system.NumberAndName, systemFile.Name),
                    string.Empty,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

            this.scope.For<Domain.System>().Edit.After.Fire(new[] { system });
        }

        private void UnlinkFile(Domain.RoomFile roomFile, Domain.Room room)
        {
            if (!DoUnlink(roomFile, room, data => data.Rooms))
            {
                MessageBox.Show(
                    Languages.Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_ROOM", room.FunctionNumberAndName, roomFile.Name),
                    string.Empty,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

            this.scope.For<Domain.Room>().Edit.After.Fire(new[] { room });
        }

        private void UnlinkFile(Domain.RoomTemplateFile roomTemplateFile, Domain.RoomTemplate roomTemplate)
        {
            if (!DoUnlink(roomTemplateFile, roomTemplate, data => data.RoomTemplates))
            {
                MessageBox.Show(
                    Languages.Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_ROOM_TEMPLATE", roomTemplate.FunctionNumberAndName, roomTemplateFile.Name),
                    string.Empty,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

            this.scope.For<Domain.RoomTemplate>().Edit.After.Fire(new[] { roomTemplate });
        }

        private void UnlinkFile(Domain.RoomLevelFile roomLevelFile, Domain.RoomLevel roomLevel)
        {
            if (!DoUnlink(roomLevelFile, roomLevel, data => data.RoomLevels))
            {
                MessageBox.Show(
                    Languages.Language.GetLang("LANG_UNABLE_TO_UNLINK_FILES_FROM_ROOM_LEVEL", roomLevel.NameAndNumber, roomLevelFile.Name),
                    string.Empty,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);
            }

            this.scope.For<Domain.RoomLevel>().Edit.After.Fire(new[] { roomLevel });
        }

        /// <summary>
        /// Builds a FileData for the file and uses listGetter to pick the list of linked entities
        /// of one type, such as data.Articles, then edits that list in place.
        /// </summary>
        private bool DoUnlink<TFileEntity, TEntity>(TFileEntity file, TEntity item, Func<FileData, IList<TEntity>> listGetter)
            where TFileEntity : Domain.File
            where TEntity : Infrastructure.ORM.DbParametricItem, ISupportFile
        {
            var filedata = new FileData(file);
            var tList = listGetter(filedata);

            // An entity that is not in the list counts as already unlinked, so the method returns
            // true and nothing is saved.
            if (!tList.Contains(item))
            {
                return true;
            }

            // Refuses to remove the only entry of this list. For example, Articles [A] unlinking A
            // returns false, while [A, B] removes A, saves, and returns true.
            if (tList.Count == 1)
            {
                return false;
            }

            tList.Remove(item);
            // A new persister is created for this file and the modified FileData, so the shortened
            // list is written when Save runs. The save only happens after a real removal.
            this.filePersisterServiceFactory.GetFor(file, filedata).Save(new NoFileProgress());
            return true;
        }

        /// <summary>
        /// Shared by all FileView methods. It checks file access permission for TItem first, so
        /// unauthorized users get an empty model that has no columns configured.
        /// </summary>
        private IEntitiesListViewModel<TItem> CreateEntityListViewModel<TItem>(Action<IColumnBuilder<TItem>> setupColumns)
            where TItem : Infrastructure.ORM.DbParametricItem, ISupportFile, new()
        {
            if (!this.genericFileService.CanAccessFilesFor<TItem>(this.userPermission))
            {
                return new EmptyEntitiesListViewModel<TItem>();
            }

            // The view model is resolved from the global container rather than injected, and the
            // columns are then applied through the caller's setup action.
            var result = Container.Instance.Get<EntitiesListViewModel<TItem>>();
            result.SetupColumns(setupColumns);
            return result;
        }
    }
}
