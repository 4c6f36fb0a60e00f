/*
 * Drives the pictures pane for the focused Article, Occurrence or Product, or the parent Article
 * of a focused SubArticle. Focus and selection events from the Mediator reach the per-type changed
 * handlers; a single selected entity starts a background metadata load whose completion replaces
 * the shared images list and pushes it to BackForward, Controls and the ImageViewModel preview.
 * Image add, edit and delete events patch that list, and Refresh turns the noSelection and
 * multiSelection flags into four Visibility values. Dropped files are size-checked before Controls
 * gets the bytes.
 */
namespace Desktop.Common.Images.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;

    using Common.Events;
    using Common.Images.Commands;
    using Common.Images.Views;
    using Common.Notification;
    using Common.PaneTitles;
    using Common.ViewModels;

    using Domain;
    using Domain.Services.Image;

    using Frontend.Infrastructure.Images;
    using Frontend.WPF.Dialogs;
    using Frontend.WPF.Multithreading;
    using Frontend.WPF.Services;

    using Infrastructure.Data;
    using Infrastructure.Extensions;

    using Torvoza.Galtenix.Language;

    public class ImagesViewModel : BasePaneViewModel<ImagesView>
    {
        #region Fields

        /// <summary>
        /// Compared with byte lengths; only lengths strictly greater are refused, so exactly
        /// 31457280 bytes passes and 31457281 is rejected.
        /// </summary>
        private const int FilesizeThreshold = 31457280;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IAsyncHelper asyncHelper;
        private readonly IUserPermission userPermissions;

        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// Set by the per-type update methods when more than one container entity is selected.
        /// </summary>
        private bool multiSelection;

        /// <summary>
        /// Starts true so the pane shows its empty state before any load; Refresh recomputes it
        /// from the images list.
        /// </summary>
        private bool noSelection = true;

        /// <summary>
        /// Replaced wholesale by loads and edits, changed in place by adds and deletes, and handed
        /// to BackForward and Controls through SetImages.
        /// </summary>
        private IList<Image> images = new List<Image>();

        /// <summary>
        /// Incremented by each single-entity load; a completion runs only if its captured value
        /// still matches.
        /// </summary>
        private int imageLoadRequest;

        #endregion

        #region Constructors and Destructors

        public ImagesViewModel(
            Mediator scope,
            ISqlExecuter sqlExecuter,
            IUserPermission userPermissions,
            IMessageBoxService messageBoxService,
            IAsyncHelper asyncHelper)
            : base(new ImagesView(), scope)
        {
            this.sqlExecuter = sqlExecuter;
            this.userPermissions = userPermissions;
            this.messageBoxService = messageBoxService;
            this.asyncHelper = asyncHelper;

            // OnFileDropping can cancel a drop by setting CancelEvent; OnFileDropped passes
            // accepted bytes to Controls.
            this.View.FileDropped += this.OnFileDropped;
            this.View.FileDropping += this.OnFileDropping;

            this.BackForward = new BackForwardViewModel(new BackForwardView(), scope);
            // Navigating with back/forward moves the selection in Controls and the preview as
            // well.
            this.BackForward.SelectionChanged += this.OnSelectionChanged;
            this.Controls = new ControlsViewModel(new ControlsView(), scope, sqlExecuter, userPermissions);

            // Image events from anywhere in the scope keep the images list in step with the
            // database.
            this.Scope.For<Image>().Add.After += this.OnImageAddedGlobal;
            this.Scope.For<Image>().Delete.After += this.OnImageDeleted;
            this.Scope.For<Image>().Edit.After += this.OnImageEdited;

            // listen to container changes
            this.Scope.For<Article>().Selection.Changed.After += this.OnArticleChanged;
            this.Scope.For<Article>().Edit.After += this.OnArticleChanged;

            this.Scope.For<Product>().Selection.Changed.After += this.OnProductChanged;
            this.Scope.For<Product>().Edit.After += this.OnProductChanged;
            
            this.Scope.For<Occurrence>().Selection.Changed.After += this.OnOccurrenceChanged;
            this.Scope.For<Occurrence>().Edit.After += this.OnOccurrenceChanged;

            this.ImageViewModel = new ImageViewModel(new ImageView(), scope, asyncHelper, sqlExecuter);
            // OnShown calls the same handler with the current focus, so a pane shown later picks
            // up an existing selection.
            this.Scope.Focus.Changed += this.OnGlobalFocusChanged;
        }

        public ControlsViewModel Controls { get; }

        public ImageViewModel ImageViewModel { get; }

        #endregion

        #region Public Properties

        public BackForwardViewModel BackForward { get; }

        /// <summary>
        /// With one container selected: no images shows the empty-state part, some images shows the
        /// image part; multi-selection collapses both and shows MultiSelectionVisibility instead.
        /// </summary>
        public Visibility NoSelectionVisibility
        {
            get
            {
                if (this.noSelection == false || this.multiSelection)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public Visibility SelectionVisibility
        {
            get
            {
                if (this.noSelection || this.multiSelection)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public Visibility MultiSelectionVisibility
        {
            get
            {
                if (this.multiSelection == false)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public Visibility NoMultiSelectionVisibility
        {
            get
            {
                if (this.multiSelection)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        #endregion

        #region Properties

        protected sealed override string PaneName => Language.GetLang("LANG_PICTURES");

        #endregion

        #region Public Methods and Operators

        public void Unload()
        {
            // Counterpart of the subscriptions made in the constructor, all registered on this
            // scope for this instance.
            this.Scope.RemoveAllHandlersFor(this);
        }

        #endregion

        #region Methods

        protected override ITitleBuilder CreateTitleController()
        {
            // The title is built for a single selection; multi-selection is shown through the
            // visibility properties instead.
            return new PaneNameTypeSelectionAndSearchTitleBuilder(this.PaneName, SupportsMultiSelection.No);
        }

        protected override void Focused()
        {
            // always focused since the information provided is not read only
            this.Scope.Focus.Set(typeof(ImagesViewModel), typeof(Image));
        }

        protected override void OnShown()
        {
            this.OnGlobalFocusChanged(this.Scope.Focus.GetFocusedEntityType(), this.Scope.Focus.GetFocusedPaneViewModelType());
        }

        private void OnFileDropped(byte[] file)
        {
			this.Controls.FileDropped(file);
        }

        private void OnFileDropping(FileDroppingEvent obj)
        {
            // File drops are checked by existence and then by size; other drops are checked only
            // by their stream length.
            if (obj.Type == FileDroppingEventType.File)
            {
                // A dropped folder or a missing path has no length to check and can't be read, so
                // the drop is cancelled, as the image pane does.
                if (obj.Files.Any(@file => !File.Exists(@file)))
                {
                    this.messageBoxService.Show(Language.GetLang("LANG_FILE_NOT_FOUND"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    obj.CancelEvent = true;
                    return;
                }

                // Because of the break only the first oversized file is reported; two large files
                // give one message naming the first.
                foreach (var filePath in obj.Files.Where(@file => new FileInfo(@file).Length > FilesizeThreshold))
                {
                    this.messageBoxService.Show(Language.GetLang("LANG_IMAGE_FILE_TOO_BIG").FormatWith(filePath), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                    obj.CancelEvent = true;
                    break;
                }
            }
            else
            {
                // A stream length equal to the threshold is accepted.
                if (obj.StreamLenght <= FilesizeThreshold)
                {
                    return;
                }

                this.messageBoxService.Show(Language.GetLang("LANG_FILE_TOO_BIG"), Language.GetLang("LANG_ERROR"), MessageBoxButton.OK, MessageBoxImage.Hand);
                obj.CancelEvent = true;
            }
        }

        /// <summary>
        /// Called by BackForward; the images list itself is unchanged, only the selection moves.
        /// </summary>
        private void OnSelectionChanged(Image newSelection)
        {
            // update the back/forward control and the preview
            this.BackForward.SetSelected(newSelection);
            this.Controls.SetSelected(newSelection);
            this.ImageViewModel.SetSelected(newSelection);
            this.Refresh();
        }

        private void OnImageEdited(IList<Image> infos)
        {
            // Metadata is reloaded for the current image's entity, and the current image is found
            // again by id, so First throws if the edit removed it.
            var currentImageId = this.ImageViewModel.CurrentImage.Id;
            this.images = ImageServiceResolver.Instance.GetServiceFor(this.images[0].GetType())
                .SelectImagesMetadata(this.ImageViewModel.CurrentImage.EntityId, this.sqlExecuter, !this.ImageViewModel.CurrentImage.IsReadOnly);

            var currentImage = this.images.First(pic => pic.Id == currentImageId);

            // The preview is updated before reordering and again through SetImage afterwards.
            this.ImageViewModel.SetSelected(currentImage);

            // order by readonly first then by position
            this.images = this.images.Where(x => x.IsReadOnly)
                .Concat(this.images.Where(x => x.IsReadOnly == false).OrderBy(x => x.Position)).ToList();

            this.SetImage(currentImage);

            this.Refresh();
        }

        private void OnImageDeleted(IList<Image> deletedImages)
        {
            deletedImages.ThrowIfNullOrEmpty();
            deletedImages.ThrowIfAnyNulls();

            // if there are no images in the panel just return
            if (this.images.Any() == false)
            {
                return;
            }

            foreach (var deletedInfo in deletedImages)
            {
                // Matching uses IndexOf, so a deleted image must be the same object or compare
                // equal to one held here, else the exception below is thrown.
                var deletedInfoIndex = this.images.IndexOf(deletedInfo);

                Image newImageToShow = null;
                if (deletedInfoIndex < 0)
                {
                    throw new IndexOutOfRangeException(
                        $"Could not found the deleted image(s) in the {this.images.Count} images.");
                }

                // The neighbour is chosen before removal: from [A, B, C], deleting A shows B,
                // deleting C shows B, and deleting the only image shows null.
                if (deletedInfoIndex == 0 && this.images.Count > 1)
                {
                    newImageToShow = this.images[1];
                }
                else if (deletedInfoIndex > 0)
                {
                    newImageToShow = this.images[deletedInfoIndex - 1];
                }

                this.images.Remove(deletedInfo);

                this.BackForward.SetSelected(newImageToShow);
                this.Controls.SetSelected(newImageToShow);
                this.ImageViewModel.SetSelected(newImageToShow);
            }

            // Lists are pushed once after the loop, while the selection was pushed for each
            // deleted image.
            this.BackForward.SetImages(this.images);
            this.Controls.SetImages(this.images);
            this.Refresh();
        }

        private void OnImageAdded(Image info)
        {
            // New images go to the end, regardless of their position, and become selected.
            this.images.Add(info);

            this.SetImage(info);
            this.Refresh();
        }

        private void SetImage(Image info)
        {
            // Update all child views
            this.BackForward.SetImages(this.images);
            this.Controls.SetImages(this.images);

            this.BackForward.SetSelected(info);
            this.Controls.SetSelected(info);

            this.ImageViewModel.SetSelected(info);
        }

        private void OnArticleChanged(IList<Article> entities)
        {
            if (entities.IsNullOrEmpty())
            {
                return;
            }

            // One entity loads its images in the background; several entities skip the query and
            // keep the current images list, updating only title and multi-selection.
            if (entities.Count == 1)
            {
                var entity = entities.First();

                this.LoadImagesThen(
                    () => ImageServiceResolver.Instance.GetServiceFor(entity.GetType())
                        .SelectImagesMetadata(entity.Id, this.sqlExecuter, entity.CanManipulateImage(this.userPermissions)),
                    () => this.UpdateOnArticleChanged(entities));
            }
            else
            {
                this.UpdateOnArticleChanged(entities);
            }
        }

        /// <summary>
        /// Same flow as the Article handler, for Occurrences.
        /// </summary>
        private void OnOccurrenceChanged(IList<Occurrence> entities)
        {
            if (entities.IsNullOrEmpty())
            {
                return;
            }

            if (entities.Count == 1)
            {
                var entity = entities.First();

                this.LoadImagesThen(
                    () => ImageServiceResolver.Instance.GetServiceFor(entity.GetType())
                        .SelectImagesMetadata(entity.Id, this.sqlExecuter, entity.CanManipulateImage(this.userPermissions)),
                    () => this.UpdateOnOccurrenceChanged(entities));
            }
            else
            {
                this.UpdateOnOccurrenceChanged(entities);
            }
        }

        /// <summary>
        /// Same flow as the Article handler, for Products.
        /// </summary>
        private void OnProductChanged(IList<Product> entities)
        {
            if (entities.IsNullOrEmpty())
            {
                return;
            }

            if (entities.Count == 1)
            {
                var entity = entities.First();

                this.LoadImagesThen(
                    () => ImageServiceResolver.Instance.GetServiceFor(entity.GetType())
                        .SelectImagesMetadata(entity.Id, this.sqlExecuter, entity.CanManipulateImage(this.userPermissions)),
                    () => this.UpdateOnProductChanged(entities));
            }
            else
            {
                this.UpdateOnProductChanged(entities);
            }
        }

        /// <summary>
        /// Loads the images' metadata off the UI thread; the completion replaces this.images and
        /// runs update only for the latest load, so an earlier, slower load can't overwrite it.
        /// </summary>
        private void LoadImagesThen(Func<IList<Image>> selectMetadata, Action update)
        {
            // E.g. select A (request 1), then B (request 2): when A's load finishes, 1 differs
            // from 2 and its result is discarded.
            var request = ++this.imageLoadRequest;
            // Written by the background work and read by the completion, which the helper runs
            // after it.
            IList<Image> loaded = null;
            this.asyncHelper.Async(
                this.View,
                () => { loaded = selectMetadata(); },
                () =>
                    {
                        if (request != this.imageLoadRequest)
                        {
                            return;
                        }

                        this.images = loaded;
                        update();
                    });
        }

        private void UpdateOnArticleChanged(IList<Article> entities)
        {
            if (entities.Count == 1)
            {
                // Shows the first image of the freshly loaded list, or null when the entity has
                // none, and binds Controls to the entity for later adds.
                this.SetImage(this.images.FirstOrDefault());

                this.Controls.SetEntity(entities.First());
            }

            this.TitleController.UpdateTitleBasedOn(entities);

            // Set after the title update and before Refresh, which re-raises the visibility
            // properties that read it.
            this.multiSelection = entities.Count > 1;

            this.Refresh();
        }

        private void UpdateOnOccurrenceChanged(IList<Occurrence> entities)
        {
            if (entities.Count == 1)
            {
                this.SetImage(this.images.FirstOrDefault());

                this.Controls.SetEntity(entities.First());
            }

            this.TitleController.UpdateTitleBasedOn(entities);

            this.multiSelection = entities.Count > 1;

            this.Refresh();
        }

        private void UpdateOnProductChanged(IList<Product> entities)
        {
            if (entities.Count == 1)
            {
                this.SetImage(this.images.FirstOrDefault());

                this.Controls.SetEntity(entities.First());
            }

            this.TitleController.UpdateTitleBasedOn(entities);

            this.multiSelection = entities.Count > 1;

            this.Refresh();
        }

        private void Refresh()
        {
            // Recomputed from the list, so a pane whose last image was deleted returns to its
            // empty state.
            this.noSelection = !this.images.Any();

            this.Notify(() => this.MultiSelectionVisibility);
            this.Notify(() => this.NoMultiSelectionVisibility);
            this.Notify(() => this.NoSelectionVisibility);
            this.Notify(() => this.SelectionVisibility);
        }

        /// <summary>
        /// The focused entity type picks the handler; any type not listed clears the pane.
        /// </summary>
        private void OnGlobalFocusChanged(Type focusedEntityType, Type focusedPaneViewModelType)
        {
            if (focusedEntityType == typeof(Article))
            {
                var articles = this.Scope.For<Article>().Selection.Get();
                this.OnArticleChanged(articles.ToList());
            }
            else if (focusedEntityType == typeof(Occurrence))
            {
                var occurrences = this.Scope.For<Occurrence>().Selection.Get();
                this.OnOccurrenceChanged(occurrences.ToList());
            }
            else if (focusedEntityType == typeof(Product))
            {
                var products = this.Scope.For<Product>().Selection.Get();

                this.OnProductChanged(products.ToList());
            }
            else if (focusedEntityType == typeof(Image))
            {
                // Image focus comes from this pane's own Focused override, so the shown images are
                // kept.
                return;
            }
            else if (focusedEntityType == typeof(SubArticle))
            {
                // Each selected SubArticle contributes its Parent, and the result is handled as an
                // Article selection.
                var articles = this.Scope.For<SubArticle>().Selection.Get()
                    .Select(subArticle => subArticle.Parent);

                this.OnArticleChanged(articles.ToList());
            }
            else
            {
                // clear image panel
                this.ClearImagesPane();
            }
        }

        private void ClearImagesPane()
        {
            // An empty list resets the title; Controls loses both selected image and entity, so
            // adds have no target until a new entity is set.
            this.TitleController.UpdateTitleBasedOn(new List<ISupportImage>());
            this.noSelection = true;
            this.Controls.SetSelected(null);
            this.Controls.SetEntity(null);

            this.Notify(() => this.NoSelectionVisibility);
            this.Notify(() => this.SelectionVisibility);

            this.Notify(() => this.ImageViewModel);
        }

        private void OnImageAddedGlobal(IList<Image> images)
        {
            // Without a bound entity, added images can't belong to this pane and are ignored.
            var entityToAddImage = this.Controls.Entity;

            if (entityToAddImage == null)
            {
                return;
            }

            IList<Image> pics = null;

            this.asyncHelper.Async(
                this.View,
                () => { pics = ImageServiceResolver.Instance.GetServiceFor(entityToAddImage.GetType()).SelectImagesMetadata(entityToAddImage.Id, this.sqlExecuter, false); },
                () =>
                    {
                        foreach (var info in images)
                        {
                            // Only added images whose id is in the reloaded list are appended, so
                            // images added for another entity are skipped, and none are appended
                            // if the load returned null.
                            if (pics != null && pics.Any(p => p.Id == info.Id))
                            {
                                this.OnImageAdded(info);
                            }
                        }
                    });
        }
        #endregion
    }
}
