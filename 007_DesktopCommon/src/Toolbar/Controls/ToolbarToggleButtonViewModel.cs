namespace Desktop.Common.Toolbar.Controls
{
    /// <summary>
    /// Toolbar ViewModel element that is activated/deactivated by a toggle.
    /// </summary>
    public class ToolbarToggleButtonViewModel : ToolbarButtonViewModel
    {
        /// <summary>
        /// Can-execute is evaluated on a background thread rather than the default, so callers only
        /// pass the mediator scope and optional visibility rules.
        /// </summary>
        public ToolbarToggleButtonViewModel(Frontend.Infrastructure.Notification.Mediator scope, IVisibilityRules rules = null)
            : base(scope, rules, CanExecuteThread.Background)
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this element is shown in the toolbar.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is shown; otherwise, <c>false</c>.
        /// </value>
        public bool IsShown { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether the toggle button is checked.
        /// </summary>
        /// <seealso cref="IsShown"/>
        public bool IsChecked
        {
            // Checked state has no storage of its own; it always mirrors IsShown, so changing
            // IsShown is the only way to toggle it.
            get { return IsShown; }
        }
    }
}
