/*
 * Backs the dialog that edits one stored or new file: its name, description, classifications and
 * the articles, systems, products and occurrences it is linked to. The constructor wires view
 * events to handlers that change a FileData working copy and re-feed the matching list view model.
 * Refresh then re-announces every derived flag the view binds to. Saving goes through CommitTask,
 * which writes the file to storage, hands the database save to the UI thread, and then reloads and
 * announces the edit. A pane-hosted dialog also listens to the Mediator's shared File selection
 * and delete events, so it can offer to save or reload when the selection moves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Desktop.Common.Dialogs.EntitySelection.Multiple;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Desktop.Common.Extensions;
using Desktop.Common.Lists;
using Desktop.Common.Notification;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.Misc;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Commands;
using Frontend.WPF;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Multithreading;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.FileService;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using TaskDialogInterop;
using SYVARO.Files.Model;
using SYVARO.Files.Services;
using SYVARO.Files.ViewModels.Detail;
using SYVARO.Files.ViewModels.Detail.Classifications;
using SYVARO.Files.Views;
using SYVARO.Files.Views.Classifications;
using SYVARO.Files.Views.New;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.ORM;
using File = Domain.File;
using IUser = Domain.IUser;
using IProject = Domain.IProject;
using Article = Domain.Article;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Files.ViewModels.Dialog
{
    /// <summary>
    /// One view model serves both modal and pane hosting. What differs between them lives in the
    /// IDialogState chosen in the constructor and in checks on dialogContext. As an
    /// IDialogStateContext, it is what those state objects call back into through Save, Undo,
    /// Close, CanSave and CanUndo.
    /// </summary>
    public class FileViewModel : ViewModelBase<FileDialogView>, IDialogStateContext
    {
        /// <summary>
        /// Either PaneDialogState or ModalDialogState; it supplies the Ok and Undo handlers,
        /// ButtonsToShow, CanSave and CanUndo.
        /// </summary>
        private readonly IDialogState state;
        private readonly DialogContext dialogContext;
        private readonly IUiThreadMarshaller threadMarshaller;
        private readonly IFileServicePreferences preferences;
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private readonly IUser user;
        /// <summary>
        /// Both flags are computed once in the constructor from the loaded file and the current
        /// user. Reload does not recompute them, so they keep the values of the file the dialog was
        /// opened with.
        /// </summary>
        private readonly bool readableFile;
        private readonly bool readOnlyFile;

        /// <summary>
        /// The persisted entity; FileData, FileName and FileDescription hold the edits and are
        /// compared with it to decide dirtiness. It stays null until the constructor calls Reload.
        /// </summary>
        private File file;
        private Editable<string> fileName;
        private Editable<string> fileDescription;
        // Set by the commit's first stage once the file is stored and saved to the database.
        private bool saved;
        /// <summary>
        /// Fired by Close and after a successful commit in a modal dialog; CancelDialog is fired
        /// only from the view's Cancel event.
        /// </summary>
        public WeakEvent CloseDialog = new WeakEvent();
        public WeakEvent CancelDialog = new WeakEvent();

        public FileViewModel(FileDialogView view, File file, Mediator scope, DialogContext dialogContext, IUiThreadMarshaller threadMarshaller,
            IFileServicePreferences preferences, ISqlExecuter executer, IProject project)
            : base(view)
        {
            this.dialogContext = dialogContext;
            // Pane hosting gets pane state and every other context gets modal state. The state
            // must exist before the view events below are bound to its handlers.
            state = dialogContext == DialogContext.Pane
                    ? (IDialogState)new PaneDialogState(this)
                    : new ModalDialogState(this);

            // A provisional working copy; Reload replaces it with one built from the reloaded
            // entity.
            FileData = new FileData(file);
            Scope = scope;
            this.threadMarshaller = threadMarshaller;
            this.preferences = preferences;
            this.executer = executer;
            this.project = project;

            // Ok and Undo go through the dialog state rather than straight to Save and Undo, so
            // the hosting context decides what those buttons do.
            View.Ok += state.OnSave;
            View.Undo += state.OnUndo;
            View.AddClassification += ViewAddClassification;
            View.RemoveClassification += ViewRemoveClassification;
            View.AddArticles += ViewAddArticles;
            View.RemoveArticle += ViewRemoveArticle;
            View.AddSystems += ViewAddSystems;
            View.RemoveSystem += ViewRemoveSystem;
            View.AddProducts += ViewAddProducts;
            View.RemoveProduct += ViewRemoveProduct;
            View.AddOccurrences += ViewAddOccurrences;
            View.RemoveOccurrence += ViewRemoveOccurrence;
            View.SelectType += ViewSelectType;
            View.Cancel += Cancel;

            // Both commands capture the constructor's file argument, not the field, so they act on
            // the file the dialog was opened with even after a commit or Reload has replaced
            // this.file. Each click builds a new FileService with new preferences instead of using
            // the injected ones.
            OpenFileCommand = new DelegateCommand(
                s =>
                {
                    new FileService(new FileServicePreferences()).OpenFile(file, Scope);
                });
            DownloadFileCommand = new DelegateCommand(
                s =>
                {
                    new FileService(new FileServicePreferences()).DownloadFile(file, Scope);
                });

            FileProgress = new FileProgressViewModel(new FileProgressView());

            // Only a pane follows the shared File selection. Before the selection changes, the
            // user may be asked to save; after it changes, the open and download commands
            // re-evaluate. A pending delete turns the next selection change into a reload.
            if (dialogContext == DialogContext.Pane)
            {
                Scope.For<File>().Selection.Changed.Before += BeforeSelectionChanged;
                Scope.For<File>().Selection.Changed.After += OnFileSelectionChanged;
                Scope.For<File>().Delete.Before += BeforeDelete;
            }

            // Saving runs in two stages. The first delegate prepares the file, writes it to
            // storage and then hands the database save to the UI thread. The second delegate runs
            // after that and, when the save went through, reloads the dialog, announces the edit
            // and closes a modal dialog. Both are built around View.Dispatcher.
            CommitTask = new AsyncHelper<object>(
                arg =>
                                    {
                                        // Reset on each run so the completion delegate can tell a
                                        // save that reached the database from one that stopped
                                        // early.
                                        this.saved = false;
                                        // ensure file is from DB (to get the ID)
                                        threadMarshaller.MarshallMethod(() => { this.file = FileService.PrepareSaveFile(this.file, FileData); }, System.Windows.Threading.DispatcherPriority.Send);
                                        // A null description is stored as an empty string. The
                                        // name goes through GetValidFileName before it reaches the
                                        // persister, so the stored name may differ from what the
                                        // user typed.
                                        FileData.Description = FileDescription.Current ?? string.Empty;
                                        FileData.Name = Infrastructure.Utils.GetValidFileName(FileName.Current);
                                        // Read before the database step because SaveAndRefreshUi
                                        // must know whether the file was new when the commit
                                        // started, and SaveToDb replaces the entity.
                                        var fileIsNew = this.file.IsNew;
                                        var persister = new FilePersisterService(this.file, FileData, this.preferences);
                                        // persist File on the storage
                                        if (persister.SaveFileToStorage(FileProgress) == false) return;

                                        //save and reload items on the UI thread
                                        //this is an inexpensive DB load!
                                        threadMarshaller.MarshallMethod(() => SaveAndRefreshUi(fileIsNew, persister), System.Windows.Threading.DispatcherPriority.Send);
                                        // Set only after the marshalled database save has
                                        // returned.
                                        this.saved = true;
                                    },
                                () =>
                                    {
                                           // Placed before the saved check, so the progress
                                           // display also stops after an early return from the
                                           // storage step.
                                           FileProgress.Stop();
                                        // A failed save keeps the dialog open with the user's edits.
                                        if (!this.saved) return;

                                        // Reload the oldFile after save, otherwise the diffs are calculated from the file on disk and we lose changes.
                                        this.Reload(this.file);

                                        // Listeners to File edits receive the reloaded entity, not
                                        // the instance from before the save.
                                        Scope.For<File>().Edit.Fire(new[] { this.file });

                                        // save and exit, close dialog after reloading
                                        if (this.dialogContext == DialogContext.Modal)
                                        {
                                            this.CloseDialog.Fire();
                                        }
                                    },
                                View.Dispatcher);
            // Each state change of the task re-announces IsEnabled, so bindings to it follow
            // CommitTask.Ready.
            CommitTask.Changed += CommitTaskChanged;

            // Any change of the selected classification refreshes the derived flags,
            // CanRemoveClassification among them.
            Classifications = new FileClassificationsListViewModel(new FileClassificationsListView());
            Classifications.SelectionChanged += Refresh;

            // Each list takes its default columns from a column builder. Systems show number and
            // name, plus the system component's classification number when the user's
            // SystemRights, compared as an int, are at or below PermissionLevel.Read.
            var sdb = new ItemPropertyMapperGridListColumnBuilder<Domain.System>(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Domain.System>());
            sdb.SetDefaultColumn(x => x.Number);
            sdb.SetDefaultColumn(x => x.Name);
            // Taken from the current project instance rather than injected. It is used at once for
            // the column choice and later for every rights check.
            this.user = ProjectBase.CurrentInstance.CurrentUser;
            if ((int)this.user.SystemRights <= (int)PermissionLevel.Read)
            {
                sdb.SetDefaultColumn(x => x.SystemComponent, y => y.ClassificationNumber);
            }
            // Selection changes in any of the four entity lists refresh the derived flags, so the
            // matching remove button enables or disables.
            Systems = new EntitiesListViewModel<Domain.System>(new EntitiesListView(), sdb.GetColumnDefinitions());
            Systems.SelectionChanged += (x) => { Refresh(); };

            var adb = new ItemPropertyMapperGridListColumnBuilder<Article>(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Article>());
            adb.SetDefaultColumn(x => x.Number);
            adb.SetDefaultColumn(x => x.Name);
            Articles = new EntitiesListViewModel<Article>(new EntitiesListView(), adb.GetColumnDefinitions());
            Articles.SelectionChanged += (x) => { Refresh(); };

            var pdb = new ItemPropertyMapperGridListColumnBuilder<Product>(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Product>());
            pdb.SetDefaultColumn(x => x.Number);
            pdb.SetDefaultColumn(x => x.Name);
            Products = new EntitiesListViewModel<Product>(new EntitiesListView(), pdb.GetColumnDefinitions());
            Products.SelectionChanged += (x) => { Refresh(); };

            // Occurrences show the article's number and name, their own classification number, and
            // the room's function number and name.
            var odb =new ItemPropertyMapperGridListColumnBuilder<Occurrence>(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>());
            odb.SetDefaultColumn(x => x.Article, y => y.Number);
            odb.SetDefaultColumn(x => x.Article, y => y.Name);
            odb.SetDefaultColumn(x => x.ClassificationNumber);
            odb.SetDefaultColumn(x => x.Room, y => y.RoomFunctionNumber);
            odb.SetDefaultColumn(x => x.Room, y => y.Name);
            Occurrences = new EntitiesListViewModel<Occurrence>(new EntitiesListView(), odb.GetColumnDefinitions());
            Occurrences.SelectionChanged += (x) => { Refresh(); };

            // Reload must come after all five list view models exist because it feeds each of
            // them. The read flags must come after Reload because this.file is first assigned
            // there.
            Reload(file);
            this.readableFile = this.file.CanBeRead(this.user);
            this.readOnlyFile = this.file.IsReadOnly(this.user);

            // A temporary path is applied after Reload, because Reload builds a new FileData that
            // would otherwise drop it.
            if (file.TempPath != null)
            {
                SelectFileNewFileSelected(file.TempPath);
            }
        }

        public Mediator Scope { get; private set; }

        /// <summary>
        /// Each new Editable is wired to Refresh and the previous one is unhooked. Edits in the
        /// name field then re-evaluate dirtiness and validity, and a replaced editable no longer
        /// triggers refreshes.
        /// </summary>
        public Editable<string> FileName
        {
            get { return this.fileName; }
            private set
            {
                // Returns early when the value equals the current one, avoiding a needless unhook,
                // rehook and notification.
                if (this.fileName == value) return;
                if (this.fileName != null)
                {
                    this.fileName.Changed -= this.Refresh;
                }
                this.fileName = value;
                this.fileName.Changed += this.Refresh;
                this.Notify(() => this.FileName);
            }
        }

        /// <summary>
        /// Same wiring as FileName, except that this setter is public.
        /// </summary>
        public Editable<string> FileDescription
        {
            get
            {
                return this.fileDescription;
            }

            set
            {
                if (this.fileDescription == value) return;
                if (this.fileDescription != null)
                {
                    this.fileDescription.Changed -= this.Refresh;
                }
                this.fileDescription = value;
                this.fileDescription.Changed += this.Refresh;
                this.Notify(() => this.FileDescription);
            }
        }
        public FileData FileData { get; private set; }

        /// <summary>
        /// Icon and Title read through FileData, so they follow whichever working copy is current.
        /// </summary>
        public ImageSource Icon { get { return FileData.Icon; } }

        public string Title { get { return FileData.NameAndExtension; } }

        public DelegateCommand OpenFileCommand { get; private set; }

        public DelegateCommand DownloadFileCommand { get; private set; }

        /// <summary>
        /// Empty when no entity is loaded; otherwise the entity's own EntityType text.
        /// </summary>
        public string FileEntityType
        {
            get
            {
                if (this.file == null)
                {
                    return string.Empty;
                }

                return this.file.EntityType;
            }
        }

        public bool IsEnabled
        {
            get { return CommitTask.Ready; }
        }

        /// <summary>
        /// Validation is shown only outside a pane, that is, for modal hosting.
        /// </summary>
        public Visibility ValidationVisibility
        {
            get
            {
                if (this.dialogContext == DialogContext.Pane)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Open, download and history apply only to a file already stored in the database; a new
        /// file hides them.
        /// </summary>
        public Visibility OpenDownloadButtonVisibility
        {
            get
            {
                if (!this.file.IsNew)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        public Visibility HistoryVisibility
        {
            get
            {
                if (!this.file.IsNew)
                {
                    return Visibility.Visible;
                }

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The button pair shown depends on the state's ButtonsToShow: OkCancel shows Ok and
        /// Cancel, New shows Undo and Save, and any other value hides both.
        /// </summary>
        public Visibility OkCancelVisibility
        {
            get
            {
                if (state.ButtonsToShow != ButtonStates.OkCancel)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        public Visibility UndoSaveVisibility
        {
            get
            {
                if (state.ButtonsToShow != ButtonStates.New)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Saving needs both a change and a valid state; CanSave hands this value to the dialog
        /// state.
        /// </summary>
        public bool SaveEnabled
        {
            get { return IsDirty && IsValid; }
        }

        /// <summary>
        /// True as soon as the name or description editable, any of the four entity lists, or the
        /// classification comparison reports a change.
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return FileDescription.IsDirty
                    || FileName.IsDirty
                    || Articles.HasChanged || Occurrences.HasChanged || Systems.HasChanged || Products.HasChanged
                    || HaveClassificationsChanged;
            }
        }

        public bool IsEditable
        {
            get
            {
                return this.readOnlyFile == false;
            }
        }

        /// <summary>
        /// A read-only file is never valid, which keeps SaveEnabled false for it. Otherwise the
        /// name must not be empty or blank, so a name of only spaces fails, and FileData must
        /// report itself valid.
        /// </summary>
        public bool IsValid
        {
            get
            {
                if (this.readOnlyFile)
                {
                    return false;
                }

                return string.IsNullOrWhiteSpace(this.FileName.Current) == false && this.FileData.IsValid;
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads: rights at or below Read, and
        /// either a SystemFile or a ProjectFile that already has at least one system. A ProjectFile
        /// with no systems stays hidden until the type picker adds some. The three sections below
        /// follow the same pattern using DefaultEquipmentRights.
        /// </summary>
        public bool IsSystemsEnabled
        {
            get { return (int)this.user.SystemRights <= (int)PermissionLevel.Read && (file.GetType() == typeof(SystemFile) || file.GetType() == typeof(ProjectFile) && FileData.Systems.Any()); }
        }

        public bool IsProductsEnabled
        {
            get { return this.user.DefaultEquipmentRights <= (int)PermissionLevel.Read && (file.GetType() == typeof(ProductFile) || file.GetType() == typeof(ProjectFile) && FileData.Products.Any()); }
        }

        public bool IsOccurrencesEnabled
        {
            get { return this.user.DefaultEquipmentRights <= (int)PermissionLevel.Read && (file.GetType() == typeof(OccurrenceFile) || file.GetType() == typeof(ProjectFile) && FileData.Occurrences.Any()); }
        }

        public bool IsArticlesEnabled
        {
            get { return this.user.DefaultEquipmentRights <= (int)PermissionLevel.Read && (file.GetType() == typeof(ArticleFile) || file.GetType() == typeof(ProjectFile) && FileData.Articles.Any()); }
        }

        public Visibility SystemsVisibility
        {
            get { return this.IsSystemsEnabled ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility ProductsVisibility
        {
            get { return this.IsProductsEnabled ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility OccurrencesVisibility
        {
            get { return this.IsOccurrencesEnabled ? Visibility.Visible : Visibility.Collapsed; }
        }

        public Visibility ArticlesVisibility
        {
            get { return this.IsArticlesEnabled ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// The properties section collapses when FileData has no type description.
        /// </summary>
        public Visibility FilePropertiesVisibility
        {
            get { return (FileData.TypeDescription==null) ? Visibility.Collapsed : Visibility.Visible; }
        }

        /// <summary>
        /// Compares the entity's stored classifications with the working copy, but only after the
        /// list view model reports a change. A null stored list counts as changed whenever the
        /// working list is non-null; otherwise a count difference, or any stored item missing from
        /// the working list, counts. Example: stored {A, B} against working {A, C} gives equal
        /// counts, but B is missing, so the result is true; stored {A, B} against {B, A} gives
        /// false because order is ignored.
        /// </summary>
        private bool HaveClassificationsChanged
        {
            get
            {
                if (Classifications.HasChanged == false)
                {
                    return false;
                }

                if (this.file.Classifications == null)
                {
                    return this.FileData.Classifications != null;
                }

                if (this.file.Classifications.Count != this.FileData.Classifications.Count)
                {
                    return true;
                }

                return this.file.Classifications.Any(x => this.FileData.Classifications.Contains(x) == false);
            }
        }

        public FileClassificationsListViewModel Classifications { get; private set; }

        public FileProgressViewModel FileProgress { get; private set; }

        public AsyncHelper<object> CommitTask { get; private set; }

        public EntitiesListViewModel<Domain.System> Systems { get; private set; }

        public EntitiesListViewModel<Article> Articles { get; private set; }

        public EntitiesListViewModel<Product> Products { get; private set; }

        public EntitiesListViewModel<Occurrence> Occurrences { get; private set; }

        /// <summary>
        /// Picking a type is offered only for a ProjectFile with no links yet, and not when both
        /// DefaultEquipmentRights and SystemRights exceed 1.
        /// </summary>
        public bool CanPickType
        {
            get
            {
                if (this.file.GetType() != typeof(Domain.ProjectFile))
                {
                    return false;
                }

                if (this.FileData.Articles.Any() || this.FileData.Occurrences.Any() || this.FileData.Products.Any() || this.FileData.Systems.Any())
                {
                    return false;
                }

                if (this.user.DefaultEquipmentRights > 1 && (int)this.user.SystemRights > 1)
                {
                    return false;
                }

                return true;
            }
        }

        public bool CanAddClassification
        {
            get
            {
                return this.readOnlyFile == false;
            }
        }

        /// <summary>
        /// A file with no article, occurrence, product or system links must keep at least one
        /// classification, so removal needs more than one classification plus a selection. When any
        /// link is present, a selection alone is enough.
        /// </summary>
        public bool CanRemoveClassification
        {
            get
            {
                if (this.readOnlyFile)
                {
                    return false;
                }

                // there is only one classification mandatory per file, not per file type
                if (this.FileData != null
                    && this.FileData.Articles.IsNullOrEmpty()
                    && this.FileData.Occurrences.IsNullOrEmpty()
                    && this.FileData.Products.IsNullOrEmpty()
                    && this.FileData.Systems.IsNullOrEmpty())
                {
                    return Classifications.FileClassifications.Count() > 1 && Classifications.Selection != null;
                }
                return Classifications.Selection != null;
            }
        }

        public bool CanAddArticle
        {
            get
            {
                return this.readOnlyFile == false;
            }
        }

        /// <summary>
        /// Removal needs a selected, writable article and more than one article in the list, so the
        /// last article cannot be removed. Example: with a single article selected, Values.Count()
        /// is 1 and the result is false.
        /// </summary>
        public bool CanRemoveArticle
        {
            get
            {
                if (this.readOnlyFile)
                {
                    return false;
                }

                return this.Articles.SelectedValue == null || this.Articles.SelectedValue.IsReadOnly ? false : this.Articles.Values.Count() > 1;
            }
        }

        public bool CanAddOccurrence
        {
            get
            {
                return this.readOnlyFile == false;
            }
        }

        /// <summary>
        /// Same shape as for articles, except the selection is rejected when its
        /// ArticleUserPermission is above Edit.
        /// </summary>
        public bool CanRemoveOccurrence
        {
            get
            {
                if (this.readOnlyFile)
                {
                    return false;
                }

                return this.Occurrences.SelectedValue == null || this.Occurrences.SelectedValue.ArticleUserPermission > PermissionLevel.Edit ? false : this.Occurrences.Values.Count() > 1;
            }
        }

        public bool CanAddProduct
        {
            get
            {
                return this.readOnlyFile == false;
            }
        }

        /// <summary>
        /// Here the cut-off is an ArticleUserPermission above Full; again the last product cannot
        /// be removed.
        /// </summary>
        public bool CanRemoveProduct
        {
            get
            {
                if (this.readOnlyFile)
                {
                    return false;
                }

                return this.Products.SelectedValue == null || this.Products.SelectedValue.ArticleUserPermission > PermissionLevel.Full ? false : this.Products.Values.Count() > 1;
            }
        }

        public bool CanAddSystem
        {
            get
            {
                return this.readOnlyFile == false;
            }
        }

        /// <summary>
        /// The system's own IsReadOnly check takes the current user; the last system cannot be
        /// removed.
        /// </summary>
        public bool CanRemoveSystem
        {
            get
            {
                if (this.readOnlyFile)
                {
                    return false;
                }

                return this.Systems.SelectedValue == null || this.Systems.SelectedValue.IsReadOnly(this.user) ? false : this.Systems.Values.Count() > 1;
            }
        }

        /// <summary>
        /// Both properties defer to the dialog state, which can ask CanSave and CanUndo in turn,
        /// but a read-only file disables them regardless.
        /// </summary>
        public bool IsSaveEnabled
        {
            get
            {
                if (this.readOnlyFile)
                {
                    return false;
                }

                return this.state.CanSave;
            }
        }

        public bool IsUndoEnabled
        {
            get
            {
                if (this.readOnlyFile)
                {
                    return false;
                }

                return this.state.CanUndo;
            }
        }

        /// <summary>
        /// Download and open depend only on the read flag computed in the constructor, not on
        /// whether the file is new.
        /// </summary>
        public bool IsDownloadEnabled
        {
            get
            {
                return this.readableFile;
            }
        }

        public bool IsOpenEnabled
        {
            get
            {
                return this.readableFile;
            }
        }

        /// <summary>
        /// Set by BeforeDelete and consumed by the next BeforeSelectionChanged, which then reloads
        /// instead of prompting.
        /// </summary>
        public bool IsDeleting
        {
            get;
            set;
        }

        public string VersionInfo
        {
            get
            {
                // Formatted with the invariant culture so the revision number does not vary with
                // the user's locale.
                return this.file.Revision.ToString(CultureInfo.InvariantCulture);
            }
        }

        public string CreatedInfo
        {
            get
            {
                // Builds the date, the LANG_BY language entry in lower case, a colon, and the
                // creator's full name, with nothing after the colon when CreatedBy is null.
                // ModifiedInfo does the same with the update fields.
                return string.Format("{0} {1}: {2}".FormatWith(this.file.Created, Language.GetLang("LANG_BY").ToLower(), this.file.CreatedBy != null ? this.file.CreatedBy.FullName : string.Empty));
            }
        }

        public string ModifiedInfo
        {
            get
            {
                return string.Format("{0} {1}: {2}".FormatWith(this.file.Updated, Language.GetLang("LANG_BY").ToLower(), this.file.UpdatedBy != null ? this.file.UpdatedBy.FullName : string.Empty));
            }
        }

        /// <summary>
        /// Replaces the entity and every piece of edit state built from it, then refreshes. It is
        /// called by the constructor, Undo, the commit's completion and a pending delete in the
        /// pane.
        /// </summary>
        public void Reload(File currentFile)
        {
            // Reloading first makes CreatedBy and UpdatedBy available before FileData and the info
            // strings read them.
            this.file = this.ReloadIfRequiredAttributesMissing(currentFile);
            FileData = new FileData(file);
            // Only the base name is editable: for a stored name of plan.pdf, the field shows plan.
            FileName = new Editable<string>(Path.GetFileNameWithoutExtension(file.Name));
            FileDescription = new Editable<string>(file.Description ?? string.Empty);
            // The classification list's change flag is cleared after the swap, so
            // HaveClassificationsChanged starts out false after a reload.
            Classifications.ChangeList(FileData.Classifications);
            Classifications.HasChanged = false;
            Systems.ChangeList(FileData.Systems, hasChanged: true);
            Articles.ChangeList(FileData.Articles, hasChanged: true);
            Occurrences.ChangeList(FileData.Occurrences, hasChanged: true);
            Products.ChangeList(FileData.Products, hasChanged: true);
            this.Refresh();
        }

        /// <summary>
        /// Offers to save only when there is a valid change and the user agrees. The method returns
        /// true in every case, so closing goes ahead whatever the answer.
        /// </summary>
        public bool IsClosing()
        {
            if (IsDirty && IsValid && this.AskForBool(Language.GetLang("LANG_DATA_CHANGED_DESC")))
            {
                CommitTask.Run(new object());
            }

            return true;
        }

        /// <summary>
        /// The progress display is reset before each run started here; the run started by IsClosing
        /// skips this reset.
        /// </summary>
        public void Save()
        {
            FileProgress.Reset();
            CommitTask.Run(new object());
        }

        /// <summary>
        /// Discards every edit by rebuilding the working state from the current entity.
        /// </summary>
        public void Undo()
        {
            this.Reload(this.file);
        }

        public void Close()
        {
            CloseDialog.Fire();
        }

        public bool CanSave()
        {
            return SaveEnabled;
        }

        public bool CanUndo()
        {
            return IsDirty;
        }

        //saves the file on the database and refreshes the context UI elements
        //only call this function from the UI thread
        private void SaveAndRefreshUi(bool fileIsNew, FilePersisterService persister)
        {
            // Save File to Db
            file = persister.SaveToDb();

            // Add file only if new
            if (!fileIsNew)
            {
                return;
            }

            //Add file to UI collection
            Scope.For<File>().Add.Fire(new[] { file });

            //shows the filepanel if it's not yet present in the idewindow
            Scope.Views.Show(typeof(FilePanelViewModel));

            //Focus new file in filePanel.
            Scope.For<File>().Selection.Set(file);
            // The FileWithContext selection is cleared after the new file is selected in the File
            // selection.
            Scope.For<FileWithContext>().Selection.Clear();
            Scope.Focus.Set<FilePanelViewModel>();
        }

        /// <summary>
        /// Handler for CommitTask.Changed.
        /// </summary>
        void CommitTaskChanged()
        {
            this.Notify(() => IsEnabled);
        }

        /// <summary>
        /// Fills in CreatedBy and UpdatedBy when either is missing. It reloads the entity in place
        /// through a mapper builder for its concrete type and returns the same instance. The casts
        /// are tried in the order project, article, occurrence, product, system; anything else
        /// falls through to the generic File builder.
        /// </summary>
        private File ReloadIfRequiredAttributesMissing(File currentFile)
        {
            if (currentFile.CreatedBy != null && currentFile.UpdatedBy != null)
            {
                // nothing to do here
                return currentFile;
            }

            var projectFile = currentFile as ProjectFile;
            if (projectFile != null)
            {
                // Reload with required attributes
                var builder = new DbItemMapperBuilder<ProjectFile>().Including(x => x.UpdatedBy).Including(x => x.CreatedBy);
                builder.Reload(projectFile);
                return projectFile;
            }

            var articleFile = currentFile as ArticleFile;
            if (articleFile != null)
            {
                // Reload with required attributes
                var builder = new DbItemMapperBuilder<ArticleFile>().Including(x => x.UpdatedBy).Including(x => x.CreatedBy);
                builder.Reload(articleFile);
                return articleFile;
            }

            var occurrenceFile = currentFile as OccurrenceFile;
            if (occurrenceFile != null)
            {
                // Reload with required attributes
                var builder = new DbItemMapperBuilder<OccurrenceFile>().Including(x => x.UpdatedBy).Including(x => x.CreatedBy);
                builder.Reload(occurrenceFile);
                return occurrenceFile;
            }

            var productFile = currentFile as ProductFile;
            if (productFile != null)
            {
                // Reload with required attributes
                var builder = new DbItemMapperBuilder<ProductFile>().Including(x => x.UpdatedBy).Including(x => x.CreatedBy);
                builder.Reload(productFile);
                return productFile;
            }

            var systemFile = currentFile as SystemFile;
            if (systemFile != null)
            {
                // Reload with required attributes
                var builder = new DbItemMapperBuilder<SystemFile>().Including(x => x.UpdatedBy).Including(x => x.CreatedBy);
                builder.Reload(systemFile);
                return systemFile;
            }

            {
                // Favourite file
                // Reload with required attributes
                var builder = new DbItemMapperBuilder<File>().Including(x => x.UpdatedBy).Including(x => x.CreatedBy);
                builder.Reload(currentFile);
                return currentFile;
            }
        }

        /// <summary>
        /// Offers one button for each file type the user's rights allow, with Cancel last. Articles
        /// and products need DefaultEquipmentRights at or below Full, occurrences at or below Edit,
        /// and systems need SystemRights at or below Full.
        /// </summary>
        private void ViewSelectType()
        {
            var fileTypeNameList = new List<string>();
            if (this.user.DefaultEquipmentRights <= (int)PermissionLevel.Full)
            {
                fileTypeNameList.Add(FileTypes.Article.ToString());
                fileTypeNameList.Add(FileTypes.Product.ToString());
            }

            if (this.user.DefaultEquipmentRights <= (int)PermissionLevel.Edit)
            {
                fileTypeNameList.Add(FileTypes.Occurrence.ToString());
            }

            if ((int)this.user.SystemRights <= (int)PermissionLevel.Full)
            {
                fileTypeNameList.Add(FileTypes.System.ToString());
            }

            fileTypeNameList.Add(Language.GetLang("LANG_CANCEL"));

            var options = new TaskDialogOptions
            {
                Owner = this.dialogContext == DialogContext.Pane ? this.Scope.Views.DialogOwner : Window.GetWindow(this.View),
                Title = Language.GetLang("LANG_LINK_FILE_TO_TYPE"),
                MainIcon = VistaTaskDialogIcon.None,
                MainInstruction = Language.GetLang("LANG_WHAT_TO_LINK_FILE_TO"),
                CommandButtons = fileTypeNameList.ToArray()
            };

            // A null command button result means the dialog closed without a choice; the method
            // then returns with nothing changed.
            var result = TaskDialog.Show(options);
            if (result.CommandButtonResult == null)
            {
                return;
            }

            // The result is an index into the same array given as buttons, so it maps back to the
            // label. The type labels are enum names from ToString, so Enum.Parse turns them back
            // into FileTypes.
            var stringResult = options.CommandButtons[(int)result.CommandButtonResult];
            if (stringResult == Language.GetLang("LANG_CANCEL"))
            {
                return;
            }

            this.FileTypePicked((FileTypes)Enum.Parse(typeof(FileTypes), stringResult));
            this.Refresh();
        }

        /// <summary>
        /// Opens the add dialog for the chosen type; a FileTypes value with no case only triggers
        /// the refresh.
        /// </summary>
        private void FileTypePicked(FileTypes fileType)
        {
            switch (fileType)
            {
                case FileTypes.Article:
                    this.ViewAddArticles();
                    break;
                case FileTypes.Occurrence:
                    this.ViewAddOccurrences();
                    break;
                case FileTypes.Product:
                    this.ViewAddProducts();
                    break;
                case FileTypes.System:
                    this.ViewAddSystems();
                    break;
            }

            this.Refresh();
        }

        private void Cancel()
        {
            CancelDialog.Fire();
        }

        /// <summary>
        /// Only flags the coming delete; the reload happens in BeforeSelectionChanged.
        /// </summary>
        private void BeforeDelete(IList<File> selectedFiles, OperationInfo operationInfo)
        {
            this.IsDeleting = true;
        }

        /// <summary>
        /// Sets Cancel to false, so this handler does not block the selection change. A pending
        /// delete is consumed here and turns into a reload of the current entity; otherwise, if
        /// there are savable edits, the user is asked whether to save them first.
        /// </summary>
        private void BeforeSelectionChanged(IList<File> selectedFiles, OperationInfo objectInfo)
        {
            objectInfo.Cancel = false;

            if (this.IsDeleting)
            {
                this.IsDeleting = false;
                this.Reload(this.file);
                return;
            }

            if (ShouldSaveBeforeSelectionChange() && this.AskForBool(Language.GetLang("LANG_DATA_CHANGED_DESC")))
            {
                this.Save();
            }
        }

        /// <summary>
        /// A prompt needs a loaded entity, focus on the File entity type, and a change that passes
        /// SaveEnabled.
        /// </summary>
        private bool ShouldSaveBeforeSelectionChange()
        {
            return this.file != null && Scope.Focus.GetFocusedEntityType() == typeof(File) && this.SaveEnabled;
        }

        /// <summary>
        /// Lets the open and download buttons re-query their state after the shared selection
        /// moves.
        /// </summary>
        private void OnFileSelectionChanged(IList<File> selectedFiles)
        {
            OpenFileCommand.RaiseCanExecuteChanged();
            DownloadFileCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Sets the working copy's path to the given value; the constructor's only call passes the
        /// temporary path.
        /// </summary>
        private void SelectFileNewFileSelected(string obj)
        {
            FileData.Path = obj;
            this.Refresh();
        }

        /// <summary>
        /// The picker starts from the current working classifications. Its result replaces them,
        /// and the same list instance goes to both the view model and FileData.
        /// </summary>
        private void ViewAddClassification()
        {
            this.Dialogs.FileClassificationMultiple(
                this.Scope.Views.DialogOwner,
                fc =>
                {
                    var list = fc.ToList();
                    this.Classifications.ChangeList(list);
                    this.FileData.Classifications = list;
                    this.Refresh();
                }, null, FileData.Classifications);
        }

        /// <summary>
        /// CanRemoveClassification is what guards the selection removed here.
        /// </summary>
        private void ViewRemoveClassification()
        {
            this.FileData.Classifications.Remove(this.Classifications.Selection);
            this.Classifications.ChangeList(this.FileData.Classifications);
            this.Refresh();
        }

        /// <summary>
        /// The picker's result replaces the article list rather than extending it, because the list
        /// is cleared before the result is added. The current articles are passed as the
        /// preselection, and PermissionLevel.Full is passed as the permission.
        /// </summary>
        private void ViewAddArticles()
        {
            this.Dialogs.ArticleMultipleWithPermission(
                this.Scope.Views.DialogOwner,
                l =>
                {
                    this.FileData.Articles.Clear();
                    this.FileData.Articles.AddRangeUnique(l);
                    this.Articles.ChangeList(this.FileData.Articles);
                    this.Refresh();
                }, PermissionLevel.Full, null, null, this.FileData.Articles.ToList());
        }

        /// <summary>
        /// Each remove handler edits FileData first, then re-feeds the list from it and refreshes,
        /// so the list view model and the working copy hold the same items.
        /// </summary>
        private void ViewRemoveSystem()
        {
            this.FileData.Systems.Remove(this.Systems.SelectedValue);
            this.Systems.ChangeList(this.FileData.Systems);
            this.Refresh();
        }

        private void ViewAddSystems()
        {
            // Restricts picks to systems whose id passes a SQL subquery. A system without a base
            // occurrence qualifies when the current database user's system_rights are at most 1; a
            // system with one qualifies when its base occurrence's article has article_permission
            // at most 1.
            var permissionFilter =
                new DbFilter(@"system.id IN (SELECT id FROM system s LEFT JOIN occurrence o ON (s.base_occurrence_id = o.occurrence_id) LEFT JOIN article a ON (o.article_id = a.article_id) WHERE (s.base_occurrence_id IS NULL AND (SELECT system_rights from users where username = current_user) <= 1) OR (s.base_occurrence_id IS NOT NULL AND a.article_permission <= 1))");

            // An empty term returns only the permission filter. Otherwise the name or number must
            // contain the term, and the permission filter still applies. Example: the term P-1
            // matches a system named Pump P-1 only if that system also passes the permission
            // subquery.
            Func<string, DbFilter> searchItemsDbFilterFunc = searchTerm =>
            {
                if (searchTerm.IsNullOrEmpty())
                {
                    return permissionFilter;
                }

                return DbFilter.For<Domain.System>(w => w.Where(x => x.Name).Contains(searchTerm).Or(x => x.Number).Contains(searchTerm))
                    .And(permissionFilter);
            };

            var factory = new DbItemMapperBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(ErrorHandling.DoNotWriteInErrorHandler), ProjectBase.CurrentInstance);
            var pListInnerSuggestionParameters = new EntityParameters<Domain.System>(factory)
                .WithDescription(x => x.NumberAndName)
                .SortBy(x => x.Number)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(x => x.Number);
                    cb.SetDefaultColumn(x => x.Name);
                })
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                {
                    // Each search builds a new SystemMapperBuilder with the injected executer and
                    // project.
                    var builder = new Domain.SystemMapperBuilder(new Domain.SystemMapper(), this.executer, this.project);

                    return builder.GetItems(
                        attributesToLoad,
                        searchItemsDbFilterFunc(searchTerm),
                        0,
                        0,
                        sortDescription.ToOrderByCollection());
                });

            var innerSelectors = new List<IInnerSelectorViewModel<Domain.System>>
            {
                {new InnerSuggestionViewModel<Domain.System>(pListInnerSuggestionParameters, factory)}
            };

            // The current systems are the dialog's preselection, and the callback below replaces
            // them with the confirmed selection.
            var config = new DialogConfiguration<Domain.System>(
                pListInnerSuggestionParameters,
                this.FileData.Systems.ToList(),
                true,
                innerSelectors,
                Language.GetLang("LANG_CHOOSE_SYSTEMS"));

            var system = new MultiSelectionViewModel<Domain.System>(
                this.Scope.Views.DialogOwner,
                config,
                selectedSystems =>
                {
                    this.FileData.Systems.Clear();
                    this.FileData.Systems.AddRangeUnique(selectedSystems);
                    this.Systems.ChangeList(this.FileData.Systems);
                    this.Refresh();
                },
                new DbItemMapperBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(ErrorHandling.DoNotWriteInErrorHandler), ProjectBase.CurrentInstance));

            new WpfUtilWrapper(this.Scope.Views.DialogOwner).ShowDialog(system.View, system);
        }

        /// <summary>
        /// Same sequence as the other remove handlers.
        /// </summary>
        private void ViewRemoveProduct()
        {
            this.FileData.Products.Remove(this.Products.SelectedValue);
            this.Products.ChangeList(this.FileData.Products);
            this.Refresh();
        }

        private void ViewAddProducts()
        {
            this.Dialogs.ProductMultipleWithPermission(
                this.Scope.Views.DialogOwner,
                l =>
                {
                    this.FileData.Products.Clear();
                    this.FileData.Products.AddRangeUnique(l);
                    this.Products.ChangeList(this.FileData.Products);
                    this.Refresh();
                }, PermissionLevel.Full, this.FileData.Products.ToList());
        }

        private void ViewRemoveArticle()
        {
            this.FileData.Articles.Remove(this.Articles.SelectedValue);
            this.Articles.ChangeList(this.FileData.Articles);
            this.Refresh();
        }

        private void ViewAddOccurrences()
        {
            // This snapshot comes from the list view model, not from FileData. It serves both as
            // the filter's exclusion list and as the dialog's preselection.
            var occurrences = this.Occurrences.Values.ToList();
            // Offers occurrences not yet linked, matched by id, whose ArticleUserPermission is
            // below Read.
            var occurrencesFilter = DbFilter.For<Occurrence>(
                w => w.Where(o => o.Id).NotIn(from s in occurrences select s.Id).And(o => o.ArticleUserPermission).IsLessThan(PermissionLevel.Read));

            // A search term is matched with OR against the occurrence's classification number and
            // the article's number, name, BimId and classification number. That result is then
            // ANDed with the base filter.
            Func<string, DbFilter> searchItemsDbFilterFunc = (searchText) =>
            {
                if (string.IsNullOrEmpty(searchText))
                {
                    return occurrencesFilter;
                }

                return DbFilter.For<Occurrence>(w => w.Where(x => x.ClassificationNumber).Contains(searchText)
                                                                            .Or(x => x.Article.Number).Contains(searchText)
                                                                            .Or(x => x.Article.Name).Contains(searchText)
                                                                            .Or(x => x.Article.BimId).Contains(searchText)
                                                                            .Or(x => x.Article.ClassificationNumber).Contains(searchText))
                                                            .And(occurrencesFilter);
            };

            var factory = new DbItemMapperBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(ErrorHandling.DoNotWriteInErrorHandler), ProjectBase.CurrentInstance);
            // These parameters describe the selected items, labelled by Label and sorted by
            // article number. listEditParameters below drive the searchable inner list with the
            // same columns.
            var pListInnerParameters = new EntityParameters<Occurrence>(factory)
                .WithDescription(x => x.Label)
                .SortBy(x => x.Article.Number)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(o => o.Article, a => a.Number);
                    cb.SetDefaultColumn(o => o.Article, a => a.BimId);
                    cb.SetDefaultColumn(o => o.Article, a => a.Name);
                    cb.SetDefaultColumn(o => o.ClassificationNumber);
                });

            var listEditParameters = new ItemListParameters<Occurrence>()
                .SortBy(x => x.Article.Number)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(o => o.Article, a => a.Number);
                    cb.SetDefaultColumn(o => o.Article, a => a.BimId);
                    cb.SetDefaultColumn(o => o.Article, a => a.Name);
                    cb.SetDefaultColumn(o => o.ClassificationNumber);
                })
                .SearchFilter(searchItemsDbFilterFunc);

            var innerSelectors = new List<IInnerSelectorViewModel<Occurrence>>
            {
                new InnerListViewModel<Occurrence>(listEditParameters, factory)
            };

            var config = new DialogConfiguration<Occurrence>(
                pListInnerParameters,
                occurrences,
                true,
                innerSelectors,
                Language.GetLang("LANG_SELECT_OCCURRENCES"));

            var occurrence = new MultiSelectionViewModel<Occurrence>(
                this.Scope.Views.DialogOwner,
                config,
                selectedOccurrences =>
                {
                    // The confirmed selection replaces the linked occurrences instead of extending
                    // them.
                    this.FileData.Occurrences.Clear();
                    this.FileData.Occurrences.AddRangeUnique(selectedOccurrences);
                    this.Occurrences.ChangeList(this.FileData.Occurrences);
                    this.Refresh();
                },
                factory);

            new WpfUtilWrapper(this.Scope.Views.DialogOwner).ShowDialog(occurrence.View, occurrence);
        }

        private void ViewRemoveOccurrence()
        {
            this.FileData.Occurrences.Remove(this.Occurrences.SelectedValue);
            this.Occurrences.ChangeList(this.FileData.Occurrences);
            this.Refresh();
        }

        /// <summary>
        /// Re-announces every derived property the view binds to. Any new property whose value
        /// depends on edits needs a line here, or the view keeps showing its old value.
        /// </summary>
        private void Refresh()
        {
            this.Notify(() => IsArticlesEnabled);
            this.Notify(() => IsOccurrencesEnabled);
            this.Notify(() => IsProductsEnabled);
            this.Notify(() => IsSystemsEnabled);

            this.Notify(() => ArticlesVisibility);
            this.Notify(() => OccurrencesVisibility);
            this.Notify(() => ProductsVisibility);
            this.Notify(() => SystemsVisibility);

            this.Notify(() => IsValid);
            this.Notify(() => IsUndoEnabled);
            this.Notify(() => IsSaveEnabled);
            this.Notify(() => IsDirty);

            this.Notify(() => CanPickType);

            this.Notify(() => CanRemoveArticle);
            this.Notify(() => CanRemoveClassification);
            this.Notify(() => CanRemoveOccurrence);
            this.Notify(() => CanRemoveProduct);
            this.Notify(() => CanRemoveSystem);

            this.Notify(() => OkCancelVisibility);
            this.Notify(() => UndoSaveVisibility);
            // Bindings to members of FileData re-read the working copy, which Reload and the add
            // dialogs may have replaced or changed.
            this.Notify(() => FileData);
        }
    }
}
