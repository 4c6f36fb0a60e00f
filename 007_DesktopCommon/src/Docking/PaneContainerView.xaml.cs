/*
 * A docking pane that passes its activation, unload and preview-close on as plain events, and
 * reports each time its effective visibility (not hidden and selected) changes. Selection changes
 * and state changes both compare that visibility with the last value reported, so listeners hear
 * only real transitions.
 */
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;
using System;
using System.Windows;
using System.Xml.Serialization;
using Frontend.Controls.WPF.GridListView;
using Frontend.WPF.View;

namespace Desktop.Common.Docking
{
    public partial class PaneContainerView : RadPane, IView, Frontend.Controls.WPF.GridListView.IUnloadableView
    {
        public event Action<StateChangeEventArgs> OnPreviewClose;
        public event Action OnFocusRequested;
        public event Action<bool> OnVisibilityChanged;
        public event EventHandler OnUnloaded;

        /// <summary>
        /// Last visibility value sent to OnVisibilityChanged. It starts false, so the first time
        /// the pane becomes visible it raises true, while a pane that stays hidden raises nothing.
        /// </summary>
        private bool lastVisibleState;

        public PaneContainerView()
        {
            this.InitializeComponent();
            this.Activated += this.OnActivated;
            this.Unloaded += this.PaneUnloaded;
        }

        private void PaneUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            this.OnUnloaded?.Invoke(sender, routedEventArgs);
        }

        public string Id { get; set; }
        
        /// <summary>
        /// Both conditions must hold. For example, a pane that is selected but then hidden reads
        /// false.
        /// </summary>
        public bool IsPaneVisible
        {
            get
            {
                return !this.IsHidden && this.IsSelected; 
            }
        }
        
        /// <summary>
        /// Relays the arguments unchanged, so handlers work on the same StateChangeEventArgs
        /// instance. With no subscriber this does nothing.
        /// </summary>
        public void PreviewClose(StateChangeEventArgs e)
        {
            this.OnPreviewClose?.Invoke(e);
        }
        
        protected override void OnIsSelectedChanged(bool oldValue, bool newValue)
        {
            base.OnIsSelectedChanged(oldValue, newValue);

            // Comparing with the cached value stops repeated selection events that leave
            // visibility unchanged from notifying again.
            if (this.IsPaneVisible != this.lastVisibleState)
            {
                this.lastVisibleState = this.IsPaneVisible;
                this.OnVisibilityChanged?.Invoke(this.IsPaneVisible);
            }
        }

        protected override void OnStateChange(RadRoutedEventArgs routedEventArgs)
        {
            base.OnStateChange(routedEventArgs);

            // A state change can alter IsHidden without touching selection, so visibility is
            // checked here as well.
            if (this.IsPaneVisible != this.lastVisibleState)
            {
                this.lastVisibleState = this.IsPaneVisible;
                this.OnVisibilityChanged?.Invoke(this.IsPaneVisible);
            }
        }

        private void OnActivated(object sender, EventArgs eventArgs)
        {
            this.OnFocusRequested?.Invoke();
        }
    }
}
