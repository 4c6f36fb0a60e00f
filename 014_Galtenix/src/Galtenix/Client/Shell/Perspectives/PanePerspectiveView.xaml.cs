/*
 * Hosts a Telerik RadDocking control and decides where panes go, how the layout is saved to and
 * restored from XML, and how closing a pane is reported. LoadLayout stores a factory that the
 * ElementLoading handler calls for each saved tag, so the factory must be set before the docking
 * control restores a layout. AddPane tries placement rules in turn: below the main list, beside a
 * docked properties pane, or into a right-docked split container remembered in
 * lastSplitToDockRight, which PaneStateChange keeps current. A pane whose own PreviewClose does
 * not handle the close is removed and announced through PaneRemoved.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Controls;
using Desktop.Common;
using Desktop.Common.Panes;
using Desktop.Common.Property;
using Galtenix.Client.Configuration;
using Frontend.WPF;
using Frontend.WPF.Multithreading;
using Frontend.WPF.View;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Integration;
using Infrastructure.Notification;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace Galtenix.Client.Shell.Perspectives
{
    internal partial class PanePerspectiveView : UserControl, IPanePerspectiveView
    {
        /// <summary>
        /// Set by LoadLayout and called during layout restore to turn a saved pane tag into a pane
        /// view; it is null until LoadLayout has run.
        /// </summary>
        private Func<string, PaneContainerView> factory;
        /// <summary>
        /// The split container last known to be docked on the right, reused by
        /// FindRightmostSplitContainer so that new panes gather in one column; set when such a
        /// split is created here or when a pane state change reports one.
        /// </summary>
        private RadSplitContainer lastSplitToDockRight;

        public PanePerspectiveView()
        {
            InitializeComponent();
            PaneRemoved = new WeakEvent<PaneContainerView>();

            // ElementLoading fires for each element while LoadLayout restores a layout,
            // PreviewClose lets panes veto closing, and PaneStateChange tracks the right-docked
            // split.
            DockingControl.ElementLoading += DockingControlElementLoading;
            DockingControl.PreviewClose += DockingControlPreviewClose;
            DockingControl.PaneStateChange += DockingControlOnPaneStateChange;
        }

        public WeakEvent<PaneContainerView> PaneRemoved { get; set; }

        public void Unload()
        {
            SaveLayout();
            // The handlers are detached only after the layout has been saved, so no restore or
            // close events reach this view afterwards.
            DockingControl.ElementLoading -= DockingControlElementLoading;
            DockingControl.PreviewClose -= DockingControlPreviewClose;
        }

        /// <summary>
        /// Writes the layout into memory, rewinds and reads it back as a string; without the Seek
        /// the reader would start at the end and return an empty string.
        /// </summary>
        public string SaveLayout()
        {
            using (var stream = new MemoryStream())
            {
                DockingControl.SaveLayout(stream);
                stream.Seek(0, SeekOrigin.Begin);
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public void LoadLayout(string xml, Func<string, PaneContainerView> panelFactory)
        {
            factory = panelFactory;
            // Every current pane is unloaded before the new layout replaces it, iterating a ToList
            // copy so the loop does not depend on Panes staying unchanged while panes unload.
            foreach (RadPane pane in DockingControl.Panes.ToList())
            {
                ((IUnloadableView)pane).Unload();
            }
            
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(xml)))
            {
                stream.Seek(0, SeekOrigin.Begin);
                try
                {
                    // An ArgumentOutOfRangeException while restoring is only logged, so the call
                    // returns normally with whatever the docking control has applied.
                    DockingControl.LoadLayout(stream);
                }
                catch (ArgumentOutOfRangeException e)
                {
                    GaltenixLogger.LogTrace<PanePerspectiveView>($"Error loading layout: {e.Message}");
                }
            }
        }

        /// <summary>
        /// Looks the pane up first by equality and then by title, so a different instance with the
        /// same title is still matched, and the first match wins. Nothing is removed while the
        /// application is shutting down.
        /// </summary>
        public void RemovePane(PaneContainerView pane)
        {
            RadPane paneToRemove = DockingControl
                .Panes
                .FirstOrDefault(x => x.Equals(pane));
            if (paneToRemove == null)
            {
                paneToRemove = DockingControl
                    .Panes
                    .FirstOrDefault(x => x.Title == pane.Title);
            }

            if (paneToRemove == null)
                return;

            if (ApplicationHelpers.IsShuttingDown)
                return;

            paneToRemove.RemoveFromParent();
        }

        /// <summary>
        /// A pane whose Id is already docked is not added again; it is selected and pinned instead.
        /// Otherwise the placement rules run in order, the first that succeeds places the pane, and
        /// the rightmost split container is the fallback.
        /// </summary>
        public void AddPane(PaneContainerView pane)
        {
            if (DockingControl.Panes.Any() && DockingControl.Panes.OfType<PaneContainerView>().Any(x => x.Id == pane.Id))
            {
                pane.IsSelected = true;
                pane.IsPinned = true;
                return;
            }
            if (pane.ContentControlView.DefaultPaneDockPosition == PaneDockPosition.LeftOfMainList)
            {
                if (PlacePaneUnderMainList(pane))
                    return;
            }
            if (PlaceUnderPropertyPanelIfVisible(pane)) 
                return;

            // This must run first because FindRightmostSplitContainer calls First on
            // SplitContainers, which throws on an empty sequence.
            EnsureDockHasSplitContainer();
            var splitContainer = FindRightmostSplitContainer();
            AddToRightmostSplit(pane, splitContainer);
        }

        /// <summary>
        /// Returns false when the document host is not a split container. Otherwise the host is
        /// stacked vertically and the pane is docked at the top of a group: a lone empty group is
        /// reused, fewer than two groups get a new one appended, and with two or more the second
        /// group is used. Example: a host with one group holding the main list gets a new group
        /// below it, and a later call finds two groups and adds to the second.
        /// </summary>
        private bool PlacePaneUnderMainList(RadPane pane)
        {
            var mainList = DockingControl.DocumentHost as RadSplitContainer;
            if (mainList == null)
                return false;
            mainList.Orientation = Orientation.Vertical;
            var paneGroups = mainList.Items.OfType<RadPaneGroup>().AsList();
            RadPaneGroup groupToAdd;
            if (paneGroups.Count == 1 && paneGroups.First().Items.Count == 0)
                groupToAdd = paneGroups.First();
            else if (paneGroups.Count < 2)
            {
                groupToAdd = new RadPaneGroup();
                mainList.Items.Add(groupToAdd);
            }
            else
                groupToAdd = paneGroups.Second();
            groupToAdd.AddItem(pane, DockPosition.Top);
            return true;
        }

        /// <summary>
        /// Returns false when there is no properties pane or it floats; otherwise the pane is
        /// docked to the left of the last pane group in the properties pane's split container.
        /// </summary>
        private bool PlaceUnderPropertyPanelIfVisible(RadPane pane)
        {
            var properties = DockingControl.Panes.FirstOrDefault(i => i.Tag is PropertiesView);

            if (properties == null || properties.IsFloating)
                return false;

            var propertyPaneContainer = properties
                .GetParentSplitContainer()
                .Items
                .OfType<RadPaneGroup>();

            propertyPaneContainer?.LastOrDefault()?.AddItem(pane, DockPosition.Left);
            return true;
        }

        /// <summary>
        /// A remembered split whose Parent is null has left the tree and is forgotten. With no
        /// remembered split, the first split container is used if it is docked right; otherwise a
        /// new right-docked split with one empty group is added and remembered. Example: the first
        /// split is docked left and nothing is remembered, so a new right column is made and the
        /// next call reuses it.
        /// </summary>
        private RadSplitContainer FindRightmostSplitContainer()
        {
            if (lastSplitToDockRight?.Parent == null) //Combination of missing a column and floating a pane makes a lastSplitToDockRight missing
                lastSplitToDockRight = null;
            
            var result = lastSplitToDockRight ?? DockingControl.SplitContainers.First();

            if (!(lastSplitToDockRight == null && RadDocking.GetDockState(result) != DockState.DockedRight))
                return result;
            {
                result = new RadSplitContainer { InitialPosition = DockState.DockedRight };
                result.Items.Add(new RadPaneGroup());
                DockingControl.Items.Add(result);

                lastSplitToDockRight = result;
            }
            return result;
        }

        /// <summary>
        /// Adds a left-docked split container with one empty group when the dock has none, so the
        /// lookups that follow always find a container.
        /// </summary>
        private void EnsureDockHasSplitContainer()
        {
            if (DockingControl.SplitContainers.Any())
                return;
            var pg = new RadPaneGroup();
            var split = new RadSplitContainer { InitialPosition = DockState.DockedLeft };
            split.Items.Add(pg);
            DockingControl.Items.Add(split);
        }

        /// <summary>
        /// A properties view goes to the center of the split's first group; any other pane is
        /// docked to the left of its last group. A split without a group gets a new empty one
        /// first.
        /// </summary>
        private void AddToRightmostSplit(PaneContainerView pane, System.Windows.Controls.ItemsControl splitContainer)
        {
            RadPaneGroup paneGroup;
            DockPosition position;

            if (pane.ContentControlView.View is PropertiesView)
            {
                paneGroup = splitContainer.Items.OfType<RadPaneGroup>().FirstOrDefault();
                position = DockPosition.Center;
            }
            else
            {
                paneGroup = splitContainer.Items.OfType<RadPaneGroup>().LastOrDefault();
                position = DockPosition.Left;
            }

            if (paneGroup == null)
            {
                paneGroup = new RadPaneGroup();
                splitContainer.Items.Add(paneGroup);
            }

            paneGroup.AddItem(pane, position);
        }

        /// <summary>
        /// Builds the pane for each saved element through the factory; exceptions other than
        /// activation failures are reported but loading continues. When no container results, for
        /// either reason or because the factory returned null, a placeholder pane with an error
        /// text takes that element's place.
        /// </summary>
        private void DockingControlElementLoading(object sender, LayoutSerializationLoadingEventArgs e)
        {
            PaneContainerView container = null;
            try
            {
                container = factory(e.AffectedElementSerializationTag);
            }
            catch (Ninject.ActivationException ) {
                /**
                 * Pane was attempted loaded but has been removed by a plugin upgrade etc.
                 * Just ignore the missing pane.
                 */
            }
            catch (Exception ex)
            {
                ReportException.ReportUnhandledException(new ExceptionReportInformation()
                {
                    OriginalException = ex,
                    AllowContinuation = true
                });
            }

            if (container == null)
            {
                var pane = new PaneContainerView { Title = "Failed pane" };

                var textBlock = new TextBlock { Text = "An error occurred while loading this pane." };

                textBlock.Text += "\n";
                textBlock.Text += "Please close the pane and open it again.";
                textBlock.Margin = new System.Windows.Thickness(5);
                pane.Content = textBlock;
                e.SetAffectedElement(pane);
            }
            else
            {
                try
                {
                    // A container that already has a parent must be detached before the layout can
                    // place it; any failure while detaching is ignored.
                    if (container.Parent != null)
                        container.RemoveFromParent();
                }
                catch {} // ignored
                e.SetAffectedElement(container);
            }
        }

        /// <summary>
        /// Each pane can veto its own close by setting Handled in PreviewClose, so Handled is reset
        /// before each pane to keep one veto from carrying over. Panes that do not veto are removed
        /// and announced through PaneRemoved, and Handled is set to true after each pane.
        /// </summary>
        private void DockingControlPreviewClose(object sender, StateChangeEventArgs e)
        {
            foreach (var v in e.Panes)
            {
                e.Handled = false;
                ((PaneContainerView) v).PreviewClose(e);
                if (!e.Handled)
                {
                    RemovePane((PaneContainerView) v);
                    PaneRemoved.Fire((PaneContainerView) v);
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Floating panes are ignored. For a docked pane, the dock state of its split is read later
        /// through DispatcherHelper.InvokeAsync rather than during the event, and a split found
        /// docked right is remembered as the right column.
        /// </summary>
        private void DockingControlOnPaneStateChange(object sender, RadRoutedEventArgs e)
        {
            var pane = e.OriginalSource as RadPane;
            if (pane == null || pane.IsFloating)
                return;

            var split = pane.GetParentSplitContainer();
            if (split != null)
            {
                DispatcherHelper.InvokeAsync(() => {
                    if (RadDocking.GetDockState(split) == DockState.DockedRight)
                        lastSplitToDockRight = split;
                });
            }
        }
    }
}
