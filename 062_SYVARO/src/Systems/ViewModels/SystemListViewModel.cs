/*
 * Fills a list of systems using a database filter built from whatever related entity is selected
 * elsewhere: an article level, classification entry or type, occurrence, article or project. Each
 * handler updates the title, stops early on an empty selection or a non-system classification,
 * records which type is shown, then calls Load. When focus moves without a selection change,
 * PopulateListByType replays the handler for the newly focused type unless the list already shows
 * that type. Handlers added through SelectionEventHandler in the constructor are removed again in
 * OnUnsubscribeFromEvents.
 */
namespace SYVARO.Systems.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Domain;

    using Frontend.Controls.WPF.ContextMenu;
    using Frontend.Controls.WPF.ParametricItemList;

    using Infrastructure.Extensions;
    using Infrastructure.Helpers;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;
    using Infrastructure.ORM.Property.Mapper;

    using Integration.Concepts.ExternalDataSources.Systems;

    using Torvoza.Galtenix.Language;

    using SYVARO.ExternalSystems.ViewModels;

    public class SystemListViewModel : ExternalListViewModel<System, ExternalListItemViewModel<System, IExternalSystem>, IExternalSystem>
    {
        /// <summary>
        /// Set only when a handler actually loads; early returns leave the old value, so a later
        /// focus change to that type reruns its handler.
        /// </summary>
        private Type currentlyDisplayedType;

        public SystemListViewModel(Desktop.Common.Notification.Mediator scope, Integration.Concepts.ConnectionStatus.IExternalDataSourceRegistry externalDataSourceRegistry, ParametricItemListConfiguration configuration)
            : base(scope, externalDataSourceRegistry, configuration)
        {
            // Rows are sorted by system number, ascending, by default.
            this.SortDescription = new SortDescriptionCollection { new SortDescription(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<System>().GetProperty(x => x.Number).StringId, ListSortDirection.Ascending) };

            this.SelectionEventHandler.Add<ClassificationEntry>(this.OnClassificationEntrySelected);
            this.SelectionEventHandler.Add<ArticleLevel>(this.LoadSystemsByArticleLevel);
            this.SelectionEventHandler.Add<ClassificationType>(this.OnClassificationTypeSelected);
            this.SelectionEventHandler.Add<Occurrence>(this.OnOccurrenceSelected);
            this.SelectionEventHandler.Add<Article>(this.OnArticleSelected);
            this.SelectionEventHandler.FocusChangedWithNoSelectionChange += this.PopulateListByType;

            // Subscribed on the scope directly, not through SelectionEventHandler, so
            // OnUnsubscribeFromEvents does not remove it.
            this.Scope.For<Torvoza.Galtenix.Classes.ProjectBase>().Selection.Changed.After += this.OnProjectSelected;

            // Runs after all handlers are registered.
            this.Initialize();
        }

        /// <summary>
        /// Each read returns a new, empty list.
        /// </summary>
        public override IList<ContextMenuItemViewModel> ContextMenuItems => new List<ContextMenuItemViewModel>();

        public override string PaneName => Language.GetLang("LANG_SYSTEMS");

        protected override void OnUnsubscribeFromEvents()
        {
            this.SelectionEventHandler.RemoveAllHandlersFor<ClassificationEntry>();
            this.SelectionEventHandler.RemoveAllHandlersFor<ArticleLevel>();
            this.SelectionEventHandler.RemoveAllHandlersFor<ClassificationType>();
            this.SelectionEventHandler.RemoveAllHandlersFor<Occurrence>();
            this.SelectionEventHandler.RemoveAllHandlersFor<Article>();
            this.SelectionEventHandler.FocusChangedWithNoSelectionChange.RemoveHandler(this.PopulateListByType);
        }

        protected override void SetInitialDefaultColumns(Frontend.Controls.WPF.GridListView.Builders.IColumnBuilder<System> columnBuilder)
        {
            columnBuilder.SetDefaultColumn<string>(x => x.Number);
            columnBuilder.SetDefaultColumn<string>(x => x.Name);
            // Shows the clip icon for a true has_docs value and no icon for false.
            columnBuilder.AddIconFor<bool>("has_docs", b => b ? "/CsLibrary;component/Resources/Clip_24.png" : string.Empty, false);
        }

        private void PopulateListByType(Type type)
        {
            // Avoids reloading when the focused type is already the one shown.
            if (this.currentlyDisplayedType == type)
            {
                return;
            }

            // There is no ArticleLevel case, so focusing an article level without a selection
            // change leaves the list as it is.
            new SimpleTypeSwitch()
                .Case<Article>(() => this.OnArticleSelected(this.Scope.For<Article>().Selection.Get()))
                .Case<Torvoza.Galtenix.Classes.ProjectBase>(() => this.OnProjectSelected(this.Scope.For<Torvoza.Galtenix.Classes.ProjectBase>().Selection.Get()))
                .Case<ClassificationType>(() => this.OnClassificationTypeSelected(this.Scope.For<ClassificationType>().Selection.Get()))
                .Case<ClassificationEntry>(() => this.OnClassificationEntrySelected(this.Scope.For<ClassificationEntry>().Selection.Get()))
                .Case<Occurrence>(() => this.OnOccurrenceSelected(this.Scope.For<Occurrence>().Selection.Get()))
                .CaseDefault(() => { })    // no default required
                .Switch(type);
        }

        private void LoadSystemsByArticleLevel(IList<ArticleLevel> selection)
        {
            this.TitleController.UpdateTitleBasedOn(selection);
            var articleLevel = selection.FirstOrDefault();
            if (articleLevel == null)
            {
                return;
            }

            this.currentlyDisplayedType = typeof(ArticleLevel);
            this.Load(articleLevel.SystemsFilter);
        }

        private void OnClassificationEntrySelected(IList<ClassificationEntry> selection)
        {
            this.TitleController.UpdateTitleBasedOn(selection);
            var classificationEntry = selection.FirstOrDefault();
            // A classification that is not a system classification leaves the current list
            // unchanged.
            if (classificationEntry == null || !classificationEntry.ClassificationType.IsSystemClassification)
            {
                return;
            }

            this.currentlyDisplayedType = typeof(ClassificationEntry);
            this.Load(classificationEntry.SystemsFilter);
        }

        private void OnProjectSelected(IList<Torvoza.Galtenix.Classes.ProjectBase> obj)
        {
            this.TitleController.UpdateTitleBasedOn(obj);
            // Overrides the selection part of the title set just above.
            this.Title.SelectionTitle = Language.GetLang("LANG_ALL");

            this.currentlyDisplayedType = typeof(Torvoza.Galtenix.Classes.ProjectBase);
            // Passes null as the filter, unlike the other handlers, which pass a filter derived
            // from their selection.
            this.Load(null);
        }

        private void OnClassificationTypeSelected(IList<ClassificationType> selectedTypes)
        {
            this.TitleController.UpdateTitleBasedOn(selectedTypes);
            // Raises a change notification for the context menu items before the selection is
            // checked.
            this.Notify(() => this.ContextMenuItems);

            var classificationType = selectedTypes.FirstOrDefault();
            if (classificationType == null || !classificationType.IsSystemClassification)
            {
                return;
            }

            this.currentlyDisplayedType = typeof(ClassificationType);
            this.Load(classificationType.SystemsFilter);
        }

        private void OnArticleSelected(IList<Article> selection)
        {
            this.TitleController.UpdateTitleBasedOn(selection);
            if (selection.Empty())
            {
                return;
            }

            this.currentlyDisplayedType = typeof(Article);

            // Two nested filters: first the occurrences whose Article is in the selection, then
            // the systems whose SystemComponent is one of those occurrences, so selecting article
            // A lists the systems whose component occurrence uses A.
            var occurrences = DbFilter.For<Occurrence>(builder => builder.Where(o => o.Article).In(selection));
            var filter = DbFilter.For<System>(builder => builder.Where(s => s.SystemComponent).In(occurrences));

            this.Load(filter);
        }

        private void OnOccurrenceSelected(IList<Occurrence> selection)
        {
            this.TitleController.UpdateTitleBasedOn(selection);
            if (selection.FirstOrDefault() == null)
            {
                return;
            }

            this.currentlyDisplayedType = typeof(Occurrence);

            // Matches systems whose SystemComponent is any of the selected occurrences, not just
            // the first one checked above.
            var filter = DbFilter.For<System>(builder => builder.Where(s => s.SystemComponent).In(selection));
            this.Load(filter);
        }
    }
}
