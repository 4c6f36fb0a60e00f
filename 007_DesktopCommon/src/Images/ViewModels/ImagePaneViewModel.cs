/*
 * Drives the image pane for whichever entity type has focus. The constructor builds the toolbar
 * commands and three child view models (back/forward navigation, Controls and the embedded
 * viewer); every selection change is fanned out to all three. Entity selection and edit events
 * load image metadata for a single entity in the background into the shared images list. Image
 * added, edited and deleted events patch that list and pick a new selection. Refresh recomputes
 * noSelection from the list and notifies the visibility properties that switch between the empty,
 * single and multi-selection layouts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using Desktop.Common.Commands;
using Desktop.Common.Events;
using Desktop.Common.Images.Commands;
using Desktop.Common.Images.Services;
using Desktop.Common.Images.Views;
using Desktop.Common.MainViews;
using Desktop.Common.PaneTitles;
using Desktop.Common.Panes;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Domain.Services.Images;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Frontend.WPF.Multithreading;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;

namespace Desktop.Common.Images.ViewModels
{
    public partial class ImagePaneViewModel : BasePaneViewModel<ImagePaneView>
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IUserPermission userPermissions;
        private readonly IAsyncHelper asyncHelper;
        private readonly IMessageBoxService messageBoxService;

        private readonly IDbItemBuilderFactory dbItemMapperBuilderFactory;
        private readonly ITitleGenerationRules titleGenerationRules;
        /// <summary>
        /// Starts true so the empty-pane layout shows until images are loaded; Refresh and
        /// ClearImagesPane keep it in step with the list.
        /// </summary>
        private bool noSelection = true;
        /// <summary>
        /// Set only by UpdateOnEntityChanged, and true when more than one entity is selected.
        /// </summary>
        private bool multiSelection = false;
        /// <summary>
        /// 30 × 1024 × 1024 bytes; a dropped file of 31457281 bytes is refused, and one of exactly
        /// 31457280 bytes is accepted.
        /// </summary>
        private const int FilesizeThreshold = 31457280; //30MB
        /// <summary>
        /// Metadata for the focused entity's images; reassigned by loads and edits, and passed to
        /// BackForward through SetImages.
        /// </summary>
        private IList<Domain.Image> images = new List<Domain.Image>();
        /// <summary>
        /// Incremented once for each single-entity load.
        /// </summary>
        private int imageLoadRequest;

        public ImagePaneViewModel(Mediator scope, ISqlExecuter sqlExecuter, IUserPermission userPermissions,
            IMessageBoxService messageBoxService, IAsyncHelper asyncHelper, IPerspectiveModule currentPerspective,
            IDbItemBuilderFactory dbItemMapperBuilderFactory, IUserPreferenceService userPreferenceService,
            ITitleGenerationRules titleGenerationRules, ICommandFactory commandFactory)
            : base(new ImagePaneView(), scope, currentPerspective)
        {
            this.sqlExecuter = sqlExecuter;
            this.userPermissions = userPermissions;
            this.messageBoxService = messageBoxService;
            this.asyncHelper = asyncHelper;
            this.dbItemMapperBuilderFactory = dbItemMapperBuilderFactory;
            this.titleGenerationRules = titleGenerationRules;
            // Each button's CanExecute runs on a background thread; Refresh re-raises
            // CanExecuteChanged on all of them after every change.
            Buttons = new List<IToolbarButtonViewModel>
            {
                new ToolbarButtonViewModel(scope, commandFactory.Create<AddImageCommandBase>(), "ImageIcon", "AddIcon", CanExecuteThread.Background)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_ADD_IMAGE_TO_ITEM"
                },

                new ToolbarButtonViewModel(scope, commandFactory.Create<DeleteImageCommand>(), "ImageIcon", "RemovePermanentlyIcon", CanExecuteThread.Background)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_DELETE_IMAGE"
                },

                new ToolbarButtonViewModel(scope, commandFactory.Create<DownloadImageCommand>(), "ImageIcon", "ExportIcon", CanExecuteThread.Background)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWNLOAD"
                },

                new ToolbarButtonViewModel(scope, commandFactory.Create<MoveUpImageCommand>(), "ImageIcon", "UpIcon", CanExecuteThread.Background)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_UP"
                },

                new ToolbarButtonViewModel(scope, commandFactory.Create<MoveDownImageCommand>(), "ImageIcon", "DownIcon", CanExecuteThread.Background)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_DOWN"
                },

                new ToolbarButtonViewModel(scope, commandFactory.Create<RotateImageCommand>(), "ImageIcon", "RotateClockWiseIcon", CanExecuteThread.Background)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_ROTATE"
                },

                new ToolbarButtonViewModel(scope, commandFactory.Create<CopyImageCommand>(), "ImageIcon", "CopyIcon", CanExecuteThread.Background)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_COPY"
                },

                new ToolbarButtonViewModel(scope, ShowFullSizeCommand = commandFactory.Create<ShowFullSizeImageCommand>(), "ExpandIcon", "", CanExecuteThread.Background)
                {
                    UseLargeIcon = false,
                    ToolTipConstant = "LANG_TOOLTIP_IMAGE_VIEW_IMAGE_FULLSCREEN"
                }
            };

            // FileDropping checks the size before the drop is accepted; FileDropped then passes
            // the bytes on to Controls.
            View.FileDropped += OnFileDropped;
            View.FileDropping += OnFileDropping;

            BackForward = new BackForwardViewModel(new BackForwardView(), scope);
            Controls = new ControlsViewModel(new ControlsView(), scope, sqlExecuter, userPermissions,
                userPreferenceService, dbItemMapperBuilderFactory);
            EmbeddedImageViewerViewModel = new EmbeddedImageViewerViewModel(new EmbeddedImageViewerView(), scope, asyncHelper,
                sqlExecuter, dbItemMapperBuilderFactory);

            // Double-clicking the embedded image runs the same ShowFullSizeCommand instance that
            // is assigned while building the last toolbar button.
            EmbeddedImageViewerViewModel.View.DoubleClick += OnDoubleClick;

            IsPaneVisible = true;

        }

        #region Commands

        public ShowFullSizeImageCommand ShowFullSizeCommand { get; set; } 

        #endregion

        public ControlsViewModel Controls { get; }

        public EmbeddedImageViewerViewModel EmbeddedImageViewerViewModel { get; }

        public IEnumerable<IToolbarButtonViewModel> Buttons { get; set; }

        public BackForwardViewModel BackForward { get; }

        /// <summary>
        /// When multiSelection is set, only MultiSelectionVisibility is Visible; otherwise exactly
        /// one of NoSelection and Selection is. Hidden rather than Collapsed keeps the layout space
        /// reserved.
        /// </summary>
        public Visibility NoSelectionVisibility => noSelection && !multiSelection ? Visibility.Visible : Visibility.Hidden;
        public Visibility SelectionVisibility => !noSelection && !multiSelection ? Visibility.Visible : Visibility.Hidden;
        public Visibility MultiSelectionVisibility => multiSelection ? Visibility.Visible : Visibility.Hidden;
        public Visibility NoMultiSelectionVisibility => !multiSelection ? Visibility.Visible : Visibility.Hidden;

        protected sealed override string PaneName => Language.GetLang("LANG_PICTURES");

        public void Load()
        {
            OnShown();
        }

        /// <summary>
        /// Asks the scope and the perspective's views to drop the handlers registered for this
        /// instance.
        /// </summary>
        public void Unload()
        {
            Scope.RemoveAllHandlersFor(this);
            CurrentPerspective.Views.RemoveHandlersFor(this);
        }

        /// <summary>
        /// noSelection is derived from the images list alone, while multiSelection is left as
        /// UpdateOnEntityChanged set it.
        /// </summary>
        public void Refresh()
        {
            Buttons.ForEach(b => b.RaiseCanExecuteChanged());

            noSelection = !images.Any();

            Notify(() => MultiSelectionVisibility);
            Notify(() => NoMultiSelectionVisibility);
            Notify(() => NoSelectionVisibility);
            Notify(() => SelectionVisibility);
        }

        public override void OnIsVisibleChanged()
        {
            // Re-runs focus handling with the last entity type recorded by OnEntityChanged.
            if (IsPaneVisible)
                OnGlobalFocusChanged(lastFocusedEntityType);
        }

        /// <summary>
        /// Null until the first entity event; while it is null, IsHandledEntity and IsHandledImage
        /// reject everything.
        /// </summary>
        private Type lastFocusedEntityType;
        protected override ITitleBuilder CreateTitleController()
        {
            return new PaneNameTypeSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.No, titleGenerationRules);
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            Scope.RemoveAllHandlersFor(this);
            
            BackForward.SelectionChanged -= OnSelectionChanged;
        }

        protected override void Focused()
        {
            // Registers this pane as focused, with Domain.Image as the focused entity type.
            Scope.Focus.Set(typeof(ImagePaneViewModel), typeof(Domain.Image));
        }

        protected override void OnShown()
        {
            OnGlobalFocusChanged(Scope.Focus.GetFocusedEntityType());
        }

        private void OnFileDropped(byte[] file)
        {
            Controls.FileDropped(file);
        }

        private void OnDoubleClick()
        {
            ShowFullSizeCommand.Execute(null);
        }

        private void OnFileDropping(FileDroppingEvent obj)
        {
            try
            {
                if (obj.Type == FileDroppingEventType.File)
                {
                    // FileInfo.Length reads each dropped path; only the first oversized file is
                    // reported, then the loop breaks and the drop is cancelled.
                    foreach (var file in obj.Files.Where(file => { return new System.IO.FileInfo(file).Length > FilesizeThreshold;}))
                    {
                        messageBoxService.Stop(Language.GetLang("LANG_IMAGE_FILE_TOO_BIG").FormatWith(file), Language.GetLang("LANG_ERROR"));
                        obj.CancelEvent = true;
                        break;
                    } 
                }
                else
                {
                    // Non-file drops are judged by the stream length the event reports.
                    if(obj.StreamLenght > FilesizeThreshold)
                    {
                        messageBoxService.Stop(Language.GetLang("LANG_FILE_TOO_BIG"), Language.GetLang("LANG_ERROR"));
                        obj.CancelEvent = true;
                    }
                }
            }
            catch (System.IO.FileNotFoundException)
            {
                // FileInfo.Length throws FileNotFoundException for a path that no longer exists;
                // that case also cancels the drop.
                messageBoxService.Stop(Language.GetLang("LANG_FILE_NOT_FOUND"), Language.GetLang("LANG_ERROR"));
                obj.CancelEvent = true;
            }
        }

        private void OnSelectionChanged(Domain.Image newSelection)
        {
            // Each child view model is told about the new image before Refresh re-evaluates the
            // buttons and the layout.
            BackForward.SetSelected(newSelection);
            Controls.SetSelected(newSelection);
            EmbeddedImageViewerViewModel.SetSelected(newSelection);

            Refresh();
        }

        #region Scope
        private void OnImageEdited(IEnumerable<Domain.Image> infos)
        {
            // Ignored unless one of the edited images belongs to the focused entity type.
            if (!IsHandledImage(infos))
                return;

            var id = EmbeddedImageViewerViewModel.CurrentImage.Id;
            // Reloads metadata for the entity that owns the current image. The reloaded list holds
            // new instances, so the selection is found again by Id, and First requires that Id to
            // still be present.
            images = ImageServiceResolver.Instance.GetServiceFor(lastFocusedEntityType, dbItemMapperBuilderFactory).GetImagesMetadataById(EmbeddedImageViewerViewModel.CurrentImage.EntityId, sqlExecuter, !EmbeddedImageViewerViewModel.CurrentImage.IsReadOnly);
            var selectedImage = images.First(pic => pic.Id == id);
            EmbeddedImageViewerViewModel.SetSelected(selectedImage);
            SetImage(selectedImage);
            Refresh();
        }

        private void OnImageDeleted(IEnumerable<Domain.Image> deletedImages)
        {
            // Null input, empty input or input containing a null throws before any state changes.
            deletedImages.ThrowIfNullOrEmpty("deletedImages");
            deletedImages.ThrowIfAnyNulls("deletedImages");

            if (!IsHandledImage(deletedImages))
                return;

            foreach (var info in deletedImages)
            {
                // The neighbour is chosen as follows, with images [A, B, C]: deleting B (index 1)
                // selects A, deleting A (index 0) selects B, and deleting the only image leaves
                // the selection null.
                var index = images.IndexOf(info);
                Domain.Image newSelection = null;
                // An image that is not in the list clears the Image selection and focus and
                // returns at once, leaving BackForward's list untouched.
                if(index < 0)
                {
                    Scope.For<Domain.Image>().Selection.Clear(this);
                    Scope.Focus.Reset();
                    return;
                }

                if (index == 0 && images.Count > 1)
                {
                    newSelection = images[1];
                }
                else if (index > 0)
                {
                    newSelection = images[index - 1];
                }

                images.Remove(info);
                BackForward.SetSelected(newSelection);
                Controls.SetSelected(newSelection);
                EmbeddedImageViewerViewModel.SetSelected(newSelection);
            }

            // BackForward receives the shortened list once, after all deletions.
            BackForward.SetImages(images);
            Refresh();
        }

        private void OnImageAdded(Domain.Image info)
        {
            // New images are appended at the end and become the selection.
            images.Add(info);
            SetImage(info);

            Refresh();
        }

        private void SetImage(Domain.Image info)
        {
            // The list goes to BackForward before the selection; the same image then goes to
            // Controls and to the viewer.
            BackForward.SetImages(images);
            BackForward.SetSelected(info);
            Controls.SetSelected(info);
            EmbeddedImageViewerViewModel.SetSelected(info);
        }

        private void OnEntityChanged<TEntity>(IEnumerable<TEntity> entities) where TEntity : ISupportImage
        {
            // Recorded before any check, so later image events are judged against the most
            // recently signalled entity type, even when this call returns early.
            lastFocusedEntityType = typeof(TEntity);
            
            // Drops default entries, which for reference types are nulls.
            var entityList = entities.Where(e => !Equals(e, default(TEntity))).ToList();

            // lastFocusedEntityType was just set to typeof(TEntity), so only an empty list can be
            // rejected here.
            if (!IsHandledEntity(entityList))
                return;

            if (entityList.Count() == 1)
            {
                var entity = entityList.First();
                // Metadata is fetched in the background; the list replacement and UI update run in
                // the completion callback, unless a later load has started since.
                var request = ++imageLoadRequest;
                IList<Domain.Image> loaded = null;
                asyncHelper.Async(View, () => loaded = ImageUploadServiceResolver.Instance.GetServiceFor(entity.GetType(), dbItemMapperBuilderFactory).GetImagesMetadataByEntity(entity, sqlExecuter, entity.CanManipulateImage(userPermissions)),
                    () =>
                    {
                        // Example: the user selects entity A (request 1) and then B (request 2);
                        // if A's load completes last, 1 != 2 and its result is dropped.
                        if (request != imageLoadRequest)
                            return;
                        images = loaded;
                        UpdateOnEntityChanged((entityList));
                    });
            }
            else
            {
                // With several entities there is no load: the images list keeps its previous
                // contents, and only the title and the multi-selection layout change.
                UpdateOnEntityChanged(entityList);
            }
        }

        private void UpdateOnEntityChanged<TEntity>(IEnumerable<TEntity> entities) where TEntity : ISupportImage
        {
            if (entities.Count() == 1)
            {
                // Selects the first image, or null when the entity has none.
                SetImage(images.FirstOrDefault());
                Controls.SetEntity(entities.First());
            }
            
            TitleController.UpdateSelectionTitleBasedOn(entities);
            multiSelection = entities.Count() > 1;
            Refresh();
        }

        private void SetToScopeSelection<TEntity>() where TEntity : class, ISupportImage
        {
            // Runs the normal entity-change path against whatever TEntity selection the scope
            // holds now.
            var list = Scope.For<TEntity>().Selection.Get();
            OnEntityChanged(list.ToList());
        }

        private void BindSupportImageEntityToScope<TEntity>() where TEntity : class, ISupportImage
        {
            // The same handler serves selection changes and edits, so editing an entity reloads
            // its images.
            Scope.For<TEntity>().Selection.Changed.After += OnEntityChanged;
            Scope.For<TEntity>().Edit.After += OnEntityChanged;
        }

        private void OnGlobalFocusChanged(FocusChangedEventArgs e)
        {
            OnGlobalFocusChanged(e.EntityType);
        }

        private void ClearImagesPane()
        {
            // Resets the title with an empty selection and clears Controls; the images list and
            // the viewer's current image are left as they were.
            TitleController.UpdateSelectionTitleBasedOn(new List<ISupportImage>());

            noSelection = true;
            Controls.SetSelected(null);
            Controls.SetEntity(null);

            Notify(() => NoSelectionVisibility);
            Notify(() => SelectionVisibility);
            Notify(() => EmbeddedImageViewerViewModel);
        }
        
        private void OnImageAddedGlobal(IEnumerable<Domain.Image> imagesAdded)
        {
            // The entity shown in Controls is the one whose metadata is reloaded; with no entity
            // set, nothing happens.
            var entity = Controls.Entity;
            if(entity == null || !IsHandledImage(imagesAdded))
                return;
            
            IList<Domain.Image> fetchedImages = null;
            asyncHelper.Async(View, () => fetchedImages = ImageServiceResolver.Instance.GetServiceFor(lastFocusedEntityType, dbItemMapperBuilderFactory).GetImagesMetadataByEntity(entity, sqlExecuter, true),
                () =>
                {
                    // Each added image is matched by Id in the fresh metadata and appended through
                    // OnImageAdded. Ids that are not found add nothing, and neither does a fetch
                    // that leaves the list null.
                    foreach (var imageAdded in imagesAdded)
                    {
                        var info = fetchedImages?.FirstOrDefault(p => p.Id == imageAdded.Id);
                        if (info != null)
                            OnImageAdded(info);
                    }
                });
        }
        #endregion

        private bool IsHandledEntity<TEntity>(IEnumerable<TEntity> entities) where TEntity : ISupportImage
        {
            // The type match is exact, so a subclass of the focused type is not handled.
            if (!entities.Any() || lastFocusedEntityType == null || typeof(TEntity) != lastFocusedEntityType)
                return false;

            return true;
        }

        private bool IsHandledImage<TImage>(IEnumerable<TImage> images) where TImage : Domain.Image
        {
            if (!images.Any() || lastFocusedEntityType == null)
                return false;

            // Plain Domain.Image instances are skipped. Each distinct subtype maps through the
            // image service to an entity type, and one match with the focused type is enough. A
            // batch holding only plain Domain.Image objects returns false.
            var types = images.Select(i => new {obj = i, type = i.GetType()}).Where(a => a.type != typeof(Domain.Image)).Select(a => a.type).Distinct().ToList();
            foreach (var type in types)
            {
                if (ImageServiceResolver.Instance.GetServiceFor(type, dbItemMapperBuilderFactory).EntityType == lastFocusedEntityType)
                {
                    return true;
                }
            }

            return false;
        }

    }
}
