/*
 * Shows the files attached to whatever entity is selected in the shared Mediator scope, in either
 * an icon view or a list view. Selection events for the owner types go to SelectionChangeHandler.
 * It picks a loader from fileLookup by the runtime type of the first selected entity and runs the
 * load through asyncHelper. OnFilesLoaded then rebuilds both child view models. Edit and delete
 * events call Refresh, which replays the current selection for a type, with keepFileSelection
 * deciding whether selected files survive. Dropped files pass CanDrop, get a maker from
 * MakeFileMaker, and are saved through FileService.AddFiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.Lists.Selection;
using Desktop.Common.Notification;
using Desktop.Common.PaneTitles;
using Desktop.Common.Perspective;
using Desktop.Common.ViewModels;
using Domain;
using Domain.Services.Files;
using Frontend.Controls.WPF.Lists;
using Frontend.WPF.Multithreading;
using Frontend.WPF.View;
using Infrastructure.Data;
using Infrastructure.Helpers;
using Infrastructure.ORM.Attribute;
using Torvoza.Galtenix.Language;
using SYVARO.Files.Commands;
using SYVARO.Files.Model;
using SYVARO.Files.Services;
using SYVARO.Files.ViewModels.Dialog;
using SYVARO.Files.Views;

namespace SYVARO.Files.ViewModels {
  public class FilePanelViewModel : BasePaneViewModel<FilePanelView>, IListWithBasicCommands {
    private readonly IFileCreator fileCreator;
    private readonly IUncategorizedFilesService uncategorizedFilesService;
    private readonly IUser user;
    private readonly Infrastructure.FileService.IFileServicePreferences preferences;
    private readonly IArticleFileService articleFileService;
    private readonly IFileClassificationService fileClassificationService;
    private readonly ISystemFileService systemFileService;
    private readonly IOccurrenceFileService occurrenceFileService;
    private readonly IProductFileService productFileService;
    private readonly SelectionEventHandler selectionEventHandler;
    private readonly ISqlExecuter executer;
    private readonly IProject project;
    private readonly IAsyncHelper asyncHelper;
    /// <summary>
    /// Maps an owner type to the service call that fetches its files; the definitions argument is
    /// the list view's visible columns. The UncategorizedFileClassification entry ignores the
    /// entity and returns all uncategorized files.
    /// </summary>
    private readonly Dictionary<Type, Func<object, IList<AttributeDefinition>, IEnumerable<File>>> fileLookup;
    /// <summary>
    /// False means the icon view is current; it also decides which view RestoreFileSelectionIfSet
    /// writes the selection into.
    /// </summary>
    private bool isListShown;
    private FilePanelIconsViewModel icons;
    private FilePanelListViewModel list;
    private bool noEntitiesSelected;
    /// <summary>
    /// True only while Refresh runs with clearSelection false, so that SelectionChangeHandler
    /// leaves the current file selection in place.
    /// </summary>
    private bool keepFileSelection;

    public FilePanelViewModel(Mediator scope, Func<PerspectiveTypes> getCurrentPerspective, IFileCreator fileCreator, IUncategorizedFilesService uncategorizedFilesService, IUser currentUser, IArticleFileService articleFileService, IFileClassificationService fileClassificationService, ISystemFileService systemFileService, IOccurrenceFileService occurrenceFileService, IProductFileService productFileService, Infrastructure.FileService.IFileServicePreferences preferences, ISqlExecuter executer, IProject project, IAsyncHelper asyncHelper)
      : base(new FilePanelView(), scope) {
      this.fileCreator = fileCreator;
      this.uncategorizedFilesService = uncategorizedFilesService;
      user = currentUser;
      this.preferences = preferences;
      this.articleFileService = articleFileService;
      this.fileClassificationService = fileClassificationService;
      this.systemFileService = systemFileService;
      this.occurrenceFileService = occurrenceFileService;
      this.productFileService = productFileService;
      this.executer = executer;
      this.project = project;
      this.asyncHelper = asyncHelper;
      // Editing an owner entity reloads that type's files from its current scope selection while
      // keeping selected files, even if another type was focused last.
      Scope.For<Article>().Edit.After += e => Refresh(typeof(Article), false);
      Scope.For<Product>().Edit.After += e => Refresh(typeof(Product), false);
      Scope.For<Domain.System>().Edit.After += e => Refresh(typeof(Domain.System), false);
      Scope.For<Occurrence>().Edit.After += e => Refresh(typeof(Occurrence), false);
      // A file edit reloads the last focused owner's files and keeps the selection; a delete
      // reloads and clears it.
      Scope.For<File>().Edit.After += e => Refresh(LastFocusedEntityType, false);
      Scope.For<File>().Delete.After += e => Refresh(LastFocusedEntityType, true);

      fileLookup = new Dictionary<Type, Func<object, IList<AttributeDefinition>, IEnumerable<File>>> {
        {
          typeof (Article), (article, definitions) => this.articleFileService.GetFilesFor((Article) article, definitions)
        },
        {
          typeof (Product), (product, definitions) => this.productFileService.GetFilesFor((Product) product, definitions)
        },
        {
          typeof (Domain.System), (system, definitions) => this.systemFileService.GetFilesFor((Domain.System) system, definitions)
        },
        {
          typeof (Occurrence), (occurrence, definitions) => this.occurrenceFileService.GetFilesFor((Occurrence) occurrence, definitions)
        },
        {
          typeof (FileClassification), (fileClassification, definitions) => this.fileClassificationService.GetAllFilesFor((FileClassification) fileClassification, definitions)
        },
        {
          typeof (UncategorizedFileClassification), (uncategorizedFileClassification, definitions) => this.uncategorizedFilesService.GetAllUnCategorizedFiles(definitions)
        }
      };
      // In the documents perspective the pane cannot be closed and a double-click opens the file
      // directly; elsewhere it goes through OpenFileDialogCommand. Both ignore double-clicks that
      // carry anything but exactly one file.
      if (getCurrentPerspective() == PerspectiveTypes.DocumentsPerspective) {
        CanClosePane = false;
        OnDoubleClickAction = files => {
                                if (files.Count != 1) {
                                  return;
                                }
                                var file = files.First();
                                var fileOpenCommand = new OpenFileCommand(Scope, user, this.preferences);
                                if (fileOpenCommand.CanExecute(null)) {
                                    fileOpenCommand.Execute((object)file);
                                }
                              };
      }
      else {
        OnDoubleClickAction = files => {
                                  if (files.Count != 1) {
                                    return;
                                  }
                                  var file = files.First();
                                  var fileOpenDialogCommand = new OpenFileDialogCommand(Scope, user, this.preferences, executer, project);
                                  if (fileOpenDialogCommand.CanExecute(null)) {
                                      fileOpenDialogCommand.Execute((object)file);
                                  }
                              };
      }
      // All six owner types share one handler, while ArticleLevel and ClassificationType
      // selections only empty the panel. A focus change without a selection change reloads only
      // when the focused type differs from the last one.
      selectionEventHandler = new SelectionEventHandler(scope, GetType(), new List<Type> { typeof(File)});
      selectionEventHandler.Add<FileClassification>(SelectionChangeHandler);
      selectionEventHandler.Add<Article>(SelectionChangeHandler);
      selectionEventHandler.Add<Domain.System>(SelectionChangeHandler);
      selectionEventHandler.Add<Occurrence>(SelectionChangeHandler);
      selectionEventHandler.Add<Product>(SelectionChangeHandler);
      selectionEventHandler.Add<UncategorizedFileClassification>(SelectionChangeHandler);
      selectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;
      selectionEventHandler.Add<ArticleLevel>(levels => Clear());
      selectionEventHandler.Add<ClassificationType>(types => Clear());
    }

    /// <summary>
    /// Set once in the constructor and shared by the list double-click, the icon highlight and
    /// OnFilesDoubleClicked.
    /// </summary>
    public Action<IList<File>> OnDoubleClickAction { get; private set; }

    public bool NoEntitiesSelected {
      get {
        return noEntitiesSelected;
      }
      set {
        if (noEntitiesSelected == value) {
          return;
        }
        noEntitiesSelected = value;
        Notify(() => NoEntitiesSelected);
      }
    }

    public FilePanelIconsViewModel Icons {
      get {
        return icons;
      }
      // Detaches from the previous icons model first so a replaced instance no longer raises drops
      // or highlights into this panel; value must be non-null, which CreateIconViewModel
      // guarantees. A highlighted icon is treated as a one-file double-click.
      private set {
        if (icons != null) {
          icons.FileDropped.RemoveHandler(OnFileDropped);
          icons.FileHighlighted.RemoveHandlerFor(this);
        }
        icons = value;
        icons.FileDropped += OnFileDropped;
        icons.FileHighlighted += file => OnDoubleClickAction(new[] { file });
      }
    }

    public FilePanelListViewModel List {
      get {
        return list;
      }
      private set {
        if (list != null) {
          list.FileDropped.RemoveHandler(OnFileDropped);
        }
        list = value;
        list.FileDropped += OnFileDropped;
      }
    }

    /// <summary>
    /// The bound view; either child can still be null before the first load.
    /// </summary>
    public object CurrentView {
      get {
        if (isListShown) {
          return List;
        }
        return Icons;
      }
    }

    public Type LastFocusedEntityType {
      get;
      private set;
    }

    protected sealed override string PaneName {
      get {
        return Language.GetLang("LANG_DOCUMENTS");
      }
    }

    protected override ITitleBuilder TitleController {
      get {
        return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.Yes);
      }
    }

    /// <summary>
    /// Only swaps which already-built view model is exposed; no reload happens because both are
    /// rebuilt on every load.
    /// </summary>
    public void SwitchListView() {
      isListShown = !isListShown;
      Notify(() => CurrentView);
    }

    public void EditColumns() {
      if (List == null) {
        return;
      }
      List.View.EditColumns();
    }

    public void ExportToExcel(string title) {
      if (List == null) {
        return;
      }
      List.View.ExportToExcel(title);
    }

    /// <summary>
    /// Clearing fileLookup means any later selection event would fail its lookup, so this must be
    /// the last call on the panel.
    /// </summary>
    public void Unload() {
      fileLookup.Clear();
      UnscubscribeFromEvents();
    }

    /// <summary>
    /// SelectionChangeHandler skips loading while hidden, so becoming visible catches up using the
    /// remembered type without dropping selected files.
    /// </summary>
    public override void OnIsVisibleChanged() {
      if (IsPaneVisible) {
        Refresh(LastFocusedEntityType, false);
      }
    }

    /// <summary>
    /// On first show the focused type decides what to load, and any stale file selection is
    /// cleared.
    /// </summary>
    protected override void OnShown() {
      Refresh(Scope.Focus.GetFocusedEntityType(), true);
      base.OnShown();
    }

    protected override void Focused() {
      Scope.Focus.Set<FilePanelViewModel, File>();
    }

    protected override ITitleBuilder CreateTitleController() {
      return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.Yes);
    }

    protected override void OnUnsubscribeFromEvents() {
      Scope.RemoveAllHandlersFor(List);
      Scope.RemoveAllHandlersFor(Icons);
      Scope.RemoveAllHandlersFor(this);
      selectionEventHandler.RemoveAllHandlersFor<FileClassification>();
      selectionEventHandler.RemoveAllHandlersFor<Article>();
      selectionEventHandler.RemoveAllHandlersFor<Domain.System>();
      selectionEventHandler.RemoveAllHandlersFor<Occurrence>();
      selectionEventHandler.RemoveAllHandlersFor<Product>();
      selectionEventHandler.RemoveAllHandlersFor<UncategorizedFileClassification>();
      selectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
      selectionEventHandler.RemoveAllHandlersFor<ClassificationType>();
    }

    /// <summary>
    /// Avoids reloading an unchanged list when focus moves back to the same type.
    /// </summary>
    private void PopulateListByType(Type type) {
      if (LastFocusedEntityType == type) {
        return;
      }
      Refresh(type, true);
    }

    /// <summary>
    /// Only the first selected entity picks the loader and is passed to it, so selecting three
    /// articles loads the files for the first one.
    /// </summary>
    private void SelectionChangeHandler<T>(IList<T> newSelection) {
      // Any previous file selection belongs to the old owners, so it is dropped before loading
      // unless a refresh asked to keep it.
      if (!keepFileSelection) {
        Scope.For<File>().Selection.Clear();
      }
      TitleController.UpdateTitleBasedOn(newSelection);
      if (!newSelection.Any()) {
        Clear();
        return;
      }
      var fileContext = newSelection.First();
      var type = fileContext.GetType();
      // Recorded before the visibility check so a hidden pane knows what to load once it is shown.
      LastFocusedEntityType = type;
      if (!IsPaneVisible) {
        return;
      }
      // The load delegate assigns this captured variable, and the completion delegate hands it to
      // OnFilesLoaded. Before any list exists, an empty column set is passed.
      IEnumerable<File> files = new List<File>();
      asyncHelper.Async(View, () => {
        files = fileLookup[type].Invoke(fileContext, List == null ? new List<AttributeDefinition>() : List.GetCurrentVisibleAttributeDefinitions());
      }, () => {
        OnFilesLoaded(files, fileContext);
      });
    }

    /// <summary>
    /// Both views are rebuilt from the same files so SwitchListView needs no reload. A null
    /// fileContext, which comes only from Clear, skips the type update and the selection restore.
    /// </summary>
    private void OnFilesLoaded(IEnumerable<File> files, object fileContext) {
      CreateListViewModel(files, fileContext);
      CreateIconViewModel(files, fileContext);
      Notify(() => Icons);
      Notify(() => List);
      Notify(() => CurrentView);
      if (fileContext != null) {
        LastFocusedEntityType = fileContext.GetType();
        NoEntitiesSelected = false;
        RestoreFileSelectionIfSet();
      }
    }

    /// <summary>
    /// Pushes the scope's file selection into the current view only; the hidden view keeps no
    /// selection.
    /// </summary>
    private void RestoreFileSelectionIfSet() {
      var currentFileSelection = Scope.For<File>().Selection.Get();
      if (!currentFileSelection.Any()) {
        return;
      }
      if (isListShown) {
        List.SetFileSelection(currentFileSelection.ToList());
      }
      else {
        Icons.SetFileSelection(currentFileSelection.ToList());
      }
    }

    /// <summary>
    /// Scope handlers of the old icons model are removed so it stops reacting to scope events after
    /// replacement.
    /// </summary>
    private void CreateIconViewModel(IEnumerable<File> files, object fileContext) {
      if (Icons != null) {
        Scope.RemoveAllHandlersFor(Icons);
      }
      Icons = new FilePanelIconsViewModel(new FilePanelIconsView(), files, fileContext, Scope);
    }

    /// <summary>
    /// The old list's scope handlers and its double-click subscription are dropped before
    /// replacement, so one double-click never fires twice.
    /// </summary>
    private void CreateListViewModel(IEnumerable<File> files, object fileContext) {
      if (List != null) {
        Scope.RemoveAllHandlersFor(List);
        List.View.DoubleClick.RemoveHandler(OnFileDoubleClick);
      }
      List = new FilePanelListViewModel(new FilePanelListView(), files, fileContext, Scope);
      List.View.DoubleClick += OnFileDoubleClick;
    }

    /// <summary>
    /// Clearing the selection here and setting keepFileSelection to the opposite are two halves of
    /// one choice: with clearSelection true the selection is already empty; with false it is kept
    /// through the handler. The finally resets the flag even if the handler throws. The File case
    /// does nothing, because focus on the file pane itself should not change its contents. Any
    /// other type empties the panel.
    /// </summary>
    private void Refresh(Type type, bool clearSelection) {
      if (clearSelection) {
        Scope.For<File>().Selection.Clear();
      }
      keepFileSelection = !clearSelection;
      try {
      new SimpleTypeSwitch()
        .Case<Article>(() => SelectionChangeHandler(Scope.For<Article>().Selection.Get()))
        .Case<Occurrence>(() => SelectionChangeHandler(Scope.For<Occurrence>().Selection.Get()))
        .Case<Product>(() => SelectionChangeHandler(Scope.For<Product>().Selection.Get()))
        .Case<Domain.System>(() => SelectionChangeHandler(Scope.For<Domain.System>().Selection.Get()))
        .Case<FileClassification>(() => SelectionChangeHandler(Scope.For<FileClassification>().Selection.Get()))
        .Case<UncategorizedFileClassification>(() => SelectionChangeHandler(Scope.For<UncategorizedFileClassification>().Selection.Get()))
        .Case<File>(() => { })
        .CaseDefault(Clear)
        .Switch(type);
      }
      finally {
        keepFileSelection = false;
      }
    }

    /// <summary>
    /// Loads an empty list with no context, then forgets the owner type and raises the no-entities
    /// state.
    /// </summary>
    private void Clear() {
      OnFilesLoaded(new List<File>(), null);
      LastFocusedEntityType = null;
      NoEntitiesSelected = true;
    }

    private void OnFilesDoubleClicked(IList<File> files) {
      if (OnDoubleClickAction != null) {
        OnDoubleClickAction(files);
      }
    }

    /// <summary>
    /// Every file is mapped before any is saved, so a single null from the maker abandons the whole
    /// drop and nothing is added.
    /// </summary>
    private void OnFileDropped(FileAddData fileAddData) {
      if (!CanDrop(LastFocusedEntityType)) {
        return;
      }
      var lastFocusedEntityType = LastFocusedEntityType;
      var fileMaker = MakeFileMaker(lastFocusedEntityType);
      if (fileMaker == null) {
        return;
      }
      var files = new List<File>();
      foreach (var fileOnDisk in fileAddData.Files) {
        var file = fileMaker(fileOnDisk);
        if (file == null) {
          return;
        }
        files.Add(file);
      }
      new FileService(preferences).AddFiles(files, Scope, executer, project);
    }

    /// <summary>
    /// The Article, Product and System makers read the scope selection again for each dropped file,
    /// while the classification maker captures it once. Any other type falls back to a selected
    /// file classification. When none is selected it throws NotSupportedException, although CanDrop
    /// only lets five types through.
    /// </summary>
    private Func<FileOnDisk, File> MakeFileMaker(Type relatedEntityType) {
      if (relatedEntityType == typeof(Article)) {
        return fileOnDisk => fileCreator.CreateFor(fileOnDisk, Scope.For<Article>().Selection.Get());
      }
      if (relatedEntityType == typeof(Product)) {
        return fileOnDisk => fileCreator.CreateFor(fileOnDisk, Scope.For<Product>().Selection.Get());
      }
      if (relatedEntityType == typeof(Domain.System)) {
        return fileOnDisk => fileCreator.CreateFor(fileOnDisk, Scope.For<Domain.System>().Selection.Get());
      }
      if (relatedEntityType == typeof(Occurrence)) {
        var occurences = Scope.For<Occurrence>().Selection.Get();
        return MakeFileMakerForOccurences(occurences);
      }
      var fileClassificationSelection = Scope.For<FileClassification>().Selection.Get();
      if (fileClassificationSelection.Any()) {
        return fileOnDisk => fileCreator.CreateFor(fileOnDisk, fileClassificationSelection);
      }
      throw new NotSupportedException();
    }

    /// <summary>
    /// The dialog is shown once per drop, before any file is created; any result other than the
    /// three handled ones returns null, which cancels the drop in OnFileDropped.
    /// </summary>
    private Func<FileOnDisk, File> MakeFileMakerForOccurences(System.Collections.ObjectModel.ReadOnlyCollection<Occurrence> occurences) {
      var addOccurrenceFileTaskDialogService = new AddOccurrenceFileTaskDialogService(executer, project);
      var result = addOccurrenceFileTaskDialogService.ShowDialog(Scope, occurences);
      switch (result) {
          case AddOccurrenceFileTaskDialogServiceResult.AddFileToArticles:
          return fileOnDisk => fileCreator.CreateFor(fileOnDisk, occurences.Select(o => o.Article));
            case AddOccurrenceFileTaskDialogServiceResult.AddFileToOccurrences:
          return fileOnDisk => fileCreator.CreateFor(fileOnDisk, occurences);
          case AddOccurrenceFileTaskDialogServiceResult.AddFileToProducts:
          return fileOnDisk => fileCreator.CreateFor(fileOnDisk, occurences.Select(o => o.Product));
      }
      return null;
    }

    /// <summary>
    /// Every type needs a non-empty selection. Articles must all be editable, systems must all be
    /// writable for the current user, and products and occurrences must all have a permission that
    /// compares at or below Write. Uncategorized files and unknown types refuse drops.
    /// </summary>
    private bool CanDrop(Type lastFocusedEntityType) {
      if (lastFocusedEntityType == typeof(Article)) {
        return Scope.For<Article>().Selection.Get().Any() && Scope.For<Article>().Selection.Get().All(article => article.IsEditable);
      }
      if (lastFocusedEntityType == typeof(Domain.System)) {
        return Scope.For<Domain.System>().Selection.Get().Any() && Scope.For<Domain.System>().Selection.Get().All(system => !system.IsReadOnly(user));
      }
      if (lastFocusedEntityType == typeof(Product)) {
        return Scope.For<Product>().Selection.Get().Any() && Scope.For<Product>().Selection.Get().All(product => product.ArticleUserPermission <= ArticleUserPermissions.Write);
      }
      if (lastFocusedEntityType == typeof(FileClassification)) {
        return Scope.For<FileClassification>().Selection.Get().Any();
      }
      if (lastFocusedEntityType == typeof(Occurrence)) {
        return Scope.For<Occurrence>().Selection.Get().Any() && Scope.For<Occurrence>().Selection.Get().All(occurrence => occurrence.ArticleUserPermission <= ArticleUserPermissions.Write);
      }
      return false;
    }

    /// <summary>
    /// Wraps the single clicked file in a list to fit OnDoubleClickAction's signature.
    /// </summary>
    private void OnFileDoubleClick(File file) {
      var handler = OnDoubleClickAction;
      if (handler != null) {
        handler(new List<File> {
          file
        });
      }
    }
  }
}
