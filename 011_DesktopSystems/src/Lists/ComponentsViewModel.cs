/*
 * Pane view model that hosts the components list. It creates the list on first access, forwards
 * column editing and export to it, and sets the list's IsPaneVisible when the pane is shown or
 * closed. It also keeps the pane title in step with the mediator's ArticleLevel,
 * ClassificationEntry and search selections through the title builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Lists;
using Desktop.Common.MainViews;
using Desktop.Common.Panes;
using Desktop.Common.PaneTitles;
using Domain;
using Domain.Services.Filter;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;

namespace Desktop.Systems.Lists
{
    public class ComponentsViewModel : BasePaneViewModel<ComponentsView>, IContainPaneViewModels<ComponentsListViewModel>, IListWithBasicCommands
    {
        /// <summary>
        /// Lazy, so the list is built on first use of List, PaneName or a forwarded command rather
        /// than when the pane is constructed.
        /// </summary>
        private readonly Lazy<ComponentsListViewModel> list;
        private readonly ITitleGenerationRules titleGenerationRules;

        public ComponentsViewModel(ComponentsView view, Lazy<ComponentsListViewModel> list, Mediator scope, ITitleGenerationRules titleGenerationRules,
        IPerspectiveModule currentPerspective)
            : base(view, scope, currentPerspective)
        {
            this.list = list;
            this.titleGenerationRules = titleGenerationRules;
        }

        public ComponentsListViewModel List
        {
            get { return list.Value; }
        }

        protected sealed override string PaneName
        {
            // Reads List, so asking for the pane name also creates the list.
            get { return List.PaneName; }
        }

        public ComponentsListViewModel GetShownModelOfType()
        {
            return List;
        }

        public void EditColumns()
        {
            list.Value.EditColumns();
        }

        public void ExportToExcel(string title)
        {
            list.Value.ExportToExcel(string.Empty);
        }

        protected override ITitleBuilder CreateTitleController()
        {
            // Built for single selection; the title combines the pane name, the current selection
            // and the search.
            return new PaneNameSelectionAndSearchTitleBuilder(PaneName, SupportsMultiSelection.No, titleGenerationRules);
        }

        protected override void OnSubscribeToEvents()
        {
            base.OnSubscribeToEvents();

            // These handlers are attached to After, so they run once a selection change has been
            // applied.
            Scope.For<ArticleLevel>().Selection.Changed.After += (IList<ArticleLevel> list) => TitleController.UpdateSelectionTitleBasedOn(list);
            Scope.For<ClassificationEntry>().Selection.Changed.After += (IList<ClassificationEntry> list) => TitleController.UpdateSelectionTitleBasedOn(list);

            Scope.For<ISearch>().Selection.Changed.After += searches =>
            {
                // Null searches are dropped; with none left the search title is cleared, otherwise
                // only the first search sets the title.
                var validSearches = searches.IgnoreNulls().AsList();

                if (!validSearches.Any())
                {
                    TitleController.ClearSearchTitle();
                    return;
                }

                TitleController.UpdateSearchTitleFor(validSearches.First());
            };
        }

        protected override void OnUnsubscribeFromEvents()
        {
            base.OnUnsubscribeFromEvents();
            Scope.For<ArticleLevel>().Selection.Changed.After.RemoveHandlerFor(this);
            Scope.For<ClassificationEntry>().Selection.Changed.After.RemoveHandlerFor(this);
        }

        protected override void Focused()
        {
        }

        protected override void OnShown()
        {
            // Tells the list its pane is visible; OnClosed sets the flag back to false.
            List.IsPaneVisible = true;
        }

        protected override void OnClosed()
        {
            List.IsPaneVisible = false;
        }
    }
}
