/*
 * Lists stored systems paired with external systems, and reloads the list whenever the selection
 * in another pane changes. Each selection handler updates the title and checks the selection. If
 * the check passes, it records the selected type in currentlyDisplayedType and calls Load with a
 * database filter for that type. When focus changes without a selection change, PopulateListByType
 * replays the focused type's current selection. After matching, external systems with no stored
 * counterpart are appended as extra rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Interop;
using Frontend.Infrastructure.Notification;
using Desktop.Common.Commands.StaticRules;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.PaneStatus;
using Desktop.Common.PaneTitles;
using Domain;
using Frontend.Controls.WPF.Lists;
using Infrastructure.Extensions;
using Desktop.Common.Extensions;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.WPF.Dialogs;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Integration.Concepts;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources.Systems;
using Infrastructure.ORM.Property.Mapper;
using System.Windows.Threading;
using System.Windows.Controls;
using Infrastructure.ORM.Filter;
using Domain.Services.Systems;
using Frontend.Controls.WPF.ParametricItemList;

namespace Desktop.Systems.Lists
{
    public class SystemListViewModel : ExternalListViewModel<Domain.System, ExternalListItemViewModel<Domain.System, IExternalSystem>, IExternalSystem>
    {
        /// <summary>
        /// Used only to get the string id of the Number property for the default sort.
        /// </summary>
        private readonly IItemPropertyMapper<Domain.System> propertyMapper;
        private readonly IPaneStatusManager paneStatusManager;
        /// <summary>
        /// The selection type whose filter is loaded at the moment. It stays null until a selection
        /// passes its checks, and a rejected selection leaves both this field and the list
        /// unchanged.
        /// </summary>
        private Type currentlyDisplayedType;

        public SystemListViewModel(Mediator scope,
            IExternalDataSourceRegistry externalDataSourceRegistry,
            ParametricItemListConfiguration configuration,
            IProject project,
            IDialogService dialogService,
            IItemPropertyMapper<Domain.System> propertyMapper,
            IDbItemBuilderFactory itemMapperBuilderFactory,
            IPaneStatusManager paneStatusManager,
            IColumnBuilder<Domain.System> columnBuilder,
            ITitleGenerationRules titleGenerationRules,
            IPerspectiveModule module,
            IListExporter listExporter)
            : base(scope, externalDataSourceRegistry, configuration, project, dialogService, itemMapperBuilderFactory, columnBuilder, titleGenerationRules, module, listExporter)
        {
            this.propertyMapper = propertyMapper;
            this.paneStatusManager = paneStatusManager;
        }

        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            // Every read returns a new empty list, so this pane offers no context menu entries.
            get { return new List<ContextMenuItemViewModel>(); }
        }

        public override string PaneName
        {
            get { return Languages.Language.GetLang("LANG_SYSTEMS"); }
        }

        public override void OnIsVisibleChanged()
        {
            if (IsPaneVisible)
            {
                // Reports the pane only when it becomes visible; the null-conditional skips
                // reporting when no manager was injected.
                paneStatusManager?.NotifyPaneIsShown(CurrentPerspective, GetType());
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            var sort = new SortDescriptionCollection();
            // The default order is ascending by system number, keyed by the mapper's string id for
            // that property.
            sort.Add(new SortDescription(propertyMapper.GetProperty(x => x.Number).StringId, ListSortDirection.Ascending));
            SortDescription = sort;
        }

        protected override void OnInitialDataLoad()
        {
            base.OnInitialDataLoad();

            // When data first loads, the list is filled from the selection of whichever type has
            // focus.
            PopulateListByType(Scope.Focus.GetFocusedEntityType());
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();
            SelectionEventHandler.Add<ProjectEntity>(OnProjectSelected);
            SelectionEventHandler.Add<ClassificationType>(OnClassificationTypeSelected);
            SelectionEventHandler.Add<ClassificationEntry>(OnClassificationEntrySelected);
            SelectionEventHandler.Add<ArticleLevel>(LoadSystemsByArticleLevel);
            SelectionEventHandler.Add<Article>(OnArticleSelected);
            SelectionEventHandler.Add<Occurrence>(OnOccurrenceSelected);
            // Focus changes reuse the replay path, so switching panes can reload the list without
            // any new selection.
            SelectionEventHandler.FocusChangedWithNoSelectionChange += PopulateListByType;
            MatchResultUpdated += AddUnmatchedExternalSystems;
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            SelectionEventHandler.RemoveAllHandlersFor<ProjectEntity>();
            SelectionEventHandler.RemoveAllHandlersFor<ClassificationType>();
            SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
            SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
            SelectionEventHandler.RemoveAllHandlersFor<Article>();
            SelectionEventHandler.RemoveAllHandlersFor<Occurrence>();
            SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(PopulateListByType);
        }

        protected override void SetInitialDefaultColumns(IColumnBuilder<Domain.System> columnBuilder)
        {
            columnBuilder.SetDefaultColumn(x => x.Number, 250);
            columnBuilder.SetDefaultColumn(x => x.Name, 350);
            // A true has_docs value shows a document icon; false shows no icon.
            columnBuilder.AddIconFor("has_docs", b => b ? "DocumentIcon" : string.Empty);
        }

        /// <summary>
        /// After each match, the connected model's systems that match no stored system are shown
        /// as unmatched rows (the model object only), once each.
        /// </summary>
        private void AddUnmatchedExternalSystems(SyncMatchResult<IExternalSystem, Domain.System> result)
        {
            // External objects already shown are collected first, so a repeated match does not add
            // them again. For example, if a result holds A and B and A already has a row, only B
            // is added.
            var shown = Items.Where(row => row.ExternalItem != null).Select(row => row.ExternalItem).ToList();
            foreach (var externalSystem in result.AllOnlyExternalApplication.Where(system => !shown.Contains(system)))
            {
                // The row is built from the external object alone, with no stored system, and is
                // given the shared external object handler.
                Items.Add(new ExternalListItemViewModel<Domain.System, IExternalSystem>(externalSystem) { ExternalObjectHandler = Handler.Value });
            }
        }

        private void PopulateListByType(Type type)
        {
            // Example: Article is loaded, then focus moves to a ClassificationType that is not a
            // system classification, which is rejected. The field stays Article, so when focus
            // returns to Article this return skips a reload.
            if (currentlyDisplayedType == type)
            {
                return;
            }
            new SimpleTypeSwitch()
                .Case<ProjectEntity>(() => OnProjectSelected(Scope.For<ProjectEntity>().Selection.Get()))
                .Case<ClassificationType>(() => OnClassificationTypeSelected(Scope.For<ClassificationType>().Selection.Get()))
                .Case<ClassificationEntry>(() => OnClassificationEntrySelected(Scope.For<ClassificationEntry>().Selection.Get()))
                .Case<ArticleLevel>(() => LoadSystemsByArticleLevel(Scope.For<ArticleLevel>().Selection.Get()))
                .Case<Article>(() => OnArticleSelected(Scope.For<Article>().Selection.Get()))
                .Case<Occurrence>(() => OnOccurrenceSelected(Scope.For<Occurrence>().Selection.Get()))
                .CaseDefault(() => { })
                .Switch(type, "PopulateListByType");
        }

        private void LoadSystemsByArticleLevel(IList<ArticleLevel> selection)
        {
            TitleController.UpdateSelectionTitleBasedOn(selection);
            // The title follows even an empty selection, but the list keeps its previous contents.
            if (selection.IsNullOrEmpty()) return;
            currentlyDisplayedType = typeof(ArticleLevel);
            Load(SystemFilters.GetSystemsInArticleLevelFilter(selection));
        }

        private void OnClassificationEntrySelected(IList<ClassificationEntry> selection)
        {
            TitleController.UpdateSelectionTitleBasedOn(selection);
            var selectedEntry = selection.FirstOrDefault();
            // Only the first entry is checked and loaded, and it must belong to a system
            // classification.
            if (selectedEntry == null || !selectedEntry.ClassificationType.IsSystemClassification) return;

            currentlyDisplayedType = typeof(ClassificationEntry);
            Load(ClassificationEntryFilters.GetSystemsFilter(selection.First()));
        }

        private void OnProjectSelected(IList<ProjectEntity> obj)
        {
            TitleController.UpdateSelectionTitleBasedOn(obj);
            // The generic title set by the controller is replaced with the localized "all" text.
            Title.SelectionTitle = Languages.Language.GetLang("LANG_ALL");

            currentlyDisplayedType = typeof(ProjectEntity);
            // A project selection loads with no filter.
            Load(null);
        }

        private void OnClassificationTypeSelected(IList<ClassificationType> selectedTypes)
        {
            TitleController.UpdateSelectionTitleBasedOn(selectedTypes);

            var selectionTitle = selectedTypes.FirstOrDefault();
            // The context menu change is raised before the check, so bindings re-read the menu
            // even when the selected type is rejected.
            Notify(() => ContextMenuItems);
            if (selectionTitle == null || !selectionTitle.IsSystemClassification) return;
            currentlyDisplayedType = typeof(ClassificationType);
            // The list is loaded with the classification type's own systems filter.
            Load(selectionTitle.SystemsFilter);
        }

        private void OnArticleSelected(IList<Article> selection)
        {
            TitleController.UpdateSelectionTitleBasedOn(selection);
            if (selection.Empty()) return;

            currentlyDisplayedType = typeof(Article);
            // Two filters are nested: first the occurrences of the selected articles, then the
            // systems whose SystemComponent is one of those occurrences. Selecting articles A and
            // B loads the systems whose component is an occurrence of either one.
            var occurrences = DbFilter.For<Occurrence>(builder => builder.Where(o => o.Article).In(selection));
            var systems = DbFilter.For<Domain.System>(builder => builder.Where(s => s.SystemComponent).In(occurrences));

            Load(systems);
        }

        private void OnOccurrenceSelected(IList<Occurrence> selection)
        {
            TitleController.UpdateSelectionTitleBasedOn(selection);
            // Only an empty selection, or one whose first element is null, is rejected.
            if (selection.FirstOrDefault() == null) return;

            currentlyDisplayedType = typeof(Occurrence);
            // Systems are matched directly against the selected occurrences, with no nested
            // occurrence filter.
            var systems = DbFilter.For<Domain.System>(builder => builder.Where(s => s.SystemComponent).In(selection));
            Load(systems);
        }
    }
}
