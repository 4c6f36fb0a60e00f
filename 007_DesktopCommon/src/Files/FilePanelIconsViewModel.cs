/*
 * Shows a set of files as icons and keeps the icon selection in step, both ways, with a shared
 * mediator scope. FilePanelIconsViewModel builds one FilePanelIconViewModel per file on Load. It
 * listens to the scope's file selection, edit and add events. It pushes the view's own selection
 * back to the scope as plain files and, when a context is set, as FileWithContext entries. Drag
 * and drop and double-click are passed on as weak events, and the context menu items are built
 * lazily. Unload detaches the handlers the constructor attached.
 */
using Domain;
namespace Desktop.Common.Files
{
    using File = Domain.File;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using Frontend.Controls.WPF.ContextMenu;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.DragAndDrop;
    using Frontend.WPF.Icons;
    using Frontend.WPF.ViewModel;
    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.Notification;

    /// <summary>
    /// Implements IDroppableFiles: dropped paths are filtered here, then handed to subscribers of
    /// CanDropFile and DropFile, who decide the outcome.
    /// </summary>
    public sealed class FilePanelIconsViewModel : ViewModelBase<FilePanelIconsView>, IDroppableFiles
    {
        public WeakEvent<DropFilesEventArgs> DropFile { get; set; } = new WeakEvent<DropFilesEventArgs>();
        public WeakEvent<CanDropFilesEventArgs> CanDropFile { get; set; } = new WeakEvent<CanDropFilesEventArgs>();

        public WeakEvent<Domain.File> DoubleClick { get; set; } = new WeakEvent<Domain.File>();

        private readonly Mediator scope;
        private readonly IUserPermission user;
        private readonly IDesktopGenericFileService desktopGenericFileService;
        private readonly Desktop.Common.MainViews.IPerspectiveModule currentModule;
        private readonly ObservableCollection<FilePanelIconViewModel> filesVM;

        private ISupportFile fileContext;
        private IList<ContextMenuItemViewModel> fileContextMenuItems;
        private IList<FilePanelIconViewModel> selectedFiles;

        public FilePanelIconsViewModel(Mediator scope, IUserPermission user, IDesktopGenericFileService desktopGenericFileService, Desktop.Common.MainViews.IPerspectiveModule currentModule,
            FilePanelViewModelContextMenuProvider contextMenuProvider)
            : base(new FilePanelIconsView())
        {
            this.scope = scope;
            this.user = user;
            this.desktopGenericFileService = desktopGenericFileService;
            this.currentModule = currentModule;

            View.DoubleClick += OnDoubleClick;

            selectedFiles = new List<FilePanelIconViewModel>();
            filesVM = new ObservableCollection<FilePanelIconViewModel>();
            // Scope handlers are attached in the constructor rather than in Load, so they stay
            // live across loads until Unload removes them through RemoveAllHandlersFor.
            this.scope.For<Domain.File>().Selection.Changed.After += FilePanelIconsViewModelChanged;
            this.scope.For<Domain.File>().Edit.After += Reload;
            this.scope.For<Domain.File>().Add.After += AddChanged;

            View.SelectionChanged += ViewSelectionChanged;
            // The menu items are created on the first request and the same list is returned
            // afterwards, so the provider is asked at most once per instance.
            View.GetFileContextMenuItemsFunc = () =>
            {
                if (fileContextMenuItems == null)
                {
                    fileContextMenuItems = contextMenuProvider.CreateFileContextMenuItems();
                }
                return fileContextMenuItems;
            };
        }

        public ObservableCollection<FilePanelIconViewModel> FilesVM
        {
            get { return filesVM; }
        }

        public void Load(IEnumerable<Domain.File> files, ISupportFile fileContext)
        {
            // Clearing first makes Load replace the whole panel rather than append to it.
            filesVM.Clear();
            var filePanelIconViewModels = files.Select(CreateIconViewModel);
            filesVM.AddRangeUnique(filePanelIconViewModels);

            // The context is read later only when the view selection changes, where it is paired
            // with each selected file.
            this.fileContext = fileContext;
        }

        /// <summary>
        /// Takes the same path as a scope selection change, so the given files are refreshed and
        /// then selected in the view.
        /// </summary>
        public void SetFileSelection(IList<Domain.File> fileSelection)
        {
            FilePanelIconsViewModelChanged(fileSelection);
        }

        public void Unload()
        {
            // Removes the scope handlers from the constructor, the view's selection handler and
            // any module view handlers registered for this instance.
            scope.RemoveAllHandlersFor(this);
            View.SelectionChanged.RemoveHandler(ViewSelectionChanged);
            currentModule.Views.RemoveHandlersFor(this);
        }

        bool IDroppableFiles.CanDrop(IEnumerable<string> files)
        {
            // Empty, missing and repeated paths are removed first; two copies of one existing path
            // plus one missing path leave a single entry. If none remain, the drop is refused
            // without firing CanDropFile.
            var droppableFiles = files.Distinct().Where(file => !string.IsNullOrEmpty(file) && System.IO.File.Exists(file)).ToList();
            if (droppableFiles.Any())
            {
                var droppableFilesWithDocumentsVisibility = new CanDropFilesEventArgs(droppableFiles);
                // Subscribers set CanDrop on the shared args object, and its value after Fire is
                // the answer returned to the drag source.
                CanDropFile.Fire(droppableFilesWithDocumentsVisibility);
                return droppableFilesWithDocumentsVisibility.CanDrop;
            }
            return false;
        }

        void IDroppableFiles.Drop(IEnumerable<string> files)
        {
            // Paths are passed on as given; the existence check happens only in CanDrop.
            DropFile.Fire(new DropFilesEventArgs(files));
        }

        private void ViewSelectionChanged(System.Collections.IList obj)
        {
            // The list is rebuilt from the view's selected items; each must be a
            // FilePanelIconViewModel or the cast throws.
            selectedFiles.Clear();
            foreach (var vm in obj)
            {
                selectedFiles.Add((FilePanelIconViewModel) vm);
            }
            scope.For<Domain.File>().Selection.Set(selectedFiles.Select(f => f.File));
            // Without a context, the FileWithContext selection is cleared rather than left holding
            // entries from an earlier selection.
            if (fileContext != null)
                scope.For<FileWithContext>().Selection.Set(selectedFiles.Select(f => new FileWithContext(f.File, fileContext)));
            else
                scope.For<FileWithContext>().Selection.Clear();
        }

        private void FilePanelIconsViewModelChanged(IList<Domain.File> obj)
        {
            // Matching uses Contains on the incoming list, so every shown icon whose File is in it
            // is refreshed before the view is told to select it.
            FilesVM.Where(x => obj.Contains(x.File)).ForEach(x =>
            {
                x.Refresh();
            });
            selectedFiles = FilesVM.Where(x => obj.Contains(x.File)).ToList();
            View.ChangeSelection(selectedFiles);
        }

        private void Reload(IEnumerable<Domain.File> files)
        {
            var filesToReload = FilesVM.Where(vm => files.Contains(vm.File));
            foreach (var match in filesToReload)
            {
                // First picks the incoming instance equal to the shown file, and the icon swaps to
                // it so later reads see the edited data.
                match.Reload(files.First(@file => @file.Equals(match.File)));
            }
        }

        private void AddChanged(IList<Domain.File> files)
        {
            foreach (var file in files)
            {
                // Each file in the event gets a new icon view model appended to the end of the
                // collection.
                filesVM.Add(CreateIconViewModel(file));
            }
        }

        private FilePanelIconViewModel CreateIconViewModel(Domain.File file)
        {
            return new FilePanelIconViewModel(file, user, desktopGenericFileService);
        }

        private void OnDoubleClick()
        {
            // Acts on the scope's current file selection, not on the clicked item; nothing fires
            // when OnlyOrDefault yields null.
            var selection = scope.For<Domain.File>().Selection.Get().OnlyOrDefault();
            if (selection != null)
                DoubleClick.Fire(selection);
        }
    }

    /// <summary>
    /// One icon entry. It exposes the file name, an icon chosen from that name, an overlay chosen
    /// by the file's runtime type, and a read-only overlay decided by the user's permission.
    /// </summary>
    public class FilePanelIconViewModel : ViewModelBase<FilePanelIconView>
    {
        private readonly IUserPermission userPermission;
        private readonly IDictionary<System.Type, System.Windows.Media.ImageSource> iconOverlayMap;
        private readonly System.Windows.Media.ImageSource readOnlyOverlay;

        public FilePanelIconViewModel(Domain.File file, IUserPermission userPermission, IDesktopGenericFileService desktopGenericFileService): base(new FilePanelIconView())
        {
            this.File = file;
            this.userPermission = userPermission;
            // Overlay images are fetched once per icon in the constructor; the getters below only
            // look them up.
            iconOverlayMap = desktopGenericFileService.GetFileOverlayIcons();
            readOnlyOverlay = desktopGenericFileService.GetReadOnlyOverlay();
        }

        public string FileName
        {
            get { return File.Name; }
        }

        public Domain.File File { get; private set; }

        public System.Windows.Media.ImageSource Icon
        {
            get { return DefaultIconLocator.FindIconForFilename(FileName, true); }
        }

        public System.Windows.Media.ImageSource IconOverlay
        {
            get
            {
                if (File == null || iconOverlayMap == null)
                    return null;

                var fileType = File.GetType();
                // Lookup is by exact runtime type, so a subclass without its own entry in the map
                // gets no overlay.
                if (iconOverlayMap.ContainsKey(fileType))
                    return iconOverlayMap[fileType];

                return null;
            }
        }

        public System.Windows.Media.ImageSource ReadOnlyOverlay
        {
            // Checked against the stored permission on every read; Refresh does not raise this
            // property or IconOverlay.
            get { return File.IsReadOnly(userPermission) ? readOnlyOverlay : null; }
        }

        public void Refresh()
        {
            // Only FileName and Icon are raised, since both come from the file name.
            Notify(() => FileName);
            Notify(() => Icon);
        }

        public void Reload(Domain.File obj)
        {
            // Replacing File and then calling Refresh makes bound views re-read the name and icon
            // from the new instance.
            File = obj;
            Refresh();
        }
    }
}
