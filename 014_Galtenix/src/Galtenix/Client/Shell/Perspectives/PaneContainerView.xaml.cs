/*
 * A docking pane that hosts one pane view model's content and turns the docking control's
 * activation, close, state and unload events into plain events for its view model to handle.
 * OnIsSelectedChanged and OnStateChange both compare the current visibility with lastVisibleState,
 * so OnVisibilityChanged fires only when visibility really flips. Unload can raise OnUnloaded by
 * hand, and it first detaches the Unloaded handler so the event is not raised a second time.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Desktop.Common.Panes;
using Frontend.WPF.View;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace Galtenix.Client.Shell.Perspectives
{
    internal partial class PaneContainerView : RadPane, IView, IUnloadableView
    {
        /// <summary>
        /// The visibility last reported through OnVisibilityChanged; it starts false, so the first
        /// time the pane is both shown and selected it reports true.
        /// </summary>
        private bool lastVisibleState;

        public PaneContainerView()
        {
            this.InitializeComponent();
            this.Activated += this.OnActivated;
            this.Unloaded += this.PaneUnloaded;
        }

        public event Action<StateChangeEventArgs> OnPreviewClose;
        public event Action OnFocusRequested;
        public event Action<bool> OnVisibilityChanged;
        public event EventHandler OnUnloaded;
        public string Id { get; set; }
        /// <summary>
        /// Assumes DataContext is a PaneContainerViewModel; any other DataContext makes the cast
        /// throw.
        /// </summary>
        public IPaneViewModel ContentControlView => ((PaneContainerViewModel)this.DataContext).ViewModel;
        /// <summary>
        /// A pane that is not hidden but is not the selected tab in its group still counts as not
        /// visible.
        /// </summary>
        public bool IsPaneVisible => !this.IsHidden && this.IsSelected;

        public void PreviewClose(StateChangeEventArgs e)
        {
            this.OnPreviewClose?.Invoke(e);
        }

        public void Unload()
        {
            // Detaching first means a later WPF Unloaded event for this pane will not raise
            // OnUnloaded again after the manual call below.
            this.Unloaded -= this.PaneUnloaded;

            //Need to call the content of the pane.
            this.PaneUnloaded(this,null);
        }

        protected override  void OnIsSelectedChanged(bool oldValue, bool newValue)
        {
            base.OnIsSelectedChanged(oldValue,newValue);
            // Selection and state changes can both alter IsPaneVisible, so both overrides use the
            // same check; for example, hiding a selected pane turns true into false and reports
            // false once.
            if (this.IsPaneVisible != this.lastVisibleState)
            {
                this.lastVisibleState = this.IsPaneVisible;
                this.OnVisibilityChanged?.Invoke(this.IsPaneVisible);
            }
        }

        protected override  void OnStateChange(Telerik.Windows.RadRoutedEventArgs routedEventArgs)
        {
            base.OnStateChange(routedEventArgs);
            if (this.IsPaneVisible != this.lastVisibleState)
            {
                this.lastVisibleState = this.IsPaneVisible;
                this.OnVisibilityChanged?.Invoke(this.IsPaneVisible);
            }
            _ = this.Title;
        }

        private void OnActivated(object sender, EventArgs eventArgs)
        {
            this.OnFocusRequested?.Invoke();
        }

        private void PaneUnloaded(object sender, RoutedEventArgs routedEventArgs)
        {
            this.OnUnloaded?.Invoke(sender,routedEventArgs);
        }
    }
}
