/*
 * Starts in-place renaming when F2 is pressed on a TextBlock whose DataContext is a
 * ProjectReportLevelViewModelBase with CanRename true, by setting RenameMode. It is the
 * counterpart to LeaveRenamingModeBehavior, which clears the same flag.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Desktop.Reports.ReportViewModels;
using Frontend.WPF.Behaviors;

namespace Desktop.Reports.Behaviors
{
    public sealed class RenamingModeBehavior : BlendBehaviorBase<TextBlock>, IDisposable
    {
        public void Dispose()
        {
        }

        protected override void AssociatedObject_OnLoaded()
        {
            AssociatedObject.KeyDown += OnKeyDown;
        }

        protected override void AssociatedObject_OnUnloaded()
        {
            AssociatedObject.KeyDown -= OnKeyDown;
            // Dispose has nothing to release, and unloading calls it only after the KeyDown
            // handler is detached.
            Dispose();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                EditMode();
            }
        }

        private void EditMode()
        {
            if (AssociatedObject.DataContext is ProjectReportLevelViewModelBase toggleItemViewModel)
            {
                if (toggleItemViewModel.CanRename)
                {
                    toggleItemViewModel.RenameMode = true;
                }
            }
        }
    }
}
