/*
 * Backs a WPF property view for one file, letting the user edit its name, description,
 * classifications, responsibility and the systems, articles, products, occurrences, rooms, room
 * templates, room levels or projects it is linked to. Edits collect in a FileData built from the
 * file, in Editable wrappers and in per-entity list view models, and every edit ends in Refresh,
 * which re-raises the notifications and command states that depend on them. A dialog-state object
 * chosen from the DialogContext decides which button pair shows and carries out save and undo; in
 * pane mode the class also listens to the mediator's file selection and delete events so unsaved
 * changes can be offered for saving first. Saving goes through CommitTask: DoSaveFile prepares the
 * file, stores its content and writes the database, then OnSaveFileComplete reloads from the saved
 * file and announces the edit. Only one associated-entity panel is shown at a time: the first
 * entry of the associated-item list whose condition holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Desktop.Common.CommonDialogs;
using Desktop.Common.Dialogs.EntitySelection.Multiple;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Selectors;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;
using Desktop.Common.FileClassifications;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Domain;
using File = Domain.File;
using Domain.Services;
using Domain.Services.Files;
using Domain.Services.Responsibilities;
using Frontend.Controls.WPF;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.Misc;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.DI;
using Frontend.Infrastructure.Notification;
using Infrastructure.Notification;
using Frontend.WPF.Dialogs;
using Frontend.WPF.Multithreading;
using Frontend.WPF.Utils;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Languages;
using TaskDialogInterop;
using TaskDialog = TaskDialogInterop.TaskDialog;

namespace Desktop.Common.Files
{
    public sealed class FileViewModel : ViewModelBase<FilePropertyView>, IDialogStateContext
    {
        /// <summary>
        /// Built lazily at the end of the constructor because its entries capture the list views
        /// and commands created there. While it is still null, during the Reload the constructor
        /// runs, GetCurrentAssociatedItemInfo falls back to its error entry.
        /// </summary>
        private readonly Lazy<List<AssociatedItemInfo>> associatedItemInfoMap;
        private readonly IProjectService projectService;
        private readonly IResponsibilityService responsibilityService;
        private Editable<Responsibility> selectedResponsibility;
        private readonly GetMainWindow getMainWindow;
        private readonly IDialogState state;
        private readonly DialogContext dialogContext;
        private readonly IUiThreadMarshaller threadMarshaller;
        private readonly IFileService fileService;
        private readonly IGenericFileService genericFileService;
        private readonly IDesktopGenericFileService desktopGenericFileService;
        private readonly IDbItemBuilderFactory itemMapperBuilderFactory;
        private readonly IPerspectiveModule module;
        private readonly IUserPermission user;
        private readonly ICommonArticleDialogs articleDialog;
        private readonly ILegacyDialog legacyDialog;
        private readonly IFilePersisterServiceFactory filePersisterServiceFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;
        /// <summary>
        /// readableFile and readOnlyFile are taken once in the constructor, from the reloaded file
        /// and the user; later reloads and saves do not recompute them, so the Can and Is checks
        /// that read them keep the value from when the view model was built.
        /// </summary>
        private readonly bool readableFile;
        private readonly bool readOnlyFile;
        /// <summary>
        /// The mediator through which file selection, focus, add and edit events are exchanged with
        /// other views; every handler this instance registers on it is removed together in
        /// OnUnsubscribeFromEvents.
        /// </summary>
        private readonly Mediator scope;
        private File file;
        private Editable<string> fileName;
        private Editable<string> fileDescription;
        // Set by DoSaveFile once the file is stored and saved to the database.
        private bool saved;

        /// <summary>
        /// The "will be converted" notice applies to a typed file that has no related entities
        /// left: saved so, it becomes an unassigned file.
        /// </summary>
        public bool ShowWillBeConverted
        {
            get
            {
                // Example: for a file whose type the generic file service does not count as
                // unassigned, and that is not a ProjectFile carrying an unassigned type, removing
                // its last linked entity makes HaveRelatedEntities false and this true; an
                // unassigned file never shows the notice.
                return
                    !IsUnassignedFile(file) &&
                    !FileData.HaveRelatedEntities;
            }
        }

        /// <summary>
        /// These Associated properties all read the entry GetCurrentAssociatedItemInfo picks, which
        /// re-evaluates every condition on each read, so bindings see a new panel only when Refresh
        /// notifies these properties by name.
        /// </summary>
        public string AssociatedItemTitle
        {
            get { return Language.GetLang(GetCurrentAssociatedItemInfo().TitleConstant); }
        }

        public bool AssociatedItemCanAddRemove
        {
            get { return GetCurrentAssociatedItemInfo().ShowAddRemove; }
        }

        public DelegateCommand AssociatedItemAddCommand
        {
            get { return GetCurrentAssociatedItemInfo().AddCommand; }
        }

        public DelegateCommand AssociatedItemRemoveCommand
        {
            get { return GetCurrentAssociatedItemInfo().RemoveCommand; }
        }

        public object AssociatedItemContent
        {
            get { return GetCurrentAssociatedItemInfo().Content; }
        }

        public bool HaveAssociatedItemContent
        {
            get { return GetCurrentAssociatedItemInfo().Content != null; }
        }

        /// <summary>
        /// Returns the first entry in list order whose condition holds, so the order sets priority:
        /// a file that qualifies for both systems and articles shows systems. With no match, or
        /// before the lazy list exists, a throwaway entry titled LANG_ERROR with no commands or
        /// content is returned, so ShowAddRemove and HaveAssociatedItemContent read false.
        /// </summary>
        private AssociatedItemInfo GetCurrentAssociatedItemInfo()
        {
            return associatedItemInfoMap?.Value.FirstOrDefault(x => x.Applicable) ??
                   new AssociatedItemInfo(() => true) {TitleConstant = "LANG_ERROR"};
        }

        /// <summary>
        /// Content reads each list view model's View once, when the Lazy is first evaluated, so the
        /// list view models must exist by then and must not be replaced afterwards. The projects
        /// and responsibility entries carry no commands, so their panels show without add and
        /// remove buttons. The responsibility entry comes last, so any earlier entry whose
        /// condition also holds wins.
        /// </summary>
        private List<AssociatedItemInfo> BuildAssociatedItemInfo()
        {
            return new List<AssociatedItemInfo>
                   {
                       new AssociatedItemInfo(() => IsSystemsEnabled)
                       {
                           TitleConstant = "LANG_SYSTEMS",
                           AddCommand = AddSystemsCommand,
                           RemoveCommand = RemoveSystemsCommand,
                           Content = Systems.View
                       },
                       new AssociatedItemInfo(() => IsArticlesEnabled)
                       {
                           TitleConstant = "LANG_ARTICLES",
                           AddCommand = AddArticlesCommand,
                           RemoveCommand = RemoveArticlesCommand,
                           Content = Articles.View
                       },
                       new AssociatedItemInfo(() => IsProductsEnabled)
                       {
                           TitleConstant = "LANG_PRODUCTS",
                           AddCommand = AddProductsCommand,
                           RemoveCommand = RemoveProductsCommand,
                           Content = Products.View
                       },
                       new AssociatedItemInfo(() => IsOccurrencesEnabled)
                       {
                           TitleConstant = "LANG_OCCURRENCES",
                           AddCommand = AddOccurrencesCommand,
                           RemoveCommand = RemoveOccurrencesCommand,
                           Content = Occurrences.View
                       },
                       new AssociatedItemInfo(() => IsRoomsEnabled)
                       {
                           TitleConstant = "LANG_ROOMS",
                           AddCommand = AddRoomsCommand,
                           RemoveCommand = RemoveRoomsCommand,
                           Content = Rooms.View
                       },
                       new AssociatedItemInfo(() => IsRoomTemplatesEnabled)
                       {
                           TitleConstant = "LANG_STANDARD_ROOMS",
                           AddCommand = AddRoomTemplatesCommand,
                           RemoveCommand = RemoveRoomTemplatesCommand,
                           Content = RoomTemplates.View
                       },
                       new AssociatedItemInfo(() => IsRoomLevelsEnabled)
                       {
                           TitleConstant = "LANG_ROOM_FUNCTIONS",
                           AddCommand = AddRoomLevelsCommand,
                           RemoveCommand = RemoveRoomLevelsCommand,
                           Content = RoomLevels.View
                       },
                       new AssociatedItemInfo(() => IsProjectsEnabled)
                       {
                           TitleConstant = "LANG_PROJECTS",
                           AddCommand = null,
                           RemoveCommand = null,
                           Content = Projects.View
                       },
                       new AssociatedItemInfo(() => IsResponsibilitiesEnabled)
                       {
                           TitleConstant = "LANG_RESPONSIBILITY",
                           AddCommand = null,
                           RemoveCommand = null,
                           Content = ResponsibilitySelector
                       }
                    };
        }


        /// <summary>
        /// &amp;&amp; binds tighter than ||, so this is true when FileData's current type is
        /// ProjectFile, or for an unassigned file that already has projects. Unlike the other panel
        /// rules it checks FileData.CurrentFileType rather than the runtime type, and it needs no
        /// permission.
        /// </summary>
        private bool IsProjectsEnabled => this.FileData.CurrentFileType == typeof(ProjectFile) ||
                                          IsUnassignedFile(file) &&
                                          FileData.Projects.Any();

        private IEntitiesListViewModel<ProjectEntity> Projects { get; }

        /// <summary>
        /// Makes the current project the file's only project and refills the list view;
        /// FileTypePicked calls this when the user links the file to a project, with no picker
        /// dialog in between.
        /// </summary>
        private void SetFileProject()
        {
            this.FileData.Projects.Clear();
            this.FileData.Projects.Add(projectService.GetCurrentProjectEntity());

            Projects.ChangeList(this.FileData.Projects);
        }

        /// <summary>
        /// Built once in the constructor; it holds the empty sentinel only when article rights are
        /// not restricted by responsibility.
        /// </summary>
        public IEnumerable<Responsibility> Responsibilites { get; }

        /// <summary>
        /// Sentinel that lets the user choose no responsibility. OnResponsibilityChanged matches it
        /// by reference and turns it back into null before it reaches FileData.
        /// </summary>
        private static readonly Responsibility EmptyResponsibility = new Responsibility { Name = string.Empty, Code = string.Empty };

        public bool CanEditResponsibility => !readOnlyFile;

        public Editable<Responsibility> SelectedResponsibility
        {
            get { return selectedResponsibility; }
            // Moves the Changed subscription from the old Editable to the new one, so only the
            // current wrapper drives OnResponsibilityChanged. The new value is subscribed without
            // a null check, so it must not be null; Reload always assigns a fresh Editable here.
            set
            {
                if (selectedResponsibility == value)
                {
                    return;
                }

                if (selectedResponsibility != null)
                {
                    selectedResponsibility.Changed -= OnResponsibilityChanged;
                }

                selectedResponsibility = value;

                selectedResponsibility.Changed += OnResponsibilityChanged;

                Notify(() => SelectedResponsibility);
            }
        }

        /// <summary>
        /// Shown only for an unassigned file with no linked entities; as the last associated-item
        /// entry, any earlier panel whose condition also holds takes precedence.
        /// </summary>
        public bool IsResponsibilitiesEnabled => IsUnassignedFile(file) && !FileData.HaveRelatedEntities;

        private ContentControl ResponsibilitySelector { get; }

        private bool HasResponsibilitesChanged => selectedResponsibility?.IsDirty ?? false;

        /// <summary>
        /// Marking unassigned is offered only for a saved file the user may write whose current
        /// FileData type is ProjectFile.
        /// </summary>
        private bool CanMarkUnassigned => file != null && !file.IsReadOnly(user) && FileData.CurrentFileType == typeof(ProjectFile) && !file.IsNew;

        /// <summary>
        /// Runs whenever the selected Editable changes. The empty sentinel and any responsibility
        /// that is still new are stored as null, so FileData never holds either; Refresh then
        /// updates the dirty state, the panel choice and the commands.
        /// </summary>
        private void OnResponsibilityChanged()
        {
            var selectedEntry = SelectedResponsibility.Current;

            if (selectedEntry != null)
            {
                if (selectedEntry == EmptyResponsibility || selectedEntry.IsNew)
                {
                    selectedEntry = null;
                }
            }

            FileData.Responsibility = selectedEntry;

            Refresh();
        }

        /// <summary>
        /// Starts from the responsibilities the current user may write; the sentinel is appended at
        /// the end when addEmpty is true. Sorting is applied later through the collection view, not
        /// to this list.
        /// </summary>
        private IEnumerable<Responsibility> GetSelectableResponsibilities(bool addEmpty)
        {
            var responsibilities = responsibilityService.GetWritableResponsibilitiesForCurrentUser().AsList();

            if (addEmpty)
            {
                responsibilities.Add(EmptyResponsibility);
            }

            return responsibilities;
        }

        /// <summary>
        /// Used when marking the file unassigned. FileData.Clear runs first; when article rights
        /// are restricted by responsibility the first writable responsibility is assigned, or null
        /// if the user has none. The Editable then shows that value, or the empty sentinel when
        /// FileData holds none.
        /// </summary>
        private void SetFileResponsibility()
        {
            FileData.Clear();

            if (responsibilityService.IsArticleRightsRestrictedByResponsibility())
            {
                FileData.Responsibility = responsibilityService.GetWritableResponsibilitiesForCurrentUser().FirstOrDefault();
            }

            selectedResponsibility.Current = FileData.Responsibility ?? EmptyResponsibility;
        }

        /// <summary>
        /// Refresh follows SetFileResponsibility so the panel choice, dirty state and command
        /// states follow the changed FileData.
        /// </summary>
        private void MarkUnassigned()
        {
            SetFileResponsibility();
            Refresh();
        }

        /// <summary>
        /// A file counts as unassigned when the generic file service treats its runtime type as
        /// unassigned, or when CanBecomeUnassignedFile holds. A null file is never unassigned.
        /// </summary>
        private bool IsUnassignedFile(File file)
        {
            if (file == null)
            {
                return false;
            }

            // CanBecomeUnassignedFile reads the file field, not the argument; every caller in this
            // class passes that field.
            return genericFileService.IsUnassignedFile(file.GetType()) || CanBecomeUnassignedFile();
        }

        /// <summary>
        /// True for a ProjectFile whose FileData currently carries a type the service treats as
        /// unassigned, so such a file already gets the unassigned-file panels and rules before it
        /// is saved.
        /// </summary>
        private bool CanBecomeUnassignedFile()
        {
            if (file == null)
            {
                return false;
            }

            return file.GetType() == typeof(ProjectFile) && genericFileService.IsUnassignedFile(FileData.CurrentFileType);
        }

        private DelegateCommand AddSystemsCommand { get; }

        private DelegateCommand RemoveSystemsCommand { get; }

        /// <summary>
        /// The parentheses make the read permission apply to both cases; inside them &amp;&amp;
        /// binds tighter than ||, so the second case is an unassigned file that already lists
        /// systems.
        /// </summary>
        private bool IsSystemsEnabled => user.SystemRights.HasReadPermission() &&
                                         (file.GetType() == typeof(SystemFile) ||
                                          IsUnassignedFile(file) &&
                                          FileData.Systems.Any());

        private IEntitiesListViewModel<Domain.System> Systems { get; }

        private bool CanAddSystem => !readOnlyFile;

        /// <summary>
        /// Removal needs a writable file, a selected system that is not read-only for this user,
        /// and at least one listed system.
        /// </summary>
        private bool CanRemoveSystem
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                if (Systems.SelectedValue == null || Systems.SelectedValue.IsReadOnly(user))
                {
                    return false;
                }

                return Systems.Values.Any();
            }
        }

        /// <summary>
        /// The edit goes to FileData first and the list view model is refilled from it, so the list
        /// shown and what DoSaveFile hands to the persister stay the same; Refresh then updates
        /// IsDirty and the command states.
        /// </summary>
        private void ViewRemoveSystem()
        {
            FileData.Systems.Remove(Systems.SelectedValue);
            Systems.ChangeList(FileData.Systems);
            Refresh();
        }

        private void ViewAddSystems()
        {
            // Raw SQL limits the pickable systems: a system without a base occurrence qualifies
            // when the current database user's system_rights value is at most 1, and one with a
            // base occurrence qualifies when its article's article_permission is at most 1. The
            // filter is ANDed onto every search.
            DbFilter permissionFilter = new DbFilter("system.id IN (SELECT id FROM system s LEFT JOIN occurrence o ON (s.base_occurrence_id = o.occurrence_id) LEFT JOIN article a ON (o.article_id = a.article_id) WHERE (s.base_occurrence_id IS NULL AND (SELECT system_rights from users where username = current_user) <= 1) OR (s.base_occurrence_id IS NOT NULL AND a.article_permission <= 1))");
            Func<string, DbFilter> searchItemsDbFilterFunc = searchTerm =>
            {
                if (!string.IsNullOrEmpty(searchTerm))
                {
                    return DbFilter.For<Domain.System>(w =>
                            w.Where(x => x.Name).Contains(searchTerm)
                             .Or(x => x.Number).Contains(searchTerm)
                    ).And(permissionFilter);
                }

                return permissionFilter;
            };

            // Describes how the picker lists systems: labelled by NumberAndName, sorted by Number,
            // with number and name as default columns, and loaded through the item builder with
            // the current search filter and sort order.
            var listParameters = new ListParameters<Domain.System>(itemMapperBuilderFactory)
                .WithDescription(x => x.NumberAndName)
                .SortBy(x => x.Number)
                .DefaultColumns(
                    cb =>
                    {
                        cb.SetDefaultColumn(x => x.Number);
                        cb.SetDefaultColumn(x => x.Name);
                    })
                .FilterBy((searchTerm, sortDescription, attributesToLoad) =>
                          itemMapperBuilderFactory.Get<Domain.System>()
                                                  .GetItems(
                                                      attributesToLoad,
                                                      searchItemsDbFilterFunc(searchTerm),
                                                      0, 0,
                                                      sortDescription.ToOrderByCollection()
                                                  )
                );

            // The column builder factory comes straight from the DI container rather than through
            // the constructor; the same factory feeds the inner selector and the multi-selection
            // view model.
            var columnBuilderFactory = Frontend.Infrastructure.DI.Container.Instance.Get<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Domain.System>>>();

            // Systems use a suggestion-style inner selector; the occurrence and room pickers below
            // use InnerListViewModel with a separate search filter instead.
            var innerSelectorViewModelList = new List<IInnerSelectorViewModel<Domain.System>>
            {
                new InnerSuggestionViewModel<Domain.System>(
                    listParameters,
                    columnBuilderFactory,
                    propertyMapperFactory,
                    ListExporterFactory.Create())
            };

            // A ToList copy of the current systems is handed to the dialog, so the dialog works on
            // its own list rather than on FileData.Systems.
            var dialog = new DialogConfiguration<Domain.System>(
                listParameters,
                FileData.Systems.ToList(),
                true,
                innerSelectorViewModelList,
                Language.GetLang("LANG_CHOOSE_SYSTEMS"));

            var viewModel = new MultiSelectionViewModel<Domain.System>(columnBuilderFactory,
                                                                        propertyMapperFactory,
                                                                        ListExporterFactory);

            // The callback replaces FileData.Systems entirely with the chosen set; AddRangeUnique
            // keeps duplicates out, then the list view is refilled and Refresh runs.
            viewModel.Configure(
                dialog,
                selectedSystems =>
                {
                    FileData.Systems.Clear();

                    FileData.Systems.AddRangeUnique(selectedSystems);
                    Systems.ChangeList(FileData.Systems);
                    Refresh();
                }
            );

            new WpfUtilWrapper().ShowDialog(viewModel.View, viewModel);
        }

        private DelegateCommand AddProductsCommand { get; }

        private DelegateCommand RemoveProductsCommand { get; }

        /// <summary>
        /// Products share the default equipment read right with articles and occurrences; apart
        /// from that the rule matches IsSystemsEnabled, with ProductFile as the typed case.
        /// </summary>
        private bool IsProductsEnabled => user.DefaultEquipmentRights.HasReadPermission() &&
                                          (file.GetType() == typeof(ProductFile) ||
                                           IsUnassignedFile(file) &&
                                           FileData.Products.Any());

        private IEntitiesListViewModel<Product> Products { get; }

        private bool CanAddProduct => !readOnlyFile;

        private bool CanRemoveProduct
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                // Removal stops when the product's ProductUserPermission is greater than
                // PermissionLevel.ReadOnly in the enum's ordering, so only levels at or below
                // ReadOnly allow it.
                if (Products.SelectedValue == null || Products.SelectedValue.ProductUserPermission > PermissionLevel.ReadOnly)
                {
                    return false;
                }

                return Products.Values.Any();
            }
        }

        private void ViewRemoveProduct()
        {
            FileData.Products.Remove(Products.SelectedValue);
            Products.ChangeList(FileData.Products);
            Refresh();
        }

        /// <summary>
        /// Uses the shared article dialogs, owned by the main window. The current products are
        /// offered as the default selection and NoPermission is the lowest permission accepted; the
        /// callback replaces FileData.Products with the chosen set, deduplicated.
        /// </summary>
        private void ViewAddProducts()
        {
            articleDialog.SelectProducts(
                new SelectProductsOptions
                {
                    Owner = getMainWindow(),
                    OkCallback = selectedProducts =>
                                {
                                    FileData.Products.Clear();

                                    FileData.Products.AddRangeUnique(selectedProducts);
                                    Products.ChangeList(FileData.Products);
                                    Refresh();
                                },
                    CanOkCallback = _ => true,
                    MinimumPermission = PermissionLevel.NoPermission,
                    DefaultSelection = FileData.Products
                }
                );
        }

        private DelegateCommand AddOccurrencesCommand { get; }
        private DelegateCommand RemoveOccurrencesCommand { get; }
        /// <summary>
        /// The inner parentheses spell out the same grouping that &amp;&amp; over || gives the
        /// other panel rules.
        /// </summary>
        private bool IsOccurrencesEnabled => user.DefaultEquipmentRights.HasReadPermission() &&
                                             (file.GetType() == typeof(OccurrenceFile) ||
                                              (IsUnassignedFile(file) && FileData.Occurrences.Any()));

        private IEntitiesListViewModel<Occurrence> Occurrences { get; }

        private bool CanAddOccurrence => !readOnlyFile;

        private bool CanRemoveOccurrence
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                // Removal stops when the selected occurrence's UserPermission is greater than
                // PermissionLevel.Editor in the enum's ordering.
                if (Occurrences.SelectedValue == null || Occurrences.SelectedValue.UserPermission > PermissionLevel.Editor)
                {
                    return false;
                }

                return Occurrences.Values.Any();
            }
        }

        private void ViewAddOccurrences()
        {
            // Snapshot of the linked occurrences; it feeds both the NotIn part of the filter below
            // and the dialog's starting list, and the callback later rebuilds FileData.Occurrences
            // from scratch.
            var occurrences = Occurrences.Values.ToList();
            // Already linked occurrences are excluded, as are those without access and those with
            // user permission at or above WriteAccess (read only). The stored occurrence_permission
            // is UserPermission (older code named it Permission, its no-access values
            // SystemPermission.NoReadLink/NoAccess; PermissionLevel has NoAccess).
            var occurrencesFilter = DbFilter.For<Occurrence>(w => w
                .Where(o => o.Id).NotIn(occurrences.Select(s => s.Id))
                .And(o => o.UserPermission).NotIn(new Enum[] { PermissionLevel.NoAccess })
                .And(o => o.UserPermission).IsLessThan(PermissionLevel.WriteAccess));

            // With a search text, an occurrence matches when its classification number, or its
            // article's number, name, BimId or classification number, contains the text, always
            // ANDed with the base filter. Example: searching 100 can list an accessible occurrence
            // of article 1001, but never one already linked to the file.
            Func<string, DbFilter> searchItemsDbFilterFunc = searchText => string.IsNullOrEmpty(searchText) ?
                            occurrencesFilter :
                            DbFilter.For<Occurrence>(w => w
                                .Where(x => x.ClassificationNumber).Contains(searchText)
                                .Or(x => x.Article.Number).Contains(searchText)
                                .Or(x => x.Article.Name).Contains(searchText)
                                .Or(x => x.Article.BimId).Contains(searchText)
                                .Or(x => x.Article.ClassificationNumber).Contains(searchText)
                                ).And(occurrencesFilter);

            // listParameters configures the dialog itself; itemListParameters below repeats the
            // same sort and columns for the inner list and is the one that carries the search
            // filter.
            var listParameters = new ListParameters<Occurrence>(itemMapperBuilderFactory)
                .WithDescription(x => x.Label)
                .SortBy(x => x.Article.Number)
                .DefaultColumns(
                    cb =>
                    {
                        cb.SetDefaultColumn(o => o.Article, a => a.Number);
                        cb.SetDefaultColumn(o => o.Article, a => a.BimId);
                        cb.SetDefaultColumn(o => o.Article, a => a.Name);
                        cb.SetDefaultColumn(o => o.ClassificationNumber);
                    }
                );

            var itemListParameters =
                new ItemListParameters<Occurrence>(propertyMapperFactory.Get<Occurrence>())
                    .SortBy(x => x.Article.Number)
                    .DefaultColumns(
                        cb =>
                        {
                            cb.SetDefaultColumn(o => o.Article, a => a.Number);
                            cb.SetDefaultColumn(o => o.Article, a => a.BimId);
                            cb.SetDefaultColumn(o => o.Article, a => a.Name);
                            cb.SetDefaultColumn(o => o.ClassificationNumber);
                        })
                    .SearchFilter(searchItemsDbFilterFunc);

            var columnBuilderFactory = Frontend.Infrastructure.DI.Container.Instance.Get<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Occurrence>>>
                ();

            var innerSelectorViewModelList = new List<IInnerSelectorViewModel<Occurrence>>
            {
                new InnerListViewModel<Occurrence>(itemListParameters, columnBuilderFactory.Create(),
                                                   itemMapperBuilderFactory, ListExporterFactory.Create())
            };

            var dialog = new DialogConfiguration<Occurrence>(
                listParameters,
                occurrences,
                true,
                innerSelectorViewModelList,
                Language.GetLang("LANG_SELECT_OCCURRENCES"));

            var viewModel = new MultiSelectionViewModel<Occurrence>(columnBuilderFactory,
                                                                    propertyMapperFactory,
                                                                    ListExporterFactory);

            // Same replacement pattern as the other pickers: clear, add the chosen occurrences
            // without duplicates, refill the list view, then Refresh.
            viewModel.Configure(
                dialog,
                selectedOccurrences =>
                {
                        FileData.Occurrences.Clear();

                    FileData.Occurrences.AddRangeUnique(selectedOccurrences);
                    Occurrences.ChangeList(FileData.Occurrences);
                    Refresh();
                }
            );

            new WpfUtilWrapper().ShowDialog(viewModel.View, viewModel);
        }

        private void ViewRemoveOccurrence()
        {
            FileData.Occurrences.Remove(Occurrences.SelectedValue);
            Occurrences.ChangeList(FileData.Occurrences);
            Refresh();
        }

        private DelegateCommand AddArticlesCommand { get; }
        private DelegateCommand RemoveArticlesCommand { get; }
        /// <summary>
        /// Articles go through CanSeeArticleFiles, which, unlike the other panel rules, also guards
        /// against a null user or file.
        /// </summary>
        private bool IsArticlesEnabled => CanSeeArticleFiles();

        private IEntitiesListViewModel<Domain.Article> Articles { get; }

        private bool CanAddArticle => !readOnlyFile;

        private bool CanRemoveArticle
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                if (Articles.SelectedValue == null || Articles.SelectedValue.IsReadOnly(user))
                {
                    return false;
                }

                return Articles.Values.Any();
            }
        }

        /// <summary>
        /// Returns false for a missing user or file; otherwise needs default equipment read rights
        /// and either an ArticleFile or an unassigned file already linked to articles.
        /// </summary>
        private bool CanSeeArticleFiles()
        {
            if (user == null || file == null)
            {
                return false;
            }

            return user.DefaultEquipmentRights.HasReadPermission() &&
                   (file.GetType() == typeof(ArticleFile) ||
                    IsUnassignedFile(file) &&
                    FileData.Articles.Any());
        }

        /// <summary>
        /// Same flow as ViewAddProducts with the article selector: the current articles as default
        /// selection, and FileData.Articles replaced by the chosen set in the callback.
        /// </summary>
        private void ViewAddArticles()
        {
            articleDialog.SelectArticles(
                new SelectArticlesOptions
                {
                    Owner = getMainWindow(),
                    OkCallback = selectedArticles =>
                                {
                                    FileData.Articles.Clear();

                                    FileData.Articles.AddRangeUnique(selectedArticles);
                                    Articles.ChangeList(FileData.Articles);
                                    Refresh();
                                },
                    CanOkCallback = _ => true,
                    MinimumPermission = PermissionLevel.NoPermission,
                    DefaultSelection = FileData.Articles
                }
                );
        }

        private void ViewRemoveArticle()
        {
            FileData.Articles.Remove(Articles.SelectedValue);
            Articles.ChangeList(FileData.Articles);
            Refresh();
        }

        /// <summary>
        /// Close fires CloseDialog, and OnSaveFileComplete fires it after a successful save in a
        /// modal dialog; Cancel fires CancelDialog.
        /// </summary>
        public WeakEvent CloseDialog { get; set; } = new WeakEvent();
        public WeakEvent CancelDialog { get; set; } = new WeakEvent();

        /// <summary>
        /// Order matters: the list view models and Classifications must exist before Reload, which
        /// refills them, and the read flags are taken after Reload so they reflect the reloaded
        /// file. The FileData created near the top is replaced by Reload. The associated-item list
        /// is created last because its entries read the list views and commands set up here.
        /// </summary>
        internal FileViewModel(File file,
                                Mediator scope,
                                GetMainWindow getMainWindow,
                                DialogContext dialogContext,
                                IUiThreadMarshaller threadMarshaller,
                                IFileService fileService,
                                IGenericFileService genericFileService,
                                IDesktopGenericFileService desktopGenericFileService,
                                IDbItemBuilderFactory itemMapperBuilderFactory,
                                IProjectService projectService,
                                IUserPermission user,
                                ICommonArticleDialogs articleDialog,
                                ILegacyDialog legacyDialog,
                                IErrorPresenter errorPresenter,
                                IFilePersisterServiceFactory filePersisterServiceFactory,
                                IItemPropertyMapperFactory propertyMapperFactory,
                                IResponsibilityService responsibilityService,
                                IColumnBuilder<FileClassification> columnBuilder,
                                IPerspectiveModule module)
            : base(new FilePropertyView())
        {
            this.getMainWindow = getMainWindow;
            this.dialogContext = dialogContext;
            // Modal dialogs and panes get different dialog-state objects; SaveCommand, UndoCommand
            // and the two button-visibility properties all go through this object.
            this.state = this.dialogContext == DialogContext.Modal ? (IDialogState)new ModalDialogState(this) : new PaneDialogState(this);
            this.FileData = new FileData(file);
            this.scope = scope;
            this.threadMarshaller = threadMarshaller;
            this.fileService = fileService;
            this.genericFileService = genericFileService;
            this.desktopGenericFileService = desktopGenericFileService;
            this.itemMapperBuilderFactory = itemMapperBuilderFactory;
            this.projectService = projectService;
            this.filePersisterServiceFactory = filePersisterServiceFactory;
            this.propertyMapperFactory = propertyMapperFactory;
            this.responsibilityService = responsibilityService;
            this.user = user;
            this.articleDialog = articleDialog;
            this.legacyDialog = legacyDialog;
            this.module = module;
            // Save and undo run through the state object, and their CanExecute adds the read-only
            // check on top of state.CanSave and state.CanUndo.
            SaveCommand = new DelegateCommand(_ => state.OnSave(), _ => IsSaveEnabled);
            UndoCommand = new DelegateCommand(_ => state.OnUndo(), _ => IsUndoEnabled);
            CancelCommand = new DelegateCommand(_ => Cancel());
            SelectTypeCommand = new DelegateCommand(_ => ViewSelectType(), _ => CanPickType);
            MarkUnassignedCommand = new DelegateCommand(_ => MarkUnassigned(), _ => CanMarkUnassigned);
            AddClassificationCommand = new DelegateCommand(_ => ViewAddClassification(), _ => CanAddClassification);
            RemoveClassificationCommand = new DelegateCommand(_ => ViewRemoveClassification(), _ => CanRemoveClassification);
            AddArticlesCommand = new DelegateCommand(_ => ViewAddArticles(), _ => CanAddArticle);
            RemoveArticlesCommand = new DelegateCommand(_ => ViewRemoveArticle(), _ => CanRemoveArticle);
            AddSystemsCommand = new DelegateCommand(_ => ViewAddSystems(), _ => CanAddSystem);
            RemoveSystemsCommand = new DelegateCommand(_ => ViewRemoveSystem(), _ => CanRemoveSystem);
            AddProductsCommand = new DelegateCommand(_ => ViewAddProducts(), _ => CanAddProduct);
            RemoveProductsCommand = new DelegateCommand(_ => ViewRemoveProduct(), _ => CanRemoveProduct);
            AddOccurrencesCommand = new DelegateCommand(_ => ViewAddOccurrences(), _ => CanAddOccurrence);
            RemoveOccurrencesCommand = new DelegateCommand(_ => ViewRemoveOccurrence(), _ => CanRemoveOccurrence);
            AddRoomsCommand = new DelegateCommand(_ => ViewAddRooms(), _ => CanAddRoom);
            RemoveRoomsCommand = new DelegateCommand(_ => ViewRemoveRoom(), _ => CanRemoveRoom);
            AddRoomTemplatesCommand = new DelegateCommand(_ => ViewAddRoomTemplates(), _ => CanAddRoomTemplate);
            RemoveRoomTemplatesCommand = new DelegateCommand(_ => ViewRemoveRoomTemplate(), _ => CanRemoveRoomTemplate);
            AddRoomLevelsCommand = new DelegateCommand(_ => ViewAddRoomLevels(), _ => CanAddRoomLevel);
            RemoveRoomLevelsCommand = new DelegateCommand(_ => ViewRemoveRoomLevel(), _ => CanRemoveRoomLevel);
            SelectTypeCommand = new DelegateCommand(_ => ViewSelectType(), _ => CanPickType);
            // These lambdas capture the constructor argument file, not the field, so they keep
            // acting on the object passed in even after Reload or a save assigns a new one to
            // this.file.
            this.OpenFileCommand = new DelegateCommand(_ => this.fileService.OpenFile(file, this.scope), _ => IsOpenEnabled);
            this.DownloadFileCommand = new DelegateCommand(_ => this.fileService.DownloadFile(file, this.scope), _ => IsDownloadEnabled);
            FileProgress = new FileProgressViewModel(new FileProgressView(), errorPresenter);
            // Only a pane tracks the mediator's file selection and delete events, so it can prompt
            // before another file replaces the one shown; OnUnsubscribeFromEvents removes these
            // handlers together.
            if (dialogContext == DialogContext.Pane)
            {
                this.scope.For<File>().Selection.Changed.Before += BeforeSelectionChanged;
                this.scope.For<File>().Selection.Changed.After += OnFileSelectionChanged;
                this.scope.For<File>().Delete.Before += BeforeDelete;
            }

            // The argument passed to Run is ignored. DoSaveFile is the work and OnSaveFileComplete
            // the completion step; the dispatcher argument ties the helper to the client's UI
            // dispatcher.
            CommitTask = new AsyncHelper<object>(dummy => DoSaveFile(),
                                                 () => OnSaveFileComplete(),
                                                 GaltenixClient.Current.Dispatcher);
            // IsEnabled reads CommitTask.Ready, so each change of the task's state re-notifies it
            // and bindings follow a save in progress.
            CommitTask.Changed += CommitTaskChanged;
            Classifications = new FileClassificationsListViewModel(new FileClassificationsListView(), columnBuilder);
            // Each list's selection change calls Refresh because the CanRemove rules read the
            // selected value.
            Classifications.SelectionChanged += Refresh;
            Systems = this.desktopGenericFileService.FileViewEntityListViewModelForSystem();
            Systems.SelectionChanged += x => Refresh();
            Articles = this.desktopGenericFileService.FileViewEntityListViewModelForArticle();
            Articles.SelectionChanged += x => Refresh();
            Products = this.desktopGenericFileService.FileViewEntityListViewModelForProduct();
            Products.SelectionChanged += x => Refresh();
            Occurrences = this.desktopGenericFileService.FileViewEntityListViewModelForOccurrence();
            Occurrences.SelectionChanged += x => Refresh();
            Rooms = this.desktopGenericFileService.FileViewEntityListViewModelForRoom();
            Rooms.SelectionChanged += x => Refresh();
            RoomTemplates = this.desktopGenericFileService.FileViewEntityListViewModelForRoomTemplate();
            RoomTemplates.SelectionChanged += x => Refresh();
            RoomLevels = this.desktopGenericFileService.FileViewEntityListViewModelForRoomLevel();
            RoomLevels.SelectionChanged += x => Refresh();
            Projects = this.desktopGenericFileService.FileViewEntityListViewModelForProject();
            Projects.SelectionChanged += x => Refresh();
            // The empty choice is offered only when article rights are not restricted by
            // responsibility; when they are, the user must pick a real responsibility. The sort
            // goes on the default collection view, which is what bindings see, not on the list
            // itself.
            Responsibilites = GetSelectableResponsibilities(!this.responsibilityService.IsArticleRightsRestrictedByResponsibility());
            CollectionViewSource.GetDefaultView(Responsibilites).SortDescriptions.Add(new SortDescription(nameof(Domain.Responsibility.CodeAndName), ListSortDirection.Ascending));

            // The responsibility panel is a control bound to this view model; it becomes the
            // Content of the last associated-item entry.
            ResponsibilitySelector = new FileResponsibilitySelector { DataContext = this };

            Reload(file);
            this.readableFile = this.file.CanBeRead(this.user);
            this.readOnlyFile = this.file.IsReadOnly(this.user);
            // This reads TempPath from the constructor argument, not from the reloaded file, and
            // copies it into FileData.Path before the first refresh of the panels.
            if (file.TempPath != null)
            {
                this.SelectFileNewFileSelected(file.TempPath);
            }

            this.associatedItemInfoMap = new Lazy<List<AssociatedItemInfo>>(() => BuildAssociatedItemInfo());
        }

        public DelegateCommand SaveCommand { get; }
        public DelegateCommand CancelCommand { get; }
        public DelegateCommand UndoCommand { get; }
        public DelegateCommand SelectTypeCommand { get; }
        public DelegateCommand MarkUnassignedCommand { get; }
        public DelegateCommand AddClassificationCommand { get; }
        public DelegateCommand RemoveClassificationCommand { get; }
        public DelegateCommand OpenFileCommand { get; }
        public DelegateCommand DownloadFileCommand { get; }

        /// <summary>
        /// Each new Editable gets Refresh on its Changed event and the old one loses it, so only
        /// the current wrapper drives refreshes. The setter is private and Reload is what replaces
        /// the value; a null value would fail at the subscription.
        /// </summary>
        public Editable<string> FileName
        {
            get { return fileName; }
            private set
            {
                if (fileName == value)
                {
                    return;
                }

                if (fileName != null)
                {
                    fileName.Changed -= Refresh;
                }

                fileName = value;

                fileName.Changed += Refresh;

                Notify(() => FileName);
            }
        }
        /// <summary>
        /// Same wiring as FileName, but the setter is public; a null value would fail at the
        /// subscription.
        /// </summary>
        public Editable<string> FileDescription
        {
            get { return fileDescription; }
            set
            {
                if (fileDescription == value)
                {
                    return;
                }

                if (fileDescription != null)
                {
                    fileDescription.Changed -= Refresh;
                }

                fileDescription = value;

                fileDescription.Changed += Refresh;

                Notify(() => FileDescription);
            }
        }

        public File File => file;

        public FileData FileData { get; private set; }

        /// <summary>
        /// Any NullReferenceException while reading FileData.Icon, including one from a null
        /// FileData, yields no icon instead of propagating.
        /// </summary>
        public ImageSource Icon
        {
            get
            {
                try
                {
                    return FileData.Icon;
                }
                catch (NullReferenceException)
                {
                    return null;
                }
            }
        }

        public string Title => FileData == null ? string.Empty : FileData.NameAndExtension;
        public bool IsEnabled => CommitTask != null && CommitTask.Ready;

        /// <summary>
        /// The validation area is shown only in modal dialogs.
        /// </summary>
        public Visibility ValidationVisibility => dialogContext == DialogContext.Modal ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Open and download are hidden for a missing file and for one not saved yet; history
        /// likewise.
        /// </summary>
        public Visibility OpenDownloadButtonVisibility => file != null && !file.IsNew ? Visibility.Visible : Visibility.Collapsed;

        public Visibility HistoryVisibility => file == null || file.IsNew ? Visibility.Collapsed : Visibility.Visible;

        /// <summary>
        /// Which button pair shows depends only on the dialog state; Refresh re-notifies both after
        /// every edit.
        /// </summary>
        public Visibility OkCancelVisibility => state.ButtonsToShow == ButtonStates.OkCancel ? Visibility.Visible : Visibility.Collapsed;

        public Visibility UndoSaveVisibility => state.ButtonsToShow == ButtonStates.UndoSave ? Visibility.Visible : Visibility.Collapsed;

        /// <summary>
        /// Saving needs both a change and a valid state; CanSave passes this on to the dialog
        /// state.
        /// </summary>
        public bool SaveEnabled => IsDirty && IsValid;

        /// <summary>
        /// A new file is always dirty. Otherwise any changed Editable, any entity list whose
        /// HasChanged is set, a changed responsibility or a real classification change counts.
        /// FileName and FileDescription are read without null checks; Reload sets both during
        /// construction.
        /// </summary>
        public bool IsDirty => file != null &&
                                (file.IsNew ||
                                 FileDescription.IsDirty ||
                                 FileName.IsDirty ||
                                 Articles.HasChanged ||
                                 Occurrences.HasChanged ||
                                 Systems.HasChanged ||
                                 Products.HasChanged ||
                                 Rooms.HasChanged ||
                                 RoomTemplates.HasChanged ||
                                 RoomLevels.HasChanged ||
                                 Projects.HasChanged ||
                                 HasResponsibilitesChanged ||
                                 HaveClassificationsChanged);

        public bool IsEditable => !readOnlyFile;
        /// <summary>
        /// Example: a name of three spaces fails IsNullOrWhiteSpace and makes the whole form
        /// invalid, as does a read-only file or an invalid FileData.
        /// </summary>
        public bool IsValid => !readOnlyFile && FileName != null && FileData != null && !string.IsNullOrWhiteSpace(FileName.Current) && FileData.IsValid;

        /// <summary>
        /// The properties section shows only when FileData has a type description.
        /// </summary>
        public bool FilePropertiesVisible => this.FileData.TypeDescription != null;

        public FileClassificationsListViewModel Classifications { get; }

        public FileProgressViewModel FileProgress { get; }

        public AsyncHelper<object> CommitTask { get; }

        /// <summary>
        /// The revision is formatted with the invariant culture; CreatedInfo and ModifiedInfo join
        /// the user's full name and the timestamp with a space, leaving a leading space before the
        /// timestamp when no user is set.
        /// </summary>
        public string VersionInfo => file == null ? string.Empty : file.Revision.ToString(CultureInfo.InvariantCulture);
        public string CreatedInfo => file == null ? string.Empty : $"{(file.CreatedBy != null ? file.CreatedBy.FullName : string.Empty)} {file.Created}";
        public string ModifiedInfo => file == null ? string.Empty : $"{(file.UpdatedBy != null ? file.UpdatedBy.FullName : string.Empty)} {file.Updated}";

        /// <summary>
        /// Picking a type is only for an unassigned file with no links of any kind that is not
        /// itself a ProjectFile, which the user may write and for which at least one type is
        /// permitted. Example: an unassigned file with one linked room returns false, so the room
        /// must be removed first.
        /// </summary>
        public bool CanPickType
        {
            get
            {
                if (!IsUnassignedFile(file))
                {
                    return false;
                }

                if (FileData.Articles.Any() ||
                    FileData.Occurrences.Any() ||
                    FileData.Products.Any() ||
                    FileData.Systems.Any() ||
                    FileData.Rooms.Any() ||
                    FileData.RoomTemplates.Any() ||
                    FileData.RoomLevels.Any() ||
                    FileData.Projects.Any())
                {
                    return false;
                }

                if (file.GetType() == typeof(ProjectFile))
                {
                    return false;
                }

                return GetChangeFileTypeToList().Any() &&
                       !file.IsReadOnly(user);
            }
        }

        /// <summary>
        /// Settable from outside and read by the system, occurrence and room pickers, through
        /// Create() or passed on as a factory; it must be set before any of those pickers opens.
        /// </summary>
        public Frontend.Infrastructure.IInjectionFactory<IListExporter> ListExporterFactory { get; set; }

        private bool CanAddClassification => !readOnlyFile;

        private bool CanRemoveClassification
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                // Without articles, occurrences, products or systems, removal needs more than one
                // classification, so the last one stays; with any such link, any selected
                // classification may go. Example: two classifications and no links allow removing
                // one, after which the remaining one is locked.
                if (this.FileData != null &&
                    this.FileData.Articles.IsNullOrEmpty() &&
                    this.FileData.Occurrences.IsNullOrEmpty() &&
                    this.FileData.Products.IsNullOrEmpty() &&
                    this.FileData.Systems.IsNullOrEmpty())
                {
                    return Classifications?.FileClassifications != null &&
                           Classifications.FileClassifications.Count() > 1 &&
                           Classifications.Selection != null;
                }

                return Classifications?.Selection != null;
            }
        }

        /// <summary>
        /// Both flags stay false for a read-only file regardless of what the dialog state reports.
        /// </summary>
        private bool IsSaveEnabled
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                return state.CanSave;
            }
        }

        private bool IsUndoEnabled
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                return state.CanUndo;
            }
        }

        private bool IsDownloadEnabled => this.readableFile;
        private bool IsOpenEnabled => this.readableFile;
        /// <summary>
        /// Set by BeforeDelete and consumed by the next BeforeSelectionChanged, so the selection
        /// change a delete causes reloads instead of prompting to save.
        /// </summary>
        private bool IsDeleting { get; set; } = false;

        /// <summary>
        /// Needs the list's HasChanged flag and an actual content difference: different counts, or
        /// an original classification missing from FileData. Example: original {A, B} reordered to
        /// {B, A} is no change, {A, C} is one. With no original list, any FileData list counts.
        /// </summary>
        private bool HaveClassificationsChanged => Classifications.HasChanged && file != null && (file.Classifications == null ? this.FileData.Classifications != null : file.Classifications.Count != this.FileData.Classifications.Count || file.Classifications.Any(x => !this.FileData.Classifications.Contains(x)));

        /// <summary>
        /// The generic file service reloads the file when required attributes are missing, and all
        /// edit state is then rebuilt from the result; Classifications.HasChanged is reset
        /// explicitly after its list is refilled.
        /// </summary>
        public void Reload(File currentFile)
        {
            this.file = ReloadIfRequiredAttributesMissing(currentFile);
            this.FileData = new FileData(this.file);

            // The name is edited without its extension: report.pdf shows as report.
            FileName = new Editable<string>(Path.GetFileNameWithoutExtension(this.file.Name));
            FileDescription = new Editable<string>(this.file.Description ?? string.Empty);
            Classifications.ChangeList(this.FileData.Classifications);
            Classifications.HasChanged = false;
            Systems.ChangeList(FileData.Systems, true);
            Articles.ChangeList(FileData.Articles, true);
            Occurrences.ChangeList(FileData.Occurrences, true);
            Products.ChangeList(FileData.Products, true);
            Rooms.ChangeList(FileData.Rooms, true);
            RoomTemplates.ChangeList(FileData.RoomTemplates, true);
            RoomLevels.ChangeList(FileData.RoomLevels, true);
            Projects.ChangeList(FileData.Projects, true);
            SelectedResponsibility = new Editable<Responsibility>(FileData.Responsibility);
            Refresh();
        }
        /// <summary>
        /// Always lets the close go ahead. With valid unsaved changes and the user's consent, a
        /// save is started on CommitTask without waiting for it; declining, or having invalid
        /// changes, drops the edits.
        /// </summary>
        public bool IsClosing()
        {
            if (IsDirty && IsValid && AskForBool(Language.GetLang("LANG_DATA_CHANGED_DESC")))
            {
                CommitTask.Run(new object());    // We don't care about the argument.
            }

            return true;
        }

        /// <summary>
        /// Progress is reset before each run so it starts fresh; OnSaveFileComplete stops it.
        /// </summary>
        public void Save()
        {
            FileProgress.Reset();
            CommitTask.Run(new object());    // We don't care about the argument.
        }

        /// <summary>
        /// The responsibility is rolled back before Reload replaces its Editable; Reload then
        /// rebuilds everything else from the current file.
        /// </summary>
        public void Undo()
        {
            selectedResponsibility?.Rollback();
            Reload(file);
        }

        public void Close()
        {
            CloseDialog.Fire();
        }

        /// <summary>
        /// CanSave and CanUndo serve the dialog state through IDialogStateContext; undo is allowed
        /// for any change, even an invalid one, while save also needs IsValid.
        /// </summary>
        public bool CanSave()
        {
            return SaveEnabled;
        }

        public bool CanUndo()
        {
            return IsDirty;
        }

        public void Unload()
        {
            this.OnUnsubscribeFromEvents();
        }

        /// <summary>
        /// Besides the base cleanup, drops every handler this instance registered on the mediator,
        /// including the pane's selection and delete handlers.
        /// </summary>
        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            scope.RemoveAllHandlersFor(this);
        }

        /// <summary>
        /// Reached from DoSaveFile through the thread marshaller. The saved file always replaces
        /// the field; only a new file is then announced as added, the file panel shown, the file
        /// selected, any file-with-context selection cleared and focus moved to the panel. Existing
        /// files get their edit announcement later, in OnSaveFileComplete.
        /// </summary>
        private void SaveAndRefreshUi(bool fileIsNew, FilePersisterService persister)
        {
            var savedFile = persister.SaveToDb();

            this.file = savedFile;

            if (!fileIsNew)
            {
                return;
            }

            scope.For<File>().Add.FireAfter(this.file);

            this.module.Views.Show(typeof(FilePanelViewModel));

            scope.For<File>().Selection.Set(this.file);
            scope.For<FileWithContext>().Selection.Clear();
            scope.Focus.Set<FilePanelViewModel>();
        }

        private void CommitTaskChanged()
        {
            Notify(() => IsEnabled);
        }

        private File ReloadIfRequiredAttributesMissing(File currentFile)
        {
            return this.genericFileService.ReloadIfRequiredAttributesMissing(currentFile);
        }

        /// <summary>
        /// The buttons are built from the same list, so the clicked button's index maps straight
        /// back to a type. Example: a user with only system write rights gets System, Project and
        /// Cancel; button 1 picks Project and links the current project. Closing the dialog or
        /// choosing Cancel changes nothing.
        /// </summary>
        private void ViewSelectType()
        {
            var fileTypesToList = GetChangeFileTypeToList();
            fileTypesToList.Add(FileTypes.None);  // Add a cancel option.

            // A pane's dialog is owned by the main window, a modal one by the window that hosts
            // this view.
            var result = TaskDialog.Show(
                new TaskDialogOptions
                {
                    Owner = this.dialogContext == DialogContext.Pane ?
                        getMainWindow() :
                            Window.GetWindow(this.View),
                    Title = Language.GetLang("LANG_LINK_FILE_TO_TYPE"),
                    MainIcon = VistaTaskDialogIcon.None,
                    MainInstruction = Language.GetLang("LANG_WHAT_TO_LINK_FILE_TO"),
                    CommandButtons = GetFileTypeNames(fileTypesToList)
                });

            if (!result.CommandButtonResult.HasValue)
            {
                return;
            }

            var selectedType = fileTypesToList[result.CommandButtonResult.Value];
            if (selectedType == FileTypes.None)
            {
                return;
            }

            FileTypePicked(selectedType);
            Refresh();
        }

        /// <summary>
        /// Offers only types the user may link: write rights for rooms, articles, products and
        /// systems, limited equipment rights for occurrences, and for projects limited room or
        /// equipment rights or system write rights. The order here is the button order.
        /// </summary>
        private List<FileTypes> GetChangeFileTypeToList()
        {
            var fileTypesToList = new List<FileTypes>();

            if (this.user.RoomRights.HasWritePermission())
            {
                fileTypesToList.Add(FileTypes.Room);
                fileTypesToList.Add(FileTypes.RoomTemplate);
                fileTypesToList.Add(FileTypes.RoomLevel);
            }

            if (this.user.DefaultEquipmentRights.HasWritePermission())
            {
                fileTypesToList.Add(FileTypes.Article);
                fileTypesToList.Add(FileTypes.Product);
            }

            if (this.user.DefaultEquipmentRights.HasLimitedPermission())
            {
                fileTypesToList.Add(FileTypes.Occurrence);
            }

            if (this.user.SystemRights.HasWritePermission())
            {
                fileTypesToList.Add(FileTypes.System);
            }

            if (this.user.RoomRights.HasLimitedPermission() || this.user.DefaultEquipmentRights.HasLimitedPermission() || this.user.SystemRights.HasWritePermission())
            {
                fileTypesToList.Add(FileTypes.Project);
            }

            return fileTypesToList;
        }

        private string[] GetFileTypeNames(IList<FileTypes> fileTypes)
        {
            return fileTypes.Select(
                fileType => fileType == FileTypes.None ?
                    Language.GetLang("LANG_CANCEL") :
                        this.desktopGenericFileService.GetFileTypeName(fileType))
                .ToArray();
        }

        private void FileTypePicked(FileTypes fileType)
        {
            //This is important so that all the correct permissions
            //will get transfered to the file when it is saved again.
            switch (fileType)
            {
                // Each entity type opens its picker, so the type only takes effect when the user
                // confirms a selection; Project links the current project at once. Values without
                // a case, such as None, do nothing.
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

                case FileTypes.Room:
                    this.ViewAddRooms();
                    break;

                case FileTypes.RoomTemplate:
                    this.ViewAddRoomTemplates();
                    break;

                case FileTypes.RoomLevel:
                    this.ViewAddRoomLevels();
                    break;

                case FileTypes.Project:
                    this.SetFileProject();
                    break;
            }
        }

        private void Cancel()
        {
            CancelDialog.Fire();
        }

        /// <summary>
        /// Never cancels the selection change. After a delete, the pending flag is cleared and the
        /// file reloaded without asking; otherwise unsaved valid changes of a focused file are
        /// saved or undone by the user's answer. Save only starts CommitTask, so the selection can
        /// move on before the save finishes.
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

            if (ShouldSaveBeforeSelectionChange())
            {
                if (AskForBool(Language.GetLang("LANG_DATA_CHANGED_DESC")))
                {
                    Save();
                }
                else
                {
                    Undo();
                }
            }
        }

        private void BeforeDelete(IList<File> selectedFiles, OperationInfo operationInfo)
        {
            this.IsDeleting = true;
        }

        /// <summary>
        /// Prompts only when file entities have focus and the edits can be saved.
        /// </summary>
        private bool ShouldSaveBeforeSelectionChange()
        {
            return this.file != null && scope.Focus.GetFocusedEntityType() == typeof(File) && SaveEnabled;
        }

        /// <summary>
        /// Only the open and download commands are refreshed on selection changes.
        /// </summary>
        private void OnFileSelectionChanged(IList<File> selectedFiles)
        {
            this.OpenFileCommand.RaiseCanExecuteChanged();
            this.DownloadFileCommand.RaiseCanExecuteChanged();
        }

        private void SelectFileNewFileSelected(string obj)
        {
            FileData.Path = obj;
            Refresh();
        }

        /// <summary>
        /// Opens the classification dialog with the current classifications; its callback replaces
        /// both the list view and FileData.Classifications with a fresh list, so
        /// HaveClassificationsChanged compares the new set with the file's own.
        /// </summary>
        private void ViewAddClassification()
        {
            legacyDialog.FileClassificationMultiple(getMainWindow(),
                                                     fc =>
                                                     {
                                                         var newFileClassifications = fc.ToList();
                                                         Classifications.ChangeList(newFileClassifications);
                                                         this.FileData.Classifications = newFileClassifications;
                                                         Refresh();
                                                     }, null, FileData.Classifications);
        }

        private void ViewRemoveClassification()
        {
            this.FileData.Classifications.Remove(Classifications.Selection);
            Classifications.ChangeList(this.FileData.Classifications);
            Refresh();
        }

        private void Refresh()
        {
            // (re)Fire all items which enabled/disabled state might have changed.
            Notify(() => IsArticlesEnabled);
            Notify(() => IsOccurrencesEnabled);
            Notify(() => IsProductsEnabled);
            Notify(() => IsSystemsEnabled);
            Notify(() => IsRoomsEnabled);
            Notify(() => IsRoomTemplatesEnabled);
            Notify(() => IsRoomLevelsEnabled);
            Notify(() => IsProjectsEnabled);
            Notify(() => IsResponsibilitiesEnabled);

            Notify(() => AssociatedItemTitle);
            Notify(() => AssociatedItemCanAddRemove);
            Notify(() => AssociatedItemAddCommand);
            Notify(() => AssociatedItemRemoveCommand);
            Notify(() => AssociatedItemContent);
            Notify(() => HaveAssociatedItemContent);
            Notify(() => ShowWillBeConverted);
            Notify(() => IsValid);
            Notify(() => IsDirty);
            Notify(() => OkCancelVisibility);
            Notify(() => UndoSaveVisibility);

            Notify(() => FileData);

            // Command states are raised after the property notifications; the associated-item
            // commands are raised through the current entry because the projects and
            // responsibility entries carry none.
            SaveCommand.RaiseCanExecuteChanged();
            UndoCommand.RaiseCanExecuteChanged();
            AddClassificationCommand.RaiseCanExecuteChanged();
            RemoveClassificationCommand.RaiseCanExecuteChanged();
            AddClassificationCommand.RaiseCanExecuteChanged();
            RemoveClassificationCommand.RaiseCanExecuteChanged();
            AddArticlesCommand.RaiseCanExecuteChanged();
            RemoveArticlesCommand.RaiseCanExecuteChanged();
            AddSystemsCommand.RaiseCanExecuteChanged();
            RemoveSystemsCommand.RaiseCanExecuteChanged();
            AddProductsCommand.RaiseCanExecuteChanged();
            RemoveProductsCommand.RaiseCanExecuteChanged();
            AddOccurrencesCommand.RaiseCanExecuteChanged();
            RemoveOccurrencesCommand.RaiseCanExecuteChanged();
            AddRoomsCommand.RaiseCanExecuteChanged();
            RemoveRoomsCommand.RaiseCanExecuteChanged();
            AddRoomTemplatesCommand.RaiseCanExecuteChanged();
            RemoveRoomTemplatesCommand.RaiseCanExecuteChanged();
            AddRoomLevelsCommand.RaiseCanExecuteChanged();
            RemoveRoomLevelsCommand.RaiseCanExecuteChanged();
            GetCurrentAssociatedItemInfo().AddCommand?.RaiseCanExecuteChanged();
            GetCurrentAssociatedItemInfo().RemoveCommand?.RaiseCanExecuteChanged();
            SelectTypeCommand.RaiseCanExecuteChanged();
            MarkUnassignedCommand.RaiseCanExecuteChanged();
            this.OpenFileCommand.RaiseCanExecuteChanged();
            this.DownloadFileCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// One candidate associated-entity panel; its condition is evaluated on each Applicable
        /// read, never cached.
        /// </summary>
        private sealed class AssociatedItemInfo
        {
            private readonly Func<bool> isApplicable;

            public AssociatedItemInfo(Func<bool> isApplicable)
            {
                this.isApplicable = isApplicable;
            }

            public bool Applicable => isApplicable();

            public string TitleConstant { get; set; }
            public bool ShowAddRemove => AddCommand != null && RemoveCommand != null;
            public DelegateCommand AddCommand { get; set; }
            public DelegateCommand RemoveCommand { get; set; }
            public object Content { get; set; }
        }

        /// <summary>
        /// Copies the description, null turning into an empty string, and a file-system-safe
        /// version of the name into FileData and clears saved. The file service then prepares the
        /// file through the thread marshaller and may replace the file field. IsNew is read before
        /// persisting so SaveAndRefreshUi still knows afterwards whether the file was added.
        /// </summary>
        private void DoSaveFile()
        {
            this.FileData.Description = FileDescription.Current ?? string.Empty;
            this.FileData.Name = FileSystemHelper.GetValidFileName(FileName.Current);
            this.saved = false;

            threadMarshaller.MarshallMethod(() => file = fileService.PrepareSaveFile(file, FileData), DispatcherPriority.Send);

            var fileIsNew = file.IsNew;
            var persister = this.filePersisterServiceFactory.GetFor(this.file, FileData);
            // The database row is written only when storing the content succeeded. A false result
            // leaves the database untouched, and OnSaveFileComplete then keeps the user's edits.
            if (persister.SaveFileToStorage(this.FileProgress))
            {
                threadMarshaller.MarshallMethod(() => SaveAndRefreshUi(fileIsNew, persister), DispatcherPriority.Send);
                this.saved = true;
            }
        }

        private void OnSaveFileComplete()
        {
            // This runs after DoSaveFile whether or not the save succeeded; a failed one leaves
            // the edits in place. Reload rebuilds every Editable and resets each list's change
            // state, so IsDirty turns false relative to the current file.
            this.FileProgress.Stop();
            if (!this.saved)
            {
                return;
            }
            this.Reload(this.file);
            // The edit is announced for new and existing files alike, after Reload so listeners
            // see the saved state; only a modal dialog then closes, a pane stays open on the saved
            // file.
            scope.For<File>().Edit.FireAfter(this.file);

            if (this.dialogContext == DialogContext.Modal)
            {
                this.CloseDialog.Fire();
            }
        }

        private DelegateCommand AddRoomsCommand { get; }
        private DelegateCommand RemoveRoomsCommand { get; }

        private DelegateCommand AddRoomTemplatesCommand { get; }
        private DelegateCommand RemoveRoomTemplatesCommand { get; }

        private DelegateCommand AddRoomLevelsCommand { get; }
        private DelegateCommand RemoveRoomLevelsCommand { get; }

        /// <summary>
        /// Rooms, room templates and room levels all need room read rights, then follow the same
        /// typed-or-unassigned-with-links rule as the other panels.
        /// </summary>
        private bool IsRoomsEnabled => this.user.RoomRights.HasReadPermission() &&
                                       (file.GetType() == typeof(RoomFile) ||
                                        IsUnassignedFile(file) &&
                                        FileData.Rooms.Any());

        private bool IsRoomTemplatesEnabled => user.RoomRights.HasReadPermission() &&
                                               (file.GetType() == typeof(RoomTemplateFile) ||
                                                IsUnassignedFile(file) &&
                                                FileData.RoomTemplates.Any());

        private bool IsRoomLevelsEnabled => user.RoomRights.HasReadPermission() &&
                                            (file.GetType() == typeof(RoomLevelFile) ||
                                             IsUnassignedFile(file) &&
                                             FileData.RoomLevels.Any());

        private IEntitiesListViewModel<Domain.Room> Rooms { get; }

        private IEntitiesListViewModel<RoomTemplate> RoomTemplates { get; }

        private IEntitiesListViewModel<RoomLevel> RoomLevels { get; }

        private bool CanAddRoom => !readOnlyFile;

        /// <summary>
        /// Rooms, templates and levels share the removal rule of systems: a writable file, a
        /// selected entry not read-only for this user, and a non-empty list.
        /// </summary>
        private bool CanRemoveRoom
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                if (Rooms.SelectedValue == null || Rooms.SelectedValue.IsReadOnly(user))
                {
                    return false;
                }

                return Rooms.Values.Any();
            }
        }

        private bool CanAddRoomTemplate => !readOnlyFile;

        private bool CanRemoveRoomTemplate
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                if (RoomTemplates.SelectedValue == null || RoomTemplates.SelectedValue.IsReadOnly(user))
                {
                    return false;
                }

                return RoomTemplates.Values.Any();
            }
        }

        private bool CanAddRoomLevel => !readOnlyFile;

        private bool CanRemoveRoomLevel
        {
            get
            {
                if (readOnlyFile)
                {
                    return false;
                }

                if (RoomLevels.SelectedValue == null || RoomLevels.SelectedValue.IsReadOnly(user))
                {
                    return false;
                }

                return RoomLevels.Values.Any();
            }
        }

        /// <summary>
        /// Already linked rooms are excluded from search results by id, yet the same snapshot is
        /// the dialog's starting list; the callback then rebuilds FileData.Rooms from what the
        /// dialog returns.
        /// </summary>
        private void ViewAddRooms()
        {
            var rooms = Rooms.Values.ToList();
            var roomsFilter = DbFilter.For<Domain.Room>(w => w
                .Where(o => o.Id).NotIn(rooms.Select(s => s.Id)));

            // A search matches name or number and is always ANDed with the exclusion. Example:
            // with room 101 linked, searching 10 can list room 102 but not 101.
            Func<string, DbFilter> searchItemsDbFilterFunc = searchText => string.IsNullOrEmpty(searchText) ?
                roomsFilter :
                DbFilter.For<Domain.Room>(w => w
                    .Where(x => x.Name).Contains(searchText)
                    .Or(x => x.Number).Contains(searchText))
                .And(roomsFilter);

            // Rooms are described and sorted by RoomFunctionNumber while the default columns show
            // number and name.
            var listParameters = new ListParameters<Domain.Room>(itemMapperBuilderFactory)
                .WithDescription(x => x.RoomFunctionNumber)
                .SortBy(x => x.RoomFunctionNumber)
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(o => o.Number);
                    cb.SetDefaultColumn(o => o.Name);
                });

            var itemListParameters =
                new ItemListParameters<Domain.Room>(propertyMapperFactory.Get<Domain.Room>())
                    .SortBy(x => x.RoomFunctionNumber)
                    .DefaultColumns(cb =>
                    {
                        cb.SetDefaultColumn(o => o.Number);
                        cb.SetDefaultColumn(o => o.Name);
                    })
                    .SearchFilter(searchItemsDbFilterFunc);

            var columnBuilderFactory = Frontend.Infrastructure.DI.Container.Instance.Get<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<Domain.Room>>>();
            var innerRoomSelectorViewModelList = new List<IInnerSelectorViewModel<Domain.Room>>
            {
                new InnerListViewModel<Domain.Room>(itemListParameters, columnBuilderFactory.Create(),
                    itemMapperBuilderFactory, ListExporterFactory.Create())
            };

            var dialog = new DialogConfiguration<Domain.Room>(
                listParameters,
                rooms,
                true,
                innerRoomSelectorViewModelList,
                Language.GetLang("LANG_SELECT_ROOMS"));

            var viewModel = new MultiSelectionViewModel<Domain.Room>(columnBuilderFactory,
                propertyMapperFactory,
                ListExporterFactory);

            viewModel.Configure(
                dialog,
                selectedRooms =>
                {
                    FileData.Rooms.Clear();

                    FileData.Rooms.AddRangeUnique(selectedRooms);
                    Rooms.ChangeList(FileData.Rooms);
                    Refresh();
                }
            );

            new WpfUtilWrapper().ShowDialog(viewModel.View, viewModel);
        }

        private void ViewRemoveRoom()
        {
            FileData.Rooms.Remove(Rooms.SelectedValue);
            Rooms.ChangeList(FileData.Rooms);
            Refresh();
        }

        /// <summary>
        /// Same structure as ViewAddRooms for room templates, searching name and RoomFunctionNumber
        /// and excluding templates already linked.
        /// </summary>
        private void ViewAddRoomTemplates()
        {
            var roomTemplates = RoomTemplates.Values.ToList();
            var roomTemplatesFilter = DbFilter.For<RoomTemplate>(w => w
                .Where(o => o.Id).NotIn(roomTemplates.Select(s => s.Id)));

            Func<string, DbFilter> searchItemsDbFilterFunc = searchText => string.IsNullOrEmpty(searchText) ?
                roomTemplatesFilter :
                DbFilter.For<RoomTemplate>(w => w
                    .Where(x => x.Name).Contains(searchText)
                    .Or(x => x.RoomFunctionNumber).Contains(searchText))
                .And(roomTemplatesFilter);

            var listParameters = new ListParameters<RoomTemplate>(itemMapperBuilderFactory)
                .WithDescription(x => x.RoomFunctionNumber)
                .SortBy(x => x.RoomFunctionNumber)
                .DefaultColumns(
                    cb =>
                    {
                        cb.SetDefaultColumn(o => o.RoomFunctionNumber);
                        cb.SetDefaultColumn(o => o.Name);
                    });

            var itemListParameters =
                new ItemListParameters<RoomTemplate>(propertyMapperFactory.Get<RoomTemplate>())
                    .SortBy(x => x.RoomFunctionNumber)
                    .DefaultColumns(
                        cb =>
                        {
                            cb.SetDefaultColumn(o => o.RoomFunctionNumber);
                            cb.SetDefaultColumn(o => o.Name);
                        })
                    .SearchFilter(searchItemsDbFilterFunc);

            var columnBuilderFactory = Frontend.Infrastructure.DI.Container.Instance.Get<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<RoomTemplate>>>();

            var innerRoomTemplateSelectorViewModelList = new List<IInnerSelectorViewModel<RoomTemplate>>
            {
                new InnerListViewModel<RoomTemplate>(
                    itemListParameters,
                    columnBuilderFactory.Create(),
                    itemMapperBuilderFactory, ListExporterFactory.Create())
            };

            var dialog = new DialogConfiguration<RoomTemplate>(
                listParameters,
                roomTemplates,
                true,
                innerRoomTemplateSelectorViewModelList,
                Language.GetLang("LANG_SELECT_STANDARD_ROOMS"));

            var viewModel = new MultiSelectionViewModel<RoomTemplate>(columnBuilderFactory,
                propertyMapperFactory,
                ListExporterFactory);

            viewModel.Configure(
                dialog,
                selectedRoomTemplates =>
                {
                    FileData.RoomTemplates.Clear();

                    FileData.RoomTemplates.AddRangeUnique(selectedRoomTemplates);
                    RoomTemplates.ChangeList(FileData.RoomTemplates);
                    Refresh();
                }
            );

            new WpfUtilWrapper().ShowDialog(viewModel.View, viewModel);
        }

        private void ViewRemoveRoomTemplate()
        {
            FileData.RoomTemplates.Remove(RoomTemplates.SelectedValue);
            RoomTemplates.ChangeList(FileData.RoomTemplates);
            Refresh();
        }

        /// <summary>
        /// Same structure for room levels, searching name and number, excluding levels already
        /// linked and describing entries by NameAndNumber.
        /// </summary>
        private void ViewAddRoomLevels()
        {
            var roomLevels = RoomLevels.Values.ToList();
            var roomLevelsFilter = DbFilter.For<RoomLevel>(w => w
                .Where(o => o.Id).NotIn(roomLevels.Select(s => s.Id)));

            Func<string, DbFilter> searchItemsDbFilterFunc = searchText => string.IsNullOrEmpty(searchText) ?
                            roomLevelsFilter :
                            DbFilter.For<RoomLevel>(w => w
                                .Where(x => x.Name).Contains(searchText)
                                .Or(x => x.Number).Contains(searchText))
                                .And(roomLevelsFilter);

            var listParameters = new ListParameters<RoomLevel>(itemMapperBuilderFactory)
                .WithDescription(x => x.NameAndNumber)
                .SortBy(x => x.Number)
                .DefaultColumns(
                    cb =>
                    {
                        cb.SetDefaultColumn(o => o.Number);
                        cb.SetDefaultColumn(o => o.Name);
                    });

            var itemListParameters =
                new ItemListParameters<RoomLevel>(propertyMapperFactory.Get<RoomLevel>())
                    .SortBy(x => x.Number)
                    .DefaultColumns(
                        cb =>
                        {
                            cb.SetDefaultColumn(o => o.Number);
                            cb.SetDefaultColumn(o => o.Name);
                        })
                    .SearchFilter(searchItemsDbFilterFunc);

            var columnBuilderFactory = Frontend.Infrastructure.DI.Container.Instance.Get<Frontend.Infrastructure.IInjectionFactory<IColumnBuilder<RoomLevel>>>();

            var innerRoomLevelSelectorViewModelList = new List<IInnerSelectorViewModel<RoomLevel>>
            {
                new InnerListViewModel<RoomLevel>(itemListParameters,
                                                   columnBuilderFactory.Create(),
                                                   itemMapperBuilderFactory, ListExporterFactory.Create())
            };

            var dialog =
                new DialogConfiguration<RoomLevel>(listParameters,
                                                    roomLevels,
                                                    true,
                                                    innerRoomLevelSelectorViewModelList,
                                                    Language.GetLang("LANG_SELECT_ROOM_FUNCTIONS"));

            var viewModel = new MultiSelectionViewModel<RoomLevel>(
                columnBuilderFactory,
                propertyMapperFactory,
                ListExporterFactory);

            viewModel.Configure(
                dialog,
                selectedRoomLevels =>
                {
                    FileData.RoomLevels.Clear();

                    FileData.RoomLevels.AddRangeUnique(selectedRoomLevels);
                    RoomLevels.ChangeList(FileData.RoomLevels);
                    Refresh();
                }
            );

            new WpfUtilWrapper().ShowDialog(viewModel.View, viewModel);
        }

        private void ViewRemoveRoomLevel()
        {
            FileData.RoomLevels.Remove(RoomLevels.SelectedValue);
            RoomLevels.ChangeList(FileData.RoomLevels);
            Refresh();
        }
    }
}
