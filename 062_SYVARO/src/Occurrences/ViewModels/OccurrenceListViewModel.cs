/*
 * Fills the occurrence list pane from whichever entity selection last drove it: article levels,
 * articles, systems, system-component occurrences, classification entries, external articles or
 * projects. The constructor wires selection handlers, an article-edit handler and a refresh
 * message, then sets a default sort and calls Initialize. Each handler records the driving type in
 * currentlyDisplayedType and then either loads a database filter or clears the list. That field is
 * the shared state: PopulateListByType uses it to skip redundant reloads, and OnAdded uses it to
 * decide which newly added occurrences belong in the current list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Media;
using Desktop.Common.Events;
using Desktop.Common.Lists;
using Desktop.Common.Notification;
using Desktop.Common.Perspective;
using Domain;
using Domain.Services;
using Domain.Services.Systems;
using Frontend.Controls.WPF.ContextMenu;
using Frontend.Controls.WPF.ParametricItemList;
using Frontend.Infrastructure.Images;
using Infrastructure.Data;
using Infrastructure.Framework.Configuration;
using Infrastructure.Helpers;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.ExternalDataSources.Articles;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Library;
using IProject = Domain.IProject;
using Article = Domain.Article;
using ArticleLevel = Domain.ArticleLevel;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Occurrences.ViewModels
{
    /// <summary>
    /// Rows are OccurrenceListItemViewModel wrappers around Occurrence entities, built and loaded
    /// through the ListViewModel base class.
    /// </summary>
    public class OccurrenceListViewModel : ListViewModel<Occurrence, OccurrenceListItemViewModel>
    {
        #region Fields

        private readonly ISystemOccurrenceProvider systemOccurrenceProvider;
        private readonly OccurrenceListContextMenuItemsProvider contextMenuItemsProvider;
        private readonly ISqlExecuter executer;

        /// <summary>
        /// Entity type whose selection currently defines the list contents. It is null until the
        /// first handler runs, so the first focus change to any real type reloads.
        /// </summary>
        private Type currentlyDisplayedType;
        private readonly IProject project;

        #endregion

        #region Constructors

        /// <summary>
        /// getCurrentPerspective is only stored here; SetInitialDefaultColumns reads the
        /// perspective from the container instead.
        /// </summary>
        public OccurrenceListViewModel(Mediator scope, Func<PerspectiveTypes> getCurrentPerspective,
            ISystemOccurrenceProvider systemOccurrenceProvider, OccurrenceListContextMenuItemsProvider contextMenuItemsProvider,
            IProject project, ISqlExecuter executer, ParametricItemListConfiguration configuration) :
            base(scope, configuration, project, executer)
        {
            GetCurrentPerspective = getCurrentPerspective;
            this.systemOccurrenceProvider = systemOccurrenceProvider;
            this.contextMenuItemsProvider = contextMenuItemsProvider;
            this.executer = executer;
            this.project = project;
            // This mapper is used only to resolve the string id of the sort column below.
            var occurrenceMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();

            SubscribeToSelectionChanges();
            SubscribeToParentEntityChanges();
            // A refresh message rebuilds the list for the type already shown; its ForceRefresh
            // flag decides whether the same-type skip in PopulateListByType is bypassed.
            Messenger.Instance.SubscribeTo<RefreshOccurrencesEvent>(RefreshListBasedOnPreviousSelection);

            var sort = new SortDescriptionCollection();
            // The default sort is ascending room function number, keyed by the mapper's StringId
            // for Room.RoomFunctionNumber rather than by a CLR property name.
            sort.Add(new SortDescription(occurrenceMapper.GetRelatedMapper(x => x.Room).GetProperty(y => y.RoomFunctionNumber).StringId, ListSortDirection.Ascending));

            SortDescription = sort;

            Initialize();
        }

        #endregion

        /// <summary>
        /// Built anew from the selected rows on every read, so the handlers call Notify(() =&gt;
        /// ContextMenuItems) after changing the list to make bindings fetch a fresh menu.
        /// </summary>
        public override IList<ContextMenuItemViewModel> ContextMenuItems
        {
            get { return contextMenuItemsProvider.GetMenuItems(Selection.SelectedItems).ToList(); }
        }

        public override string PaneName
        {
            get { return Language.GetLang("LANG_OCCURRENCES"); }
        }

        #region Public methods

        /// <summary>
        /// Only the ArticleLevel and Article contexts accept new items. For any other displayed
        /// type (system, classification entry, project, external article or null) the items are
        /// reloaded but nothing is added.
        /// </summary>
        public override void OnAdded(IList<Occurrence> items)
        {
            //Reload all the potentially affected properties
            GetBuilder().Reload(items, GetAttributeDefinitions());

            if (currentlyDisplayedType == typeof(ArticleLevel))
            {
                var occurrencesToAdd = new List<Occurrence>();
                foreach (var occurrence in items)
                {
                    // Reads the raw foreign-key value of the article's Level relation and unboxes
                    // it to int, so a null or non-int value throws here.
                    var levelId = (int)occurrence.Article.GetValue(new ArticleMapper().GetRelation(x => x.Level).ForeignKeyDefinition);
                    // An occurrence is kept if any selected level equals its article's level, or
                    // if IsLevelChildOf links the selected level id to that level id. Any stops at
                    // the first match, but every check it reaches creates a new service and a new
                    // SqlExecuter.
                    if (Scope.For<ArticleLevel>().Selection.Get().Any(level => level.Equals(occurrence.Article.Level) || new ArticleLevelService().IsLevelChildOf(level.Id, levelId, new SqlExecuter())))
                    {
                        occurrencesToAdd.Add(occurrence);
                    }
                }
                AddToList(occurrencesToAdd);
            }
            else if (currentlyDisplayedType == typeof(Article))
            {
                var occurrencesToAdd = new List<Occurrence>();
                foreach (var occurrence in items)
                {
                    // Matched by Equals against the selected articles; an empty article selection
                    // adds nothing.
                    if (Scope.For<Article>().Selection.Get().Any(article => occurrence.Article.Equals(article)))
                    {
                        occurrencesToAdd.Add(occurrence);
                    }
                }
                AddToList(occurrencesToAdd);
            }
        }

        #endregion

        /// <summary>
        /// A new builder is created on each call from the shared Occurrence mapper, the executer
        /// and the project.
        /// </summary>
        protected override DbItemBuilderCommon<Occurrence> GetBuilder()
        {
            return new OccurrenceMapperBuilder(DbItemMapperManager.GetInstance<Occurrence>(), executer, this.project);
        }

        /// <summary>
        /// The perspective is read from the container at call time. The procurement icon column is
        /// added in both branches. Equipment gets room, quantity and status columns; every other
        /// perspective gets classification number and status text.
        /// </summary>
        protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<Occurrence> columnBuilder)
        {
            var perspectiveManager = Configure.Instance.Container.Get<IPerspectiveManager>();
            var currentActivity = perspectiveManager.CurrentPerspective;

            // Finds the first mapped property whose StringId contains "status_text"; First throws
            // if no property matches.
            var statusTextColumn = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>().GetAllProperties().First(x => x.StringId.Contains("status_text"));

            // Each row's ProcurementStage is turned into an image by GetProcurementStatusIcon.
            columnBuilder.AddIconFor<ProcurementStage>("procurement_icon", Language.GetLang("LANG_PURCHASE"),
                o => o.ProcurementStage, s => GetProcurementStatusIcon(s), true);

            if (currentActivity == PerspectiveTypes.Equipment)
            {
                columnBuilder.SetDefaultColumn(x => x.Room.RoomFunctionNumber);
                columnBuilder.SetDefaultColumn(x => x.Room.Number);
                columnBuilder.SetDefaultColumn(x => x.Room.Name);
                columnBuilder.SetDefaultColumn(x => x.Quantity);
                columnBuilder.SetDefaultColumn(x => x.ExistingQuantity);
                columnBuilder.SetDefaultColumn(statusTextColumn);
                columnBuilder.SetDefaultColumn(x => x.RoomEquipmentType.EquipmentStatusText);
                columnBuilder.SetDefaultColumn(x => x.EquipmentListType.Name);
            }
            else
            {
                columnBuilder.SetDefaultColumn(x => x.ClassificationNumber);
                columnBuilder.SetDefaultColumn(statusTextColumn);
            }
        }

        /// <summary>
        /// Removes the handlers for the same seven entity types and the focus and edit events
        /// subscribed in the constructor.
        /// </summary>
        protected override void OnUnsubscribeFromEvents()
        {
            SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
            SelectionEventHandler.RemoveAllHandlersFor<Article>();
            SelectionEventHandler.RemoveAllHandlersFor<Occurrence>();
            SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
            SelectionEventHandler.RemoveAllHandlersFor<Domain.System>();
            SelectionEventHandler.RemoveAllHandlersFor<IExternalArticle>();
            SelectionEventHandler.RemoveAllHandlersFor<ProjectBase>();
            SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(e => PopulateListByType(e, false));
            Scope.For<Article>().Edit.After -= OnArticleSelected;
        }

        /// <summary>
        /// When the pane becomes visible, the handler for the focused entity type runs with that
        /// type's current selection, without the same-type skip. Unlike PopulateListByType,
        /// ClassificationEntry falls to the no-op default here, and Occurrence goes through
        /// OnOccurrenceSelected, which only switches for system components.
        /// </summary>
        protected override void OnShown()
        {
            new SimpleTypeSwitch()
                .Case<Article>(() => OnArticleSelected(Scope.For<Article>().Selection.Get()))
                .Case<ArticleLevel>(() => OnArticleLevelSelected(Scope.For<ArticleLevel>().Selection.Get()))
                .Case<Domain.System>(() => OnSystemSelected(Scope.For<Domain.System>().Selection.Get()))
                .Case<Occurrence>(() => OnOccurrenceSelected(Scope.For<Occurrence>().Selection.Get()))
                .Case<IExternalArticle>(() => OnExternalArticleSelectionChanged(null))
                .Case<ProjectBase>(() => OnProjectSelected(Scope.For<ProjectBase>().Selection.Get()))
                .CaseDefault(() => { })
                .Switch(Scope.Focus.GetFocusedEntityType());
        }

        /// <summary>
        /// Adds the room equipment type's status to the base definitions, so the reload in OnAdded
        /// also refreshes that value.
        /// </summary>
        protected override List<DbAttributeDefinition> GetAttributeDefinitions()
        {
            var attributeDefinitions = base.GetAttributeDefinitions();
            var dtTypeStatus = DbItemMapperManager.GetInstance<Occurrence>().GetProperty(o => o.RoomEquipmentType.EquipmentStatus);
            attributeDefinitions.Add(dtTypeStatus);
            return attributeDefinitions;
        }

        /// <summary>
        /// Static helper. It takes its attribute definitions from a fresh OccurrenceMapper and
        /// reloads only those two properties through the builder passed in.
        /// </summary>
        private static void ReloadOccurrencesToGetIsSystemComponentValue(IList<Occurrence> occurrences, DbItemBuilderCommon<Occurrence> builder)
        {
            var mapper = new OccurrenceMapper();
            // Ensure that IsTypeSystemClassified has been loaded for these
            // since we're only showing system-classified items.
            builder.Reload(
                occurrences,
                new ReadOnlyCollection<AttributeDefinition>(new AttributeDefinition[]
                {
                    mapper.GetProperty(o => o.IsTypeSystemClassified),
                    mapper.GetProperty(o => o.RootInSystemsCount)
                }));
        }

        private void SubscribeToParentEntityChanges()
        {
            // Editing articles re-runs OnArticleSelected with the edited articles. The list then
            // switches to those articles and to the Article context even if it was showing
            // something else.
            Scope.For<Article>().Edit.After += articles => OnArticleSelected(articles);
        }

        private void SubscribeToSelectionChanges()
        {
            SelectionEventHandler.Add<ArticleLevel>(OnArticleLevelSelected);
            SelectionEventHandler.Add<Article>(OnArticleSelected);
            SelectionEventHandler.Add<Occurrence>(OnOccurrenceSelected);
            SelectionEventHandler.Add<ClassificationEntry>(ShowClassificationEntryOccurrences);
            SelectionEventHandler.Add<Domain.System>(OnSystemSelected);
            SelectionEventHandler.Add<IExternalArticle>(OnExternalArticleSelectionChanged);
            SelectionEventHandler.Add<ProjectBase>(OnProjectSelected);
            // A focus change with no selection change rebuilds the list for the newly focused
            // type, subject to the same-type skip.
            SelectionEventHandler.FocusChangedWithNoSelectionChange += e => PopulateListByType(e, false);
        }

        private void RefreshListBasedOnPreviousSelection(RefreshOccurrencesEvent @event)
        {
            PopulateListByType(currentlyDisplayedType, @event.ForceRefresh);
        }

        /// <summary>
        /// Example: with Article displayed, focusing the article pane again does nothing, while a
        /// refresh message with ForceRefresh true reloads it. System and Occurrence go straight to
        /// the Show methods, so there is no context-menu notify and no pre-check for system
        /// components. ProjectBase and unknown types do nothing.
        /// </summary>
        private void PopulateListByType(Type type, bool forceRefresh)
        {
            if (currentlyDisplayedType == type && !forceRefresh)
                return;

            new SimpleTypeSwitch()
                .Case<Article>(() => OnArticleSelected(Scope.For<Article>().Selection.Get()))
                .Case<ArticleLevel>(() => OnArticleLevelSelected(Scope.For<ArticleLevel>().Selection.Get()))
                .Case<ClassificationEntry>(() => ShowClassificationEntryOccurrences(Scope.For<ClassificationEntry>().Selection.Get()))
                .Case<Domain.System>(() => ShowSystemOccurrences(Scope.For<Domain.System>().Selection.Get()))
                .Case<Occurrence>(() => ShowSystemComponentSystemOccurrences(Scope.For<Occurrence>().Selection.Get()))
                .Case<IExternalArticle>(() => OnExternalArticleSelectionChanged(null))
                .CaseDefault(() => { })
                .Switch(type);
        }

        /// <summary>
        /// No occurrences are ever loaded for external articles; the list is cleared and only the
        /// title follows the selection, which the type switches pass as null.
        /// </summary>
        private void OnExternalArticleSelectionChanged(IEnumerable<IExternalArticle> externalArticles)
        {
            ClearList();
            TitleController.UpdateTitleBasedOn(externalArticles);
            currentlyDisplayedType = typeof(IExternalArticle);
            Notify(() => ContextMenuItems);
        }

        private void OnSystemSelected(IList<Domain.System> systems)
        {
            // Set before the Show call, so the context stays System even when the selection is
            // empty and the list is cleared.
            currentlyDisplayedType = typeof(Domain.System);
            ShowSystemOccurrences(systems);
            Notify(() => ContextMenuItems);
        }

        /// <summary>
        /// The title reflects every selected level, but only the first level's occurrences are
        /// loaded. An empty selection yields null, which clears the list.
        /// </summary>
        private void OnArticleLevelSelected(IList<ArticleLevel> selectedArticleLevels)
        {
            TitleController.UpdateTitleBasedOn(selectedArticleLevels);
            currentlyDisplayedType = typeof(ArticleLevel);
            ShowArticleLevelOccurrences(selectedArticleLevels.FirstOrDefault());
            Notify(() => ContextMenuItems);
        }

        private void OnArticleSelected(IList<Article> selectedArticles)
        {
            currentlyDisplayedType = typeof(Article);
            ShowArticleOccurrences(selectedArticles);
            Notify(() => ContextMenuItems);
        }

        private void OnOccurrenceSelected(IList<Occurrence> selectedOccurrences)
        {
            // Tests IsSystemComponent on the values as they are before any reload. If no selected
            // occurrence qualifies, the list and currentlyDisplayedType stay unchanged.
            var isSystemComponent = selectedOccurrences.Where(occurrence => occurrence.IsSystemComponent).Any();
            if (isSystemComponent)
            {
                currentlyDisplayedType = typeof(Occurrence);
                ShowSystemComponentSystemOccurrences(selectedOccurrences);
            }

            Notify(() => ContextMenuItems);
        }

        private void OnProjectSelected(IList<ProjectBase> projects)
        {
            // Selecting a project empties the list and also clears the search title.
            currentlyDisplayedType = typeof(ProjectBase);
            ClearList();
            TitleController.ClearSearchTitle();
            Notify(() => ContextMenuItems);
        }

        private void ShowSystemComponentSystemOccurrences(IList<Occurrence> occurrences)
        {
            TitleController.UpdateTitleBasedOn(occurrences);
            // Reloads the two properties before filtering on IsSystemComponent, so the filter sees
            // current database values rather than whatever was loaded earlier.
            ReloadOccurrencesToGetIsSystemComponentValue(occurrences, GetBuilder());

            var systemComponents = occurrences.Where(o => o.IsSystemComponent).ToList();
            if (!systemComponents.Any())
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            // Loads the occurrences of the systems that the selected system components belong to,
            // using the provider's filter.
            Load(systemOccurrenceProvider.OccurrencesInSystemComponentSystemsFilter(systemComponents));
        }

        private void ShowArticleOccurrences(IEnumerable<Article> articles)
        {
            TitleController.UpdateTitleBasedOn(articles);

            // Materialises the sequence once so that the checks and the filter enumerate it only a
            // single time.
            var selectedArticles = articles as IList<Article> ?? articles.ToList();
            // Any unsaved article in the selection clears the whole list. For example, two saved
            // articles plus one new one shows nothing.
            if (articles == null || !selectedArticles.Any() || selectedArticles.Any(a => a.IsNew))
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            // Filters on occurrences whose Article relation is among the selected articles.
            var dbFilter = DbFilter.For<Occurrence>(f => f.Where(o => o.Article).In(selectedArticles));
            Load(dbFilter);
        }

        private void ShowArticleLevelOccurrences(ArticleLevel level)
        {
            // A new, unsaved level clears the list instead of running its filter.
            if (level == null || level.IsNew)
            {
                ClearContextFilter();
                ClearList();
                return;
            }

            Load(level.OccurrencesFilter);
        }

        private void ShowSystemOccurrences(IEnumerable<Domain.System> systems)
        {
            TitleController.UpdateTitleBasedOn(systems);

            // When this is reached from PopulateListByType with an empty selection, the list
            // clears but currentlyDisplayedType keeps its previous value.
            if (systems == null || !systems.Any())
            {
                ClearContextFilter();
                ClearList();
                return;
            }
            currentlyDisplayedType = typeof(Domain.System);
            Load(systemOccurrenceProvider.SystemOccurrencesFilter(systems));
        }

        private void ShowClassificationEntryOccurrences(IList<ClassificationEntry> entries)
        {
            TitleController.UpdateTitleBasedOn(entries);
            // On an empty selection currentlyDisplayedType is left as it was; it becomes
            // ClassificationEntry only when entries exist.
            if (entries == null || !entries.Any())
            {
                ClearContextFilter();
                ClearList();
                return;
            }
            currentlyDisplayedType = typeof(ClassificationEntry);
            Load(ClassificationEntry.GetOccurrenceFilter(entries));
        }

        /// <summary>
        /// Maps each stage to a 16-pixel icon, or to no icon for NotInProcurement. Any other enum
        /// value throws ArgumentOutOfRangeException, so a newly added stage needs a case here or
        /// the icon column will throw.
        /// </summary>
        private ImageSource GetProcurementStatusIcon(ProcurementStage stage)
        {
            switch (stage)
            {
                case ProcurementStage.NotInProcurement: return null;
                case ProcurementStage.OfferTender: return global::VOIcons.GetIcon("IDT_TENDER", 16).ToImageSource();
                case ProcurementStage.OfferRequest: return global::VOIcons.GetIcon("IDT_OFFER", 16).ToImageSource();
                case ProcurementStage.OfferAgreement: return global::VOIcons.GetIcon("IDT_AGREEMENT", 16).ToImageSource();
                case ProcurementStage.OfferOrderMain: return global::VOIcons.GetIcon("IDT_ORDER", 16).ToImageSource();
                case ProcurementStage.OfferOrderSide: return global::VOIcons.GetIcon("IDT_ADDORDER", 16).ToImageSource();
                case ProcurementStage.DeliveryDifference: return global::VOIcons.GetIcon("IDT_PACKAGE_ERROR", 16).ToImageSource();
                case ProcurementStage.Procurement: return global::VOIcons.GetIcon("IDT_PACKAGE", 16).ToImageSource();
                default: throw new ArgumentOutOfRangeException();
            }
        }
    }
}
