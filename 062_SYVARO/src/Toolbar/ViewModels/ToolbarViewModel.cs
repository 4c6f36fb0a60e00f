/*
 * Keeps the toolbar tabs and buttons in step with what the user is doing. The constructor
 * subscribes to mediator events for many domain types, to focus changes, to IFC connection
 * changes, and to panes being shown or hidden. Each handler either re-evaluates every button's
 * CanExecute or, for a non-empty selection, routes through the focus logic. That logic makes the
 * rule's tab current when the current tab allows switching, the focus rules cover the focused
 * entity and pane, and the target tab is visible. Adding certain entity types also opens the pane
 * that lists them.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using Desktop.Articles;
using Desktop.Common;
using Desktop.Common.Focus;
using Desktop.Common.Navigation;
using Desktop.Common.Notification;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure;
using Frontend.WPF.View;
using Infrastructure.Extensions;
using Integration.Concepts;
using Desktop.Articles.ViewModels;
using Desktop.Common.FileClassifications;
using Desktop.Common.Files;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.Products;
using SYVARO.Toolbar.Views;

namespace SYVARO.Toolbar.ViewModels
{
    public class ToolbarViewModel : ToolbarViewModel<ToolbarView>
    {
        private readonly IIfcConnectionStatus ifcConnectionStatus;
        private readonly ToolbarFocusHandler focusHandler;
        private ToolbarTabViewModel currentTab;

        public ToolbarViewModel(ToolbarView view, Mediator scope, IToolbarConfiguration toolbarConfiguration, IFocusRules focusRules, IIfcConnectionStatus ifcConnectionStatus)
            : base(scope, view)
        {
            this.ifcConnectionStatus = ifcConnectionStatus;

            // Selection handlers pass the selection to Update, whose generic element type tells
            // the focus rules which entity type now has focus.
            Scope.For<ArticleLevel>().Selection.Changed.After += selection => Update(selection);
            Scope.For<Article>().Selection.Changed.After += selection => Update(selection);
            Scope.For<Article>().Edit.After += a => RefreshButtonStates();
            Scope.For<SubArticle>().Selection.Changed.After += selection => Update(selection);
            Scope.For<Occurrence>().Selection.Changed.After += selection => Update(selection);
            Scope.For<Domain.System>().Selection.Changed.After += selection => Update(selection);
            Scope.For<Product>().Selection.Changed.After += selection => Update(selection);
            Scope.For<ClassificationType>().Selection.Changed.After += selection => Update(selection);
            Scope.For<ClassificationEntry>().Selection.Changed.After += selection => Update(selection);
            Scope.For<FileWithContext>().Selection.Changed.After += selection => Update(selection);
            Scope.For<TemplateOccurrence>().Selection.Changed.After += selection => Update(selection);
            // Search selections only refresh button states and never take part in tab switching.
            Scope.For<Domain.Services.Filter.ISearch>().Selection.Changed.After += s => RefreshButtonStates();
            Scope.For<FileClassification>().Selection.Changed.After += selection => Update(selection);
            Scope.For<Image>().Selection.Changed.After += pictureInfo => Update(pictureInfo);
            // A newly added image first opens the image pane, then refreshes button states.
            Scope.For<Image>().Add.After += pictureInfo =>
                                                  {
                                                      ShowViewFor(typeof(ImagePaneViewModel));
                                                      RefreshButtonStates();
                                                  };
            Scope.For<Image>().Delete.After += pictureInfo => RefreshButtonStates();
            Scope.For<Image>().Edit.After += pictureInfo => RefreshButtonStates();

            // Adding these entities shows the pane that lists them. Levels, classification types
            // and classification entries all share the navigation filters pane.
            Scope.For<ArticleLevel>().Add.After += a => ShowViewFor(typeof(NavigationFiltersViewModel));
            Scope.For<Article>().Add.After += a => ShowViewFor(typeof(ArticleListViewModel));
            Scope.For<SubArticle>().Add.After += a => ShowViewFor(typeof(ArticleSubsListViewModel));
            Scope.For<Product>().Add.After += p => ShowViewFor(typeof(ProductListViewModel));
            Scope.For<ClassificationType>().Add.After += ct => ShowViewFor(typeof(NavigationFiltersViewModel));
            Scope.For<ClassificationEntry>().Add.After += ce => ShowViewFor(typeof(NavigationFiltersViewModel));
            Scope.For<FileClassification>().Add.After += fc => ShowViewFor(typeof(FileClassificationsViewModel));

            Scope.Focus.Changed += OnFocusChanged;

            // Connecting to or disconnecting from IFC can change which buttons are enabled, so
            // every button is re-evaluated.
            ifcConnectionStatus.ConnectedToIfcChanged += RefreshButtonStates;
            Scope.Views.Shown += x => RefreshButtonStates();
            Scope.Views.Hidden += x => RefreshButtonStates();

            focusHandler = new ToolbarFocusHandler(focusRules);
            // Tabs are built once from the configuration, and the property has no setter, so the
            // collection is never replaced.
            Tabs = new ObservableCollection<ToolbarTabViewModel>(toolbarConfiguration.BuildMenu());
        }

        public ObservableCollection<ToolbarTabViewModel> Tabs { get; }

        public ToolbarTabViewModel CurrentTab
        {
            get { return currentTab; }
            set
            {
                // Setting the same tab again returns early, so no change notification is raised.
                if (currentTab == value)
                    return;

                currentTab = value;
                Notify(() => CurrentTab);
            }
        }

        private static bool ShouldSwitchTabOnFocusChange(ToolbarTabViewModel tabViewModel)
        {
            // A null current tab, or one with any other focus behaviour, keeps the user's tab
            // choice fixed on focus change.
            return tabViewModel != null && tabViewModel.FocusBehavior == TabFocusBehavior.SwitchTabOnFocusChange;
        }

        private void Update<T>(System.Collections.Generic.IEnumerable<T> selection)
        {
            // A null or empty selection has no entity to focus, so only button states refresh. For
            // example, a non-empty selection of Product items calls OnFocusChanged with
            // typeof(Product) and the focused pane's view model type.
            if (selection == null || !selection.Any())
                RefreshButtonStates();
            else
                OnFocusChanged(typeof(T), Scope.Focus.GetFocusedPaneViewModelType());
        }

        private void RefreshButtonStates()
        {
            // Walks every tab, group and button and raises CanExecuteChanged, so bound commands
            // re-query whether they can run.
            Tabs.ForEach(tab => tab.Groups.ForEach(group => group.Buttons.ForEach(button => button.RaiseCanExecuteChanged())));
        }

        private void OnFocusChanged(Type focusedEntityType, Type focusedPaneViewModelType)
        {
            if (ShouldSwitchTabOnFocusChange(CurrentTab) && focusHandler.HasRuleFor(focusedEntityType, focusedPaneViewModelType))
            {
                // First throws if no tab has the type returned by the rule. A hidden target tab
                // leaves the current tab unchanged.
                var tabViewModel = Tabs.First(tab => tab.TabType == focusHandler.GetTabTypeToSelect(focusedEntityType, focusedPaneViewModelType));
                if (tabViewModel.IsVisible)
                    CurrentTab = tabViewModel;
            }

            // Button states refresh whether or not the tab switched, since focus alone can change
            // what buttons may do.
            RefreshButtonStates();
        }

        /// <summary>
        /// Nothing runs on load, because all wiring happens in the constructor.
        /// </summary>
        public override void OnLoaded()
        {
        }
    }
}
