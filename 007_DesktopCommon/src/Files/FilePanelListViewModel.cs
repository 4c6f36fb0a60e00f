/*
 * Shows files as a sortable grid with configurable columns, built on the parametric item list
 * base, and mirrors the selection between the grid and a shared mediator scope. Load stores the
 * files and context, then ReloadAll rebuilds the rows; CreateItemsProvider wraps the stored files.
 * Scope add, edit and selection handlers are attached and detached through the base class's
 * subscribe hooks. Selecting rows publishes the files to the scope, and also publishes
 * FileWithContext pairs when a context is set. Drops are filtered to existing paths and judged by
 * subscribers of the weak events.
 */
using Domain;
namespace Desktop.Common.Files
{
    using File = Domain.File;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using Frontend.Controls.WPF.ContextMenu;
    using System.Linq.Expressions;
    using Languages;
    using Frontend.Controls.WPF.ParametricItemList;
    using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
    using Frontend.Controls.WPF.GridListView;
    using Frontend.Controls.WPF.GridListView.Builders;
    using Frontend.Controls.WPF.Lists;
    using Frontend.Infrastructure;
    using Frontend.Controls.WPF;
    using Frontend.Infrastructure.Notification;
    using Frontend.WPF.DragAndDrop;
    using Frontend.WPF.ViewModel;
    using Infrastructure;
    using Infrastructure.Extensions;
    using Infrastructure.Notification;
    using Infrastructure.ORM.Attribute;

    public sealed class FilePanelListViewModel : ParametricItemListViewModelBase<Domain.File, FilePanelListItemViewModel>, IDroppableFiles
    {
        /// <summary>
        /// Key under which the base class keeps this grid's column layout, returned from
        /// GetColumnSaverKey.
        /// </summary>
        private const string SaveKey = "FilesPanelListViewModel";
        public WeakEvent<DropFilesEventArgs> DropFile { get; set; } = new WeakEvent<DropFilesEventArgs>();
        public WeakEvent<CanDropFilesEventArgs> CanDropFile { get; set; } = new WeakEvent<CanDropFilesEventArgs>();

        private readonly Mediator scope;
        private readonly IDesktopGenericFileService desktopGenericFileService;
        private readonly FilePanelViewModelContextMenuProvider contextMenuProvider;
        private ISupportFile fileContext;

        private IEnumerable<Domain.File> files;
        private IList<Domain.File> selectedFiles;
        private IList<ContextMenuItemViewModel> fileContextMenuItems;

        public FilePanelListViewModel(Mediator scope, ParametricItemListConfiguration config, FilePanelListItemViewModelFactory viewModelFactory,
            IDesktopGenericFileService desktopGenericFileService, IColumnBuilder<Domain.File> columnBuilder, IListExporter listExporter,
            FilePanelViewModelContextMenuProvider contextMenuProvider)
            : base(config, columnBuilder, viewModelFactory, listExporter)
        {
            this.scope = scope;
            this.desktopGenericFileService = desktopGenericFileService;
            this.contextMenuProvider = contextMenuProvider;

            selectedFiles = new List<Domain.File>();

            View.SelectionChanged += ViewSelectionChanged;

            // Column filters are turned off in the constructor, before any default columns are
            // defined.
            columnBuilder.DisableColumnFilters();
        }

        /// <summary>
        /// Sorting runs on the client over the loaded items; the provider below only wraps an
        /// in-memory sequence.
        /// </summary>
        public override bool ClientSideSorting { get { return true; } }
        
        /// <summary>
        /// Built through the provider on first access, then cached for the life of this view model.
        /// </summary>
        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get
            {
                if (fileContextMenuItems == null)
                {
                    fileContextMenuItems = contextMenuProvider.CreateFileContextMenuItems();
                }
                return fileContextMenuItems;
            }
        }

        public void Load(IEnumerable<Domain.File> files, ISupportFile fileContext)
        {
            // Both fields are set before ReloadAll, so the reload sees the new files and context;
            // CreateItemsProvider reads files.
            this.files = files;
            this.fileContext = fileContext;

            ReloadAll();

            // Raising both properties makes bound views re-read the columns and rows after the
            // reload.
            Notify(() => ColumnDefinitions);
            Notify(() => Items);
        }

        public void SetFileSelection(IList<Domain.File> fileSelection)
        {
            FilePanelListViewModelChanged(fileSelection);
        }

        bool IDroppableFiles.CanDrop(IEnumerable<string> files)
        {
            // Empty, missing and repeated paths are removed; if nothing is left, the drop is
            // refused without firing CanDropFile.
            var droppableFiles = files.Distinct().Where(file => !string.IsNullOrEmpty(file) && System.IO.File.Exists(file)).ToList();
            if (droppableFiles.Any())
            {
                var droppableFilesWithDocumentsVisibility = new CanDropFilesEventArgs(droppableFiles);
                CanDropFile.Fire(droppableFilesWithDocumentsVisibility);
                // Returns whatever the subscribers left in CanDrop after Fire.
                return droppableFilesWithDocumentsVisibility.CanDrop;
            }
            return false;
        }

        void IDroppableFiles.Drop(IEnumerable<string> files)
        {
            DropFile.Fire(new DropFilesEventArgs(files));
        }

        /// <summary>
        /// Maps the grid's current columns back to their attribute definitions; the cast throws if
        /// any returned attribute is not an AttributeDefinition.
        /// </summary>
        internal List<AttributeDefinition> GetCurrentVisibleAttributeDefinitions()
        {
            return ColumnBuilder
                .GetAttributesForColumnDefinitions(ColumnDefinitions.ColumnCollection)
                .Cast<AttributeDefinition>().ToList();
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            // These handlers sit in the base class's subscribe and unsubscribe hooks, so they are
            // added and removed in matching pairs.
            scope.For<Domain.File>().Selection.Changed.After += FilePanelListViewModelChanged;
            scope.For<Domain.File>().Add.After += AddChanged;
            scope.For<Domain.File>().Edit.After += OnEdited;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            scope.For<Domain.File>().Selection.Changed.After -= FilePanelListViewModelChanged;
            scope.For<Domain.File>().Add.After -= AddChanged;
            scope.For<Domain.File>().Edit.After -= OnEdited;
        }

        protected override IItemsProvider<Domain.File> CreateItemsProvider()
        {
            // Wraps the sequence given to Load; before any Load the field is still null.
            return new SimpleListItemsProvider<Domain.File>(files);
        }

        protected override string GetColumnSaverKey()
        {
            return SaveKey;
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<Domain.File> columnBuilder)
        {
            // Computed column whose text comes from a helper that translates the file's entity
            // type; it declares no dependent attributes.
            var entityFile = new FunctionAttributeDefinition<Domain.File, string>(
                "file_entity_type_description",
                Language.Get("LANG_ENTITY_TYPE"),
                Language.Get("LANG_FILES"),
                f => Domain.Services.Files.GenericFileHelpers.EntityFileTranslated(f),
                Enumerable.Empty<AttributeDefinition>(),
                null
                );

            // Computed column filled by the file service's extra info for each file.
            var entitExtraInfo = new FunctionAttributeDefinition<Domain.File, string>(
                "file_entity_extra_info",
                Language.Get("LANG_EXTRA_VALUES"),
                Language.Get("LANG_FILES"),
                f => desktopGenericFileService.GetExtraInfo(f),
                Enumerable.Empty<AttributeDefinition>(),
                null
                );

            columnBuilder.SetDefaultColumn(entityFile);
            columnBuilder.SetDefaultColumn(entitExtraInfo);

            // TryFindResource yields null when the resource is absent, so the size column then
            // gets no template.
            var fileSizeTemplate = (DataTemplate)GaltenixClient.Current.TryFindResource("FileSizeTemplate");

            // Name, CreatedBy and UpdatedBy get width 120; the two user columns show the user's
            // Username.
            columnBuilder.SetDefaultColumn<string>(x => x.Name, 120);
            columnBuilder.SetDefaultColumn<string>(x => x.Type);
            columnBuilder.SetDefaultColumn<string>(x => x.Description);
            columnBuilder.SetDefaultColumn<int>(x => x.Size, null, fileSizeTemplate);
            columnBuilder.SetDefaultColumn<Domain.GaltenixUser, string>(x => x.CreatedBy, y => y.Username, 120);
            columnBuilder.SetDefaultColumn<Domain.GaltenixUser, string>(x => x.UpdatedBy, y => y.Username, 120);
        }

        private void ViewSelectionChanged(System.Collections.IList obj)
        {
            // Only entries that are parametric list item view models are kept; any other objects
            // in the view selection are ignored.
            var files = obj.OfType<ParametricItemListItemViewModelBase<Domain.File>>().Select(x => x.Item).ToList();
            selectedFiles.Clear();
            foreach (var file in files)
            {
                selectedFiles.Add(file);
            }
            // ToList hands the scope a separate list, so clearing selectedFiles on the next change
            // does not alter it.
            scope.For<Domain.File>().Selection.Set(selectedFiles.ToList());
            // Without a context, the paired selection is cleared rather than left holding earlier
            // entries.
            if (fileContext != null)
                scope.For<FileWithContext>().Selection.Set(selectedFiles.Select(f => new FileWithContext(f, fileContext)));
            else
                scope.For<FileWithContext>().Selection.Clear();
        }

        private void FilePanelListViewModelChanged(IList<Domain.File> obj)
        {
            // A fresh copy of the event's list is stored and passed on, so the view selects the
            // rows holding these files.
            selectedFiles = new List<Domain.File>(obj);
            View.SetSelectedItems(selectedFiles.Cast<object>());
        }

        private void AddChanged(IList<Domain.File> addedFiles)
        {
            // Added files are wrapped by the factory and appended through AddRangeUnique.
            Items.AddRangeUnique(ViewModelFactory.CreateViewModels(addedFiles));
        }

        private void OnEdited(IList<Domain.File> obj)
        {
            // Each row whose item is in the edited list is refreshed with its own current item,
            // not with the instance from the event.
            foreach (var vm in Items.Where(vm => obj.Contains(vm.Item)))
            {
                vm.Refresh(vm.Item);
            }
        }
    }
}
