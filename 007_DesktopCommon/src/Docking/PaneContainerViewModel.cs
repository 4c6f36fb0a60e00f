/*
 * Wraps a pane view model in a new PaneContainerView and passes the view's close, focus and
 * visibility events to it. The constructor builds the view, sets its Id and subscribes the
 * handlers. Activate then brings the view forward in a way that depends on its runtime type.
 */
using Desktop.Common.Panes;
using System;
using System.Diagnostics;
using System.Windows;
using Telerik.Windows.Controls;
using Desktop.Common.ViewModels;
using Frontend.WPF.ViewModel;
using Telerik.Windows.Controls.Docking;

namespace Desktop.Common.Docking
{
    public class PaneContainerViewModel : ViewModelBase<PaneContainerView>, IPaneContainerViewModel<PaneContainerView>
    {
        public PaneContainerViewModel(IPaneViewModel viewmodel)
            : base(new PaneContainerView())
        {
            this.ViewModel = viewmodel;
            // The Id is the view model's runtime type name, so two containers for the same
            // view-model type share one Id.
            this.View.Id = ViewModel.GetType().Name;
            this.View.OnPreviewClose += OnPreviewClose;
            this.View.OnFocusRequested += OnFocusRequested;
            this.View.OnVisibilityChanged += OnVisibilityChanged;
        }


        public IPaneViewModel ViewModel { get; private set; }

        public string SerializationTag
        {
            get { return this.ViewModel.SerializationTag; }
        }

        public bool CanClosePane
        {
            get { return this.ViewModel.CanClosePane; }
        }

        /// <summary>
        /// Detaches the close and focus handlers (the visibility handler stays, as in the client's copy).
        /// </summary>
        public void Unload()
        {
            this.View.OnPreviewClose -= OnPreviewClose;
            this.View.OnFocusRequested -= OnFocusRequested;
        }

        private void OnFocusRequested()
        {
            // OnFocused runs only when the view model allows focus.
            if (this.ViewModel.CanFocus())
                this.ViewModel.OnFocused();
        }

        private void OnVisibilityChanged(bool isActive)
        {
            // The flag is stored first, so OnIsVisibleChanged already sees the new value.
            this.ViewModel.IsPaneVisible = isActive;
            this.ViewModel.OnIsVisibleChanged();
        }


        private void OnPreviewClose(StateChangeEventArgs obj)
        {
            // Marks the event handled whenever TryClose, called with CanAbort.No, reports that the
            // pane did not close.
            obj.Handled = !this.ViewModel.TryClose(CanAbort.No);
        }

        public bool Activate()
        {
            // Through dynamic, the overload is chosen at runtime: a RadPane picks the pane
            // version, a Window the window version, and anything else the object fallback.
            dynamic self = this.View;
            return Activate(self);
        }

        private bool Activate(RadPane pane)
        {
            if (pane.IsHidden)
                pane.IsHidden = false;

            // An unpinned pane is focused directly. A pinned one is selected and focused through
            // its parent, which must be a RadPaneGroup or the cast throws.
            if (!pane.IsPinned)
                pane.Focus();
            else
            {
                var tabgroup = (RadPaneGroup) pane.Parent;
                tabgroup.SelectedItem = this.View;
                tabgroup.Focus();
            }

            return true;
        }

        private bool Activate(Window window)
        {
            return window.Activate();
        }

        private bool Activate(object nonActivatableWindow)
        {
            FailCannotActivate(nonActivatableWindow);
            return false;
        }

        /// <summary>
        /// Only DEBUG builds keep this call and throw; other builds drop it and Activate returns
        /// false.
        /// </summary>
        [Conditional("DEBUG")]
        private void FailCannotActivate(object nonActivatableWindow)
        {
            throw new InvalidOperationException("Cannot activate views of type: " + nonActivatableWindow.GetType().Name);
        }
    }
}
