/*
 * Keeps the Excel import dialog within the main window after its view model asks for a resize. On
 * load the behavior subscribes to the DataContext's RequestResizeDialog event. Each request arms a
 * one-shot SizeChanged handler that moves the dialog's top edge 20 units below the main window's
 * and caps its height at the main window's height minus 40.
 */
using System;
using Frontend.Infrastructure;
using Frontend.WPF.Behaviors;
using System.Windows;

namespace Integration.Office.Import
{
    public class ResizeAndVerticallyCenterDialogBehavior : BlendBehaviorBase<ImportEntityFromExcelView>
    {
        #region Fields
        INotifyWhenDialogNeedsResizing notifyingViewModel;
        #endregion

        #region Methods

        protected override void AssociatedObject_OnLoaded()
        {
            // Only a DataContext present at load time is picked up; if it lacks the interface, the
            // behavior stays inert.
            if (AssociatedObject.DataContext is INotifyWhenDialogNeedsResizing model)
            {
                notifyingViewModel = model;
                notifyingViewModel.RequestResizeDialog += NeedResizingOnRequestResizeDialog;
            }
        }

        protected override void AssociatedObject_OnUnloaded()
        {
            if (notifyingViewModel != null)
                notifyingViewModel.RequestResizeDialog -= NeedResizingOnRequestResizeDialog;
            notifyingViewModel = null;
        }

        protected override void AssociatedObject_OnDetached()
        {
            if (notifyingViewModel != null)
                notifyingViewModel.RequestResizeDialog -= NeedResizingOnRequestResizeDialog;
            notifyingViewModel = null;
        }

        private void NeedResizingOnRequestResizeDialog(object sender, EventArgs e)
        {
            // Positioning waits for the dialog's next size change instead of running now.
            AssociatedObject.SizeChanged += DialogWindowOnSizeChanged;
        }

        private void DialogWindowOnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            var parent = GaltenixClient.Current?.MainWindow;
            if (parent != null)
            {
                if (parent.WindowState == WindowState.Maximized)
                    AssociatedObject.Top = 20;
                else
                    AssociatedObject.Top = parent.Top + 20;

                AssociatedObject.MaxHeight = parent.Height - 40;
            }

            // Removing the handler here makes the adjustment run once per request, even when there
            // is no main window.
            AssociatedObject.SizeChanged -= DialogWindowOnSizeChanged;
        }
        #endregion
    }
}
