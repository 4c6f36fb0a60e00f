/*
 * Keeps the ribbon toolbar in step with whichever perspective module is active. On each module
 * change it detaches its handlers from the previous Mediator scope and subscribes them to a fresh
 * scope's selection and focus events. It then loads that module's tabs through the async helper
 * and reuses collections kept per module title. Selection and focus changes both end in
 * OnFocusChanged, which may move CurrentTab to the tab that the module's focus rules name. A
 * toolbar cache-clear event unloads the buttons and drops Tabs, and expanding the ribbon again
 * reselects the first tab.
 */
using Desktop.Common;
using Desktop.Common.Events;
using Desktop.Common.Images.ViewModels;
using Desktop.Common.MainViews;
using Desktop.Common.Toolbar;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Commands;
using Frontend.Infrastructure.Notification;
using Frontend.WPF.Icons;
using Frontend.WPF.Multithreading;
using Frontend.WPF.ViewModel;
using Infrastructure;
using Infrastructure.Caching;
using Infrastructure.Extensions;
using Infrastructure.Integration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Galtenix.Client.Toolbar
{
    /// <summary>
    ///   Toolbar viewmodel for tabs
    /// </summary>
    internal class ToolbarViewModel : ViewModelBase
    {
        #region Private Variables

        /// <summary>
        /// Runs the tab loading in MainViewChanged, with the Tabs change notification passed as its
        /// last delegate.
        /// </summary>
        private readonly IAsyncHelper asyncHelper;

        /// <summary>
        ///   Handles switching toolbar tabs when the user changes focus.
        /// </summary>
        private ToolbarFocusHandler focusHandler;

        /// <summary>
        /// Holds a list of tabs for each perspective
        /// </summary>
        private readonly NamedCache<string, ObservableCollection<ToolbarTabViewModel>> perspectiveTabs =
            new NamedCache<string, ObservableCollection<ToolbarTabViewModel>>();

        private ToolbarTabViewModel currentTab;

        /// <summary>
        /// Mediator created by Scope() in Initialize; UnInitialize detaches from this same
        /// instance, so it must stay set between the two calls.
        /// </summary>
        private Mediator currentScope;

        /// <summary>
        /// Set once a perspective module has been initialized and not reset in this class, so every
        /// later module change runs UnInitialize first.
        /// </summary>
        private bool initialized;

        private bool ribbonMinimized;

        #endregion Private Variables

        #region Construction

        /// <summary>
        /// Subscribes to module changes and to global cache-clear messages; Scope is kept as a
        /// factory and is called on each Initialize and on each selection update.
        /// </summary>
        public ToolbarViewModel(Func<Mediator> scope, IModuleManager viewManager, IAsyncHelper asyncHelper)
        {
            this.asyncHelper = asyncHelper;
            viewManager.ModuleChanged += MainViewChanged;

            Scope = scope;

            Frontend.Infrastructure.Notification.Messenger.GlobalMessenger.SubscribeTo<CacheClearEvent>(ClearCache);
            // Goes through the RibbonMinimized setter, so the icon notification and the first-tab
            // reselection still happen.
            this.ToggleRibbonMinimize = new DelegateCommand(() => this.RibbonMinimized = !this.RibbonMinimized);
        }

        #endregion Construction

        #region Commands

        /// <summary>
        ///   Ribbon expand toggle
        /// </summary>
        public DelegateCommand ToggleRibbonMinimize { get; set; }

        public Func<Mediator> Scope { get; }

        #endregion Commands 

        #region Properties

        /// <summary>
        ///   List of tabs
        /// </summary>
        public ObservableCollection<ToolbarTabViewModel> Tabs { get; set; }

        /// <summary>
        ///   Selected tab
        /// </summary>
        public ToolbarTabViewModel CurrentTab
        {
            get
            {
                return this.currentTab;
            }
            set
            {
                // Skips the change notification when the same tab is assigned again.
                if (this.currentTab == value)
                {
                    return;
                }

                this.currentTab = value;

                this.Notify(() => this.CurrentTab);
            }
        }

        public object ExpandCollapseButtonContent
        {
            get
            {
                // A minimized ribbon shows the down chevron and an expanded one the up chevron.
                return IconManager.GetCommonImage(ribbonMinimized ? "ChevronDown" : "ChevronUp");
            }
        }

        public bool RibbonMinimized
        {
            get
            {
                return this.ribbonMinimized;
            }

            set
            {
                // There is no equality guard, so every assignment raises both notifications;
                // ExpandCollapseButtonContent has to be re-read because it is computed from this
                // field.
                this.ribbonMinimized = value;

                this.Notify(() => this.RibbonMinimized);
                this.Notify(() => this.ExpandCollapseButtonContent);

                // If ribbon is expanded, reselect first tab
                if (!this.ribbonMinimized)
                {
                    // Tabs is null before the first load and after a toolbar cache clear, and in
                    // that case CurrentTab becomes null.
                    this.CurrentTab = this.Tabs?.FirstOrDefault();
                }
            }
        }

        protected IPerspectiveModule Module { get; set; }

        #endregion Properties 

        #region Events

        /// <summary>
        /// Shows the pane for the given view model type unless it is already visible; Module must
        /// already have been set by MainViewChanged.
        /// </summary>
        protected void ShowViewFor(Type type)
        {
            if (!this.Module.Views.IsVisible(type))
            {
                this.Module.Views.Show(type);
            }
        }

        /// <summary>
        /// Returns true only for a non-null tab whose FocusBehavior is Disabled, so a null
        /// CurrentTab never lets focus changes switch tabs.
        /// </summary>
        private static bool SwitchTabOnFocusChange(ToolbarTabViewModel tabViewModel)
        {
            return tabViewModel != null && tabViewModel.FocusBehavior == TabFocusBehavior.Disabled;
        }

        private void MainViewChanged(ModuleChangedEventArgs e)
        {
            if (initialized)
            {
                UnInitialize();
            }

            // For a module that is not a perspective, the old handlers are removed but no new ones
            // are added, and Tabs and Module keep their previous values.
            if (!(e.NewModule is IPerspectiveModule))
            {
                return;
            }

            // Initialize runs before the same-module check, so returning to the current module
            // still subscribes to a newly created scope.
            Initialize();

            initialized = true;

            var newModule = (IPerspectiveModule) e.NewModule;

            // Skips the reload when the module is unchanged and tabs exist; after a toolbar cache
            // clear Tabs is null, so the same module reassigns Tabs.
            if (Module == newModule && (this.Tabs != null))
            {
                return;
            }

            this.asyncHelper.Async(null,
                () =>
                {
                    Module = newModule;
                    Module.ThrowIfNull(Module?.Title);
                    // Each module switch builds a new focus handler from that module's focus
                    // rules, and OnFocusChanged relies on it being set.
                    focusHandler = new ToolbarFocusHandler(Module.FocusRules);
                    // Collections are kept per module title in perspectiveTabs, and the factory
                    // builds the menu from the module's toolbar configuration.
                    var tabs = perspectiveTabs.GetOrAdd(Module.Title, a =>
                                                                       {
                                                                           var result =
                                                                               new ObservableCollection<ToolbarTabViewModel>(
                                                                                   Module.ToolbarConfiguration.BuildMenu());
                                                                           ToolbarTabViewModel first = result.FirstOrDefault();
                                                                           if (first == null)
                                                                           {
                                                                               return result;
                                                                           }

                                                                           // Only the first tab has its groups built here; an
                                                                           // empty menu is returned as an empty collection.
                                                                           first.BuildGroups();

                                                                           return result;
                                                                       });

                    Tabs = tabs;
                }, () => this.Notify(() => this.Tabs));
        }

        #region Initialization

        private void Initialize()
        {
            // Each entity type's selection After event is routed to Update with that type as T,
            // which is how OnFocusChanged learns the entity type.
            this.currentScope = this.Scope();

            this.currentScope.For<ArticleLevel>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<Article>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<SubArticle>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<Occurrence>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<Domain.System>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<Product>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<ClassificationType>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<ClassificationEntry>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<TemplateOccurrence>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<FileClassification>().Selection.Changed.After += (selection) => Update(selection);

            this.currentScope.For<Image>().Selection.Changed.After += (selection) => Update(selection);

            // Adding an image opens the image pane if it is not yet visible.
            this.currentScope.For<Image>().Add.After += pictureInfo => this.ShowViewFor(typeof(ImagePaneViewModel));

            this.currentScope.For<RoomTemplate>().Selection.Changed.After += (selection) => Update(selection);

            // Focus changes in this scope go straight to OnFocusChanged, without waiting for a
            // selection.
            this.currentScope.Focus.Changed += OnFocusChanged;
        }

        /// <summary>
        /// Mirrors Initialize against currentScope, then unloads the buttons of the current tabs
        /// when there are any.
        /// </summary>
        private void UnInitialize()
        {
            this.currentScope.For<ArticleLevel>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<Article>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<SubArticle>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<Occurrence>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<Domain.System>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<Product>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<ClassificationType>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<ClassificationEntry>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<TemplateOccurrence>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<FileClassification>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<Image>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.For<Image>().Add.After -= pictureInfo => this.ShowViewFor(typeof(ImagePaneViewModel));

            this.currentScope.For<RoomTemplate>().Selection.Changed.After -= (selection) => Update(selection);

            this.currentScope.Focus.Changed -= OnFocusChanged;

            if (Tabs!=null && Tabs.Any())
            {
                this.UnloadToolbarButtons();
            }
        }

        /// <summary>
        /// Walks tabs, groups and buttons, skipping any tab or group that IsNullOrEmpty reports as
        /// having no groups or buttons, and calls Unload on each button.
        /// </summary>
        private void UnloadToolbarButtons()
        {
            Tabs.ForEach(tab =>
                         {
                             if (tab.Groups.IsNullOrEmpty())
                             {
                                 return;
                             }

                             tab.Groups.ForEach(group =>
                                                {
                                                    if (group.Buttons.IsNullOrEmpty())
                                                    {
                                                        return;
                                                    }

                                                    group.Buttons.ForEach(button => button.Unload());
                                                });
                         });
        }

        #endregion Initialization

        #region SelectionChange

        /// <summary>
        ///   Called when selection changes and determines if focusBasedChange rule is used for triggering tab change
        /// </summary>
        /// <param name = "selection"></param>
        private void Update<T>(IEnumerable<T> selection)
        {
            // An empty selection, such as a deselect, never triggers a tab switch.
            if (!selection.Any())
            {
                return;
            }

            // Pairs the entity type T with the focused pane type from a scope newly obtained from
            // Scope().
            OnFocusChanged(typeof(T), this.Scope().Focus.GetFocusedPaneViewModelType());
        }

        #endregion

        #region Tab Focus Handling

        #region Focus Change

        /// <summary>
        /// Focus changed event handler for toolbar to switch tabs when settings demand this
        /// </summary>
        private void OnFocusChanged(FocusChangedEventArgs e)
        {
            this.OnFocusChanged(e.EntityType, e.ViewModelType);
        }

        /// <summary>
        /// Switches only when the current tab allows it and the focus handler has a rule for this
        /// entity and pane pair.
        /// </summary>
        private void OnFocusChanged(Type focusedEntityType, Type focusedPaneViewModelType)
        {
            if (SwitchTabOnFocusChange(this.CurrentTab) && focusHandler.HasRuleFor(focusedEntityType, focusedPaneViewModelType))
            {
                // Selects the first tab whose TabType equals the type the focus rules pick; the
                // rule lookup is evaluated for each tab examined.
                ToolbarTabViewModel tabViewModel = Tabs.FirstOrDefault(tab => tab.TabType == this.focusHandler.GetTabTypeToSelect(focusedEntityType, focusedPaneViewModelType));

                if (tabViewModel == null)
                {
                    // A rule that points at a tab this module's toolbar lacks throws in debug
                    // builds and is ignored otherwise.
                    if (GaltenixInfo.DebugBuild())
                    {
                        throw new ArgumentException("Unable to find tab for entity type " + focusedEntityType.Name + " and pane type " +
                                                    focusedPaneViewModelType.Name);
                    }

                    return;
                }

                this.CurrentTab = tabViewModel;
            }
        }

        #endregion Focus Change

        #endregion Tab Focus Handling

        #endregion Events 

        #region Misc

        private void ClearCache(CacheClearEvent e)
        {
            // Because of HasFlag, any event type that includes the Toolbar flag, alone or combined
            // with others, clears the toolbar.
            if (e.EventType.HasFlag(CacheClearEventType.Toolbar))
            {
                // Buttons are unloaded before Tabs is dropped; perspectiveTabs still holds the
                // collections, which a later perspective change assigns to Tabs again.
                this.UnloadTabs();
                this.Tabs = null;
                this.Notify(() => this.Tabs);
            }
        }

        private void UnloadTabs()
        {
            if (this.Tabs == null)
            {
                return;
            }

            // Unloads every button of every group of every tab by calling ForEach directly on
            // Groups and Buttons.
            this.Tabs.ForEach(tab => tab.Groups.ForEach(group => group.Buttons.ForEach(button => button.Unload())));
        }

        #endregion Misc 
    }
}
