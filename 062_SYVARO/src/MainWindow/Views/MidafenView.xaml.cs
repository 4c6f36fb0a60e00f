/*
 * Hosts the docking control of a main window and keeps its panes in step with the rest of the
 * program. Layouts are saved to and loaded from XML strings. While a layout loads, the docking
 * control raises ElementLoading once per serialized element, and each tag is turned back into a
 * pane by the factory that LoadLayout stores. Closing goes through the pane's own PreviewClose
 * first. Panes it does not handle are removed here and reported through PaneRemoved, while
 * ViewClosed reports that the window itself has closed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Desktop.Common.Docking;
using Frontend.WPF.View;
using Infrastructure.Notification;
using SYVARO.MainWindow.Layout;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace SYVARO.MainWindow.Views {
    public partial class MidafenView : IView {

        /// <summary>
        /// Fired with each pane that DockingControlPreviewClose removes.
        /// </summary>
        public WeakEvent<PaneContainerView> PaneRemoved = new WeakEvent<PaneContainerView>();

        public WeakEvent ViewClosed = new WeakEvent();

        public MidafenView() {
            InitializeComponent();
            DockingControl.ElementLoading += DockingControlElementLoading;
            DockingControl.PreviewClose += DockingControlPreviewClose;
            // Passes the window's Closed event on to weak subscribers.
            Closed += (sender, args) => ViewClosed.Fire();
        }

        public string SaveLayout() {
            var stream = new MemoryStream();
            DockingControl.SaveLayout(stream);
            // The stream is rewound so the reader starts at the beginning of what SaveLayout
            // wrote.
            stream.Seek(0,SeekOrigin.Begin);
            return new StreamReader(stream).ReadToEnd();
        }

        public void LoadLayout(Layout.Layout layout, Func<string, PaneContainerView> panelFactory) {
            // The factory must be set before DockingControl.LoadLayout, because ElementLoading
            // fires during that call and invokes it.
            factory = panelFactory;
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(layout.Xml))) {
                stream.Seek(0, SeekOrigin.Begin);
                try {
                    DockingControl.LoadLayout(stream);
                }
                catch (ArgumentOutOfRangeException ex) {
                    // Only an ArgumentOutOfRangeException is traced and swallowed; any other
                    // exception thrown by LoadLayout reaches the caller.
                    Trace.WriteLine(string.Format("Error loading layout: {0}", ex.Message));
                }
            }
        }

        public void RemovePane(PaneContainerView pane) {
            // Looks for the same pane instance first, then falls back to the first pane with an
            // equal title.
            var tabItem = DockingControl.Panes.FirstOrDefault(x => x.Equals(pane));
            if (tabItem == null) {
                tabItem = DockingControl.Panes.FirstOrDefault(x => x.Title == pane.Title);
            }

            if (tabItem != null) {
                tabItem.RemoveFromParent();
            }
        }

        public void AddPane(PaneContainerView pane) {
            // If a pane with the same Id is already docked, no second copy is added; the passed
            // pane is marked selected and pinned instead.
            if (DockingControl.Panes.Any() && DockingControl.Panes.OfType<PaneContainerView>().Any(x => x.Id == pane.Id)) {
                pane.IsSelected = true;
                pane.IsPinned = true;
            } else {
                // With no split container yet, one docked on the left is created together with an
                // empty group, so the lookups below always find a container.
                if (!DockingControl.SplitContainers.Any()) {
                    var paneGroup = new RadPaneGroup();
                    var container = new RadSplitContainer { InitialPosition = DockState.DockedLeft };
                    container.Items.Add(paneGroup);
                    DockingControl.Items.Add(container);
                }

                var splitContainer = DockingControl.SplitContainers.First();

                // The first split container may hold only nested containers, so a group is added
                // when none is found directly among its items.
                var group = splitContainer.Items.OfType<RadPaneGroup>().FirstOrDefault();
                if(group == null) {
                    group = new RadPaneGroup();
                    splitContainer.Items.Add(group);
                }

                group.AddItem(pane, DockPosition.Center);
            }
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr handleWnd);

        public void BringToFront() {

            // Finds the window that hosts this view and passes its Win32 handle to
            // SetForegroundWindow.
            var hwnd = new System.Windows.Interop.WindowInteropHelper(Window.GetWindow(this));
            SetForegroundWindow(hwnd.Handle);

        }

        private Func<string, PaneContainerView> factory;


        private void DockingControlElementLoading(object sender, LayoutSerializationLoadingEventArgs e) {
            var serializationTag = e.AffectedElementSerializationTag;
            // The tag saved with the layout is mapped back to a pane; null means the factory could
            // not supply one.
            var restoredPane = factory.Invoke(serializationTag);
            if (restoredPane == null) {
                // Fallback serialization of pane for when pane cannot be found in cache
                var restorePane = new PaneContainerView();
                restorePane.Content = new System.Windows.Controls.TextBlock() {
                    Text = "An error occurred while loading this pane.\nPlease close the pane and open it again.",
                    Margin = new Thickness(5)
                };
                // A placeholder pane carrying an error message takes the element's place, so the
                // rest of the layout still loads.
                e.SetAffectedElement(restorePane);
            } else {
                try {
                    // If loading a tool window, Parent is nulled out (need to deparent)
                    if (restoredPane.Parent != null) {
                        // The pane has to be detached before it can be given to the docking
                        // control; any failure while detaching is ignored.
                        restoredPane.RemoveFromParent();
                    }
                } catch {
                    // Do nothing
                }
                e.SetAffectedElement(restoredPane);
            }
        }

        private void DockingControlPreviewClose(object sender, StateChangeEventArgs e) {
            foreach (var radPane in e.Panes) {
                // Reset for each pane so that one pane's handling does not carry over to the next.
                e.Handled = false;
                // Call PreviewClose on the pane itself for temporary views
                ((PaneContainerView)radPane).PreviewClose(e);
                // If pane is no longer temporary (or was never) then our factory should
                // Do the cleanup
                if (!e.Handled) {
                    RemovePane((PaneContainerView)radPane);
                    PaneRemoved.Fire((PaneContainerView)radPane);
                }

                // Marks the event handled after each pane, so the docking control does no close of
                // its own; removal happens only through the calls above. With no panes, Handled is
                // left as it was.
                e.Handled = true;

            }
        }

        object IView.DataContext
        {
            // The interface only sets the data context and passes it to the control's own
            // property.
            set { DataContext = value; }
        }

        Dispatcher IView.Dispatcher
        {
            get { return Dispatcher; }
        }
    }
}
