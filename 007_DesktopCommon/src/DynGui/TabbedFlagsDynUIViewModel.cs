/*
 * Builds a tabbed editor for a dynamic GUI definition, with one tab per flag, and defers building
 * each flag's view model until its tab is first selected. Draw must run before the other methods,
 * because it sets the tab control they use and fills the flag-to-tab map. A view filter stored in
 * a field is applied to the tabs and flags already built when it is set, and to each later flag as
 * it is built. Tab selection is reported through SelectedTabChanged and through OnFlagSelected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Shapes;
using Domain;
using Frontend.Controls.WPF;
using Frontend.Infrastructure;
using Infrastructure.DynGUI;
using IViewFilter = Domain.IViewFilter;

namespace Desktop.Common.DynGui
{
    public class TabbedFlagsDynUIViewModel : AbstractDynUIViewModel
    {
        /// <summary>
        /// Set only by Draw, so ApplyViewFilter, Enable and Disable depend on Draw having run.
        /// </summary>
        private TabControl tab;
        /// <summary>
        /// Remembered so that flags built after the filter was applied can still receive it; it is
        /// null while no filter is active.
        /// </summary>
        private IViewFilter viewFilter;

        public TabbedFlagsDynUIViewModel(IDynGui definition, bool multiEditMode) : base(definition, multiEditMode)
        {
        }

        /// <summary>
        /// Called when a new flag is selected
        /// </summary>
        public event Action<IFlagDefinition> SelectedTabChanged;

        /// <summary>
        /// Holds only the tabs that Draw created, so any other tabs in a shared TabControl are
        /// outside it.
        /// </summary>
        private readonly Dictionary<IFlagDefinition, TabItem> tabs = new Dictionary<IFlagDefinition, TabItem>();

        /// <summary>
        /// Applies a view filter to the viewmodel
        /// </summary>
        public override void ApplyViewFilter(IViewFilter viewFilter)
        {
            this.viewFilter = viewFilter;
            foreach (var flag in Definition.Flags)
            {
                // Flags missing from the map are skipped, so the filter can be applied before
                // every flag has a tab.
                if (tabs.ContainsKey(flag))
                    tabs[flag].Visibility = viewFilter.IsElementIncluded(flag) ? Visibility.Visible : Visibility.Collapsed;
            }

            var selectedTab = (TabItem) tab.SelectedItem;
            // When the current tab has just been hidden, or none is selected, another tab must be
            // chosen.
            if (selectedTab == null || selectedTab.Visibility == Visibility.Collapsed)
            {
                // dispatch selecting a dyngui tab to when all tabs are drawn
                tab.Dispatcher.BeginInvoke((Action) SelectFirstVisibleDynGuiTab);
            }

            // FlagViewModels holds only flags whose tabs have been opened; the others pick up the
            // stored filter when they are built.
            foreach (var f in FlagViewModels)
            {
                ApplyFilterToFlag(viewFilter, f);
            }
        }

        public override void ClearViewFilter()
        {
            viewFilter = null;
            // Only the tab visibility and the already built flags are reset; later flags are built
            // unfiltered because the field is now null.
            foreach (var flag in Definition.Flags)
            {
                if (tabs.ContainsKey(flag))
                    tabs[flag].Visibility = Visibility.Visible;
            }

            foreach (var flag in FlagViewModels)
            foreach (var group in flag.Groups)
            {
                group.ShowGroup();
                foreach (var element in group.Elements)
                {
                    element.ShowElement();
                }
            }
        }

        public override void Draw(System.Windows.Controls.Control control, int insertTabsAtIndex = -1)
        {
            // An existing TabControl is used as it is, while a ContentControl gets a new
            // TabControl as its content.
            if (control is TabControl)
            {
                tab = (TabControl) control;
            }
            else if (control is ContentControl)
            {
                tab = new TabControl();
                ((ContentControl) control).Content = tab;
            }
            else
            {
                throw new ArgumentException("Must be used on a TabControl or a ContentControl", "control");
            }
            
            ContentElement = control;

            // Calling Draw twice would attach this handler twice, and it would also fail at
            // tabs.Add because the keys would repeat.
            tab.SelectionChanged += OnTabSelectionChanged;

            var tabIndex = 0;
            foreach (var flag in Definition.Flags)
            {
                var tabItem = new TabItem
                {
                    Header = flag.Name
                };

                // Throws if Definition.Flags yields the same flag twice, since the key would be a
                // duplicate.
                tabs.Add(flag, tabItem);

                // With -1 the tabs are appended; otherwise they are inserted as a block in order,
                // so an index of 2 with three flags puts them at 2, 3 and 4.
                if (insertTabsAtIndex == -1)
                {
                    tab.Items.Add(tabItem);
                }
                else
                {
                    tab.Items.Insert(insertTabsAtIndex + tabIndex, tabItem);
                    tabIndex++;
                }

                var scrollViewer = new ScrollViewer();
                // Keeps the flag content as wide as the visible area of the tab; see
                // ScrollViewerParentOnSizeChanged.
                scrollViewer.SizeChanged += ScrollViewerParentOnSizeChanged;

                tabItem.Content = scrollViewer;
                scrollViewer.SetResourceReference(FrameworkElement.StyleProperty, "Flag");

                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                // Each flag has its own captured flag, so the expensive build runs once per tab,
                // on its first selection.
                var isLoaded = false;
                RoutedEventHandler selectedHandler = delegate
                {
                    // On later selections the view model already exists, so only the selection is
                    // raised again.
                    if (isLoaded)
                    {
                        OnFlagSelected(new FlagSelectedEventArgs(FlagViewModels.FirstOrDefault(r => r.Definition == flag)));
                    }
                    else
                    {
                        isLoaded = true;
                        using (new WaitCursor())
                        {
                            var flagVM = new FlagViewModel(flag, MultiEditMode);
                            flagVM.Draw(scrollViewer);
                            
                            // Applies a filter set before this tab was first opened.
                            if (viewFilter != null)
                            {
                                ApplyFilterToFlag(viewFilter, flagVM);
                            }

                            // The view model is added only after filtering, so a later
                            // ApplyViewFilter also reaches it.
                            FlagViewModels.Add(flagVM);

                            new EnableDisablesByHandler(flagVM).Attach();

                            ApplyShowHelpTextEvent(flagVM);

                            OnFlagSelected(new FlagSelectedEventArgs(flagVM));

                            BindUi(flagVM);
                        }
                    }
                };
                Selector.AddSelectedHandler(tabItem, selectedHandler);
            }
        }

        public void SelectTab(IFlagDefinition flag, IViewFilter viewFilter)
        {
            // Selects the requested tab only if it exists and passes the filter; otherwise falls
            // through to the fallback.
            if (flag != null && tabs.ContainsKey(flag))
            {
                var tabToSelect = tabs[flag];
                if (tabToSelect != null && 
                    (viewFilter == null || viewFilter.IsElementIncluded(flag)))
                {
                    tabToSelect.IsSelected = true;
                    return;
                }
            }
            // Takes the first key the dictionary enumerates that passes the filter, and does
            // nothing if none does.
            var flagFallback = tabs.Keys.FirstOrDefault(x => viewFilter == null || viewFilter.IsElementIncluded(x));
            if (flagFallback != null)
                tabs[flagFallback].IsSelected = true;
        }

        public override void MarkFlag(IFlagDefinition flag, MarkType markType)
        {
            // Flags without a tab of their own are ignored.
            if (!tabs.ContainsKey(flag))
                return;
            
            var tabItem = tabs[flag];

            switch (markType)
            {
                // Restores the plain string header and drops any marker panel.
                case MarkType.Nothing:
                    tabItem.Header = flag.Name;
                    break;
                case MarkType.InvalidMarkType:
                    // The header becomes a panel with a 2-pixel red bar docked at its left,
                    // followed by the flag name.
                    var headerPanel = new DockPanel();
                    
                    var rect = new Rectangle
                    {
                        Width = 2,
                        Fill = Brushes.Red,
                        Margin = new Thickness(0, 0, 5, 0)
                    };
                    DockPanel.SetDock(rect, Dock.Left);
                    headerPanel.Children.Add(rect);
                    headerPanel.Children.Add(new TextBlock {Text = flag.Name});
                    tabItem.Header = headerPanel;
                    
                    break;
                // Same layout as the invalid mark, with a bar in a second colour.
                case MarkType.DataComponentDependendyMarkType:
                
                    headerPanel = new DockPanel();
                    
                    rect = new Rectangle
                    {
                        Width = 2,
                        Fill = new SolidColorBrush(Color.FromRgb(0xff, 0xee, 0x9f)),
                        Margin = new Thickness(0, 0, 5, 0)
                    };
                    DockPanel.SetDock(rect, Dock.Left);
                    headerPanel.Children.Add(rect);
                    headerPanel.Children.Add(new TextBlock {Text = flag.Name});
                    tabItem.Header = headerPanel;
                break;
            }
        }

        public override void Disable()
        {
            base.Disable();
            // Disables the whole tab control, so the tabs cannot be switched either.
            tab.IsEnabled = false;
        }
        
        public override void Enable()
        {
            base.Enable();
            tab.IsEnabled = true;
        }
        
        private void ApplyFilterToFlag(IViewFilter viewFilter, FlagViewModel flag)
        {
            foreach (var group in flag.Groups)
            {
                // Making sure we are receiving cache
                if (!(group.Definition is IGroupDefinition))
                    throw new InvalidDataException("Definition in GroupViewModel is not a GroupCache: " + group.Definition.GetType().Name);
                // A group that is filtered out is hidden without checking its elements; the
                // elements keep their earlier state.
                if (!viewFilter.IsElementIncluded(group.Definition))
                {
                    group.HideGroup();
                    continue;
                }
                // Groups are shown again explicitly, so groups hidden by an earlier filter
                // reappear.
                group.ShowGroup();
                foreach (var elementVM in group.Elements)
                {
                    // Making sure we are receiving cache
                    if (elementVM.Definition == null)
                        throw new InvalidDataException("Definition in ElementViewModel is not a GroupElementCache: " + elementVM.Definition.GetType().Name);
                    if (!viewFilter.IsElementIncluded(elementVM.Definition))
                    {
                        elementVM.HideElement();
                        continue;
                    }
                    elementVM.ShowElement();
                }
            }
        }
        
        /// <summary>
        /// The flag's columns share the visible width of its tab (star columns need a width to
        /// share; the scroll viewer would give them any).
        /// </summary>
        private static void ScrollViewerParentOnSizeChanged(object sender, SizeChangedEventArgs args)
        {
            var scrollViewer = (ScrollViewer) sender;
            if (args.WidthChanged && scrollViewer.Content is FrameworkElement content)
            {
                // Subtracts the vertical scrollbar width so content does not cause horizontal
                // scrolling. If that width is 17, a width of 600 gives 583, and Max keeps very
                // narrow tabs from going negative.
                content.Width = Math.Max(0, args.NewSize.Width - SystemParameters.VerticalScrollBarWidth);
            }
        }

        private void SelectFirstVisibleDynGuiTab()
        {
            // Without a visible tab this does nothing, and the selection stays as it was.
            var tab = tabs.FirstOrDefault(t => t.Value.Visibility == Visibility.Visible).Value;
            if (tab == null)
                return;
            tab.IsSelected = true;
        }
        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            // Only a sender whose exact type is TabControl passes, so a subclass is ignored.
            if (sender.GetType() != typeof(System.Windows.Controls.TabControl))
                return;
            var tabControl = (TabControl) sender;
            var selectedTab = (TabItem) tabControl.SelectedItem;
            if (SelectedTabChanged != null && selectedTab != null)
            {
                // A selected tab that is not in the map yields a default pair, so the event
                // receives a null flag.
                var tabPair = tabs.FirstOrDefault(pair => Equals(pair.Value, selectedTab));
                SelectedTabChanged(tabPair.Key);
            }
        }
    }
}
