/*
 * Toggle command for the IFC viewer's occurrence highlighting that keeps a per-project user
 * preference and the open viewer's HighlightArticleOption in step. ExecuteCore only flips
 * IsPressed. SetCurrentValue writes the preference and resets the viewer. GetCurrentValue reads
 * the viewer's option when a viewer is shown and otherwise falls back to the stored preference.
 */
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;
using Integration.Concepts.ConnectionStatus;
using Languages;

namespace Desktop.Ifc.Commands
{
    public class HighlightOccurrencesCommand : HighlightCommandBase
    {
        private readonly IUserPreferenceService preferences;

        public HighlightOccurrencesCommand(Mediator scope, IExternalDataSourceRegistry dataSourceRegistry, IPerspectiveModule module,
                                           IUserPreferenceService preferences)
            : base(scope, dataSourceRegistry, module)
        {
            this.preferences = preferences;
        }

        public override string Title => Language.GetLang("LANG_HIGHLIGHT_OCCURRENCES");

        /// <summary>
        /// Enabled only while a data source is connected, the viewer view is visible and its event
        /// handler is set to RoomOccursIn. If GetIfShown returns null, the comparison is false.
        /// </summary>
        protected override bool CanExecuteCore(object parameter)
        {
            return DataSourceRegistry.IsConnected && CurrentModule.Views.IsVisible<IfcViewerViewModel>() &&
                   CurrentModule.Views.GetIfShown<IfcViewerViewModel>()?.EventHandler.HighlightArticleOption ==
                   BaseIfcViewerEventHandler.HighlightOccurrenceOption.RoomOccursIn;
        }

        protected override void ExecuteCore(object parameter) => IsPressed = !IsPressed;

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        /// <summary>
        /// The preference is written first, so it is stored even when no viewer is shown. With a
        /// viewer, the option is set to Item, existing highlights and colouring are cleared, and
        /// RepeatOccurrenceSelectionIfFocused is called.
        /// </summary>
        protected override void SetCurrentValue(bool shouldHighlightOccurrences)
        {
            preferences.SetUserProjectPreferenceValue("viewer-highlight-occurrences", shouldHighlightOccurrences);

            var viewer = CurrentModule.Views.GetIfShown<IfcViewerViewModel>();
            if (viewer != null)
            {
                viewer.EventHandler.HighlightArticleOption = BaseIfcViewerEventHandler.HighlightOccurrenceOption.Item;
                viewer.NavigationHandler.ClearHighlightedAndColoredObjects();
                RepeatOccurrenceSelectionIfFocused();
            }
        }

        protected override bool GetCurrentValue()
        {
            var isOccurrenceHighlightingEnabled = GetShouldOccurrencesBeHighlighted();

            var viewer = CurrentModule.Views.GetIfShown<IfcViewerViewModel>();
            if (viewer == null)
                return isOccurrenceHighlightingEnabled;

            // With a viewer shown, the viewer's option wins over the stored preference.
            return viewer.EventHandler.HighlightArticleOption == BaseIfcViewerEventHandler.HighlightOccurrenceOption.Item;
        }

        /// <summary>
        /// Defaults to true when the project has no stored value.
        /// </summary>
        private bool GetShouldOccurrencesBeHighlighted() =>
            preferences.GetPreferenceBool("viewer-highlight-occurrences", true);
    }
}
