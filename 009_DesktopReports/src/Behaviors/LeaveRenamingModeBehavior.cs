/*
 * Ends in-place renaming when the TextBox loses keyboard focus or gets Enter, Return or Escape, by
 * clearing RenameMode on the ProjectReportLevelViewModelBase in its DataContext. Handlers are
 * added in the loaded hook and removed in the unloaded hook, so reloading the box does not stack
 * duplicate handlers.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Desktop.Reports.ReportViewModels;
using Frontend.WPF.Behaviors;

namespace Desktop.Reports.Behaviors
{
    public class LeaveRenamingModeBehavior : BlendBehaviorBase<TextBox>
    {
        protected override void AssociatedObject_OnLoaded()
        {
            AssociatedObject.LostKeyboardFocus += AssociatedObjectOnLostKeyboardFocus;
            AssociatedObject.KeyDown += AssociatedObjectOnKeyDown;
        }

        protected override void AssociatedObject_OnUnloaded()
        {
            AssociatedObject.LostKeyboardFocus -= AssociatedObjectOnLostKeyboardFocus;
            AssociatedObject.KeyDown -= AssociatedObjectOnKeyDown;
        }

        private void AssociatedObjectOnKeyDown(object sender, KeyEventArgs e)
        {
            // Escape acts exactly like Enter: both only clear RenameMode, and there is no separate
            // cancel step.
            if (e.Key == Key.Enter || e.Key == Key.Escape || e.Key == Key.Return)
            {
                LeaveEditMode();
            }
        }

        private void AssociatedObjectOnLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            LeaveEditMode();
        }

        private void LeaveEditMode()
        {
            if (AssociatedObject.DataContext is ProjectReportLevelViewModelBase toggleItemViewModel)
            {
                toggleItemViewModel.RenameMode = false;
            }
        }
    }
}
