/*
 * Wraps a pane view model in a PaneContainerView that it creates itself, and connects the view's
 * events to the view model. A focus request calls OnFocused only if CanFocus allows it. A
 * visibility change sets IsPaneVisible and then calls OnIsVisibleChanged. A close request is
 * cancelled when TryClose refuses. Activate picks an overload at runtime from the view's actual
 * type.
 */
using System;
using System.Diagnostics;
using System.Windows;
using Desktop.Common.Panes;
using Frontend.WPF.ViewModel;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.Docking;

namespace Galtenix.Client.Shell.Perspectives
{
    /// <summary>
    ///     PaneContainerViewModel holds views to be placed in areas in the perspective; these are
    ///     tablicons and opened documents. The class extends <see cref="ViewModelBase{T}"/>
    ///     to allow it to hold its own instance of <see cref="PaneContainerView"/> and also
    ///     allow the type of views it may hold to be constrained.
    /// </summary>
    internal class PaneContainerViewModel : ViewModelBase<PaneContainerView>, IPaneContainerViewModel<PaneContainerView>
    {
        public PaneContainerViewModel(IPaneViewModel viewmodel)
            : base(new PaneContainerView())
        {
            this.ViewModel = viewmodel;
            // The Id is the view model's type name, so two panes whose view models share a type
            // get the same Id.
            this.View.Id = this.ViewModel.GetType().Name;
            this.View.OnPreviewClose += this.OnPreviewClose;
            this.View.OnFocusRequested += this.OnFocusRequested;
            this.View.OnVisibilityChanged += this.OnVisibilityChanged;
        }

        public IPaneViewModel ViewModel { get; }
        public string SerializationTag => this.ViewModel.SerializationTag;

        public bool CanClosePane => this.ViewModel.CanClosePane;

        public void Unload()
        {
            // Only the close and focus handlers are detached here; the visibility handler stays
            // attached.
            this.View.OnPreviewClose -= this.OnPreviewClose;
            this.View.OnFocusRequested -= this.OnFocusRequested;
        }

        public bool Activate()
        {
            object window = this.View;
            // Casting to dynamic delays overload choice to runtime: a PaneContainerView is a
            // RadPane, so the RadPane overload runs, a Window would use the Window overload, and
            // anything else falls back to the object overload.
            return this.Activate((dynamic)window);
        }

        private void OnFocusRequested()
        {
            if (this.ViewModel.CanFocus())
            {
                this.ViewModel.OnFocused();
            }
        }

        private void OnVisibilityChanged(bool isActive)
        {
            this.ViewModel.IsPaneVisible = isActive;
            this.ViewModel.OnIsVisibleChanged();
        }


        private void OnPreviewClose(StateChangeEventArgs e)
        {
            // Setting Handled cancels the close, so the pane stays open whenever TryClose returns
            // false.
            e.Handled = !this.ViewModel.TryClose(CanAbort.No);
        }
        
        private bool Activate(RadPane pane)
        {
            if (pane.IsHidden)
            {
                // The pane is shown again before it is selected or focused, because selecting or
                // focusing a hidden pane would have no visible effect.
                pane.IsHidden = false;
            }

            if (pane.IsPinned)
            {
                // A pinned pane is brought forward by making it the selected item of its parent
                // group, which must be a RadPaneGroup or the cast throws; an unpinned pane is
                // focused directly.
                RadPaneGroup beforeSelection = (RadPaneGroup)pane.Parent;
                beforeSelection.SelectedItem = this.View;
                beforeSelection.Focus();
            }
            else
            {
                pane.Focus();
            }

            return true;
        }
        private bool Activate(Window window)
        {
            return window.Activate();
        }
        private bool Activate(object nonActivatableWindow)
        {
            this.FailCannotActivate(nonActivatableWindow);
            return false;
        }
        /// <summary>
        /// Calls to this method are dropped unless DEBUG is defined, so without DEBUG the object
        /// overload just returns false.
        /// </summary>
        [Conditional("DEBUG")]
        private void FailCannotActivate(object nonActivatableWindow)
        {
            throw new InvalidOperationException("Cannot activate views of type: " + nonActivatableWindow.GetType().Name);
        }
    }
}
