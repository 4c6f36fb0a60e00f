/*
 * Toolbar group whose first two buttons act as create and delete for classifications, with
 * tooltips and header following the selection. Selecting a classification type offers to create a
 * top entry, clears the delete tooltip and sets the group header to the type name. Selecting an
 * entry fills both tooltips with the entry's type name and code-and-name. Empty selections leave
 * everything unchanged, and only the first selected item is used.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;

namespace SYVARO.Toolbar.ViewModels.Controls
{
    public class ClassificationToolbarGroupViewModel : ToolbarGroupViewModel
    {
        public ClassificationToolbarGroupViewModel(Mediator scope,
            IEnumerable<ToolbarButtonViewModel> toolbarButtonViewModels,
            int buttonScaleLimit,
            IVisibilityRules visibilityRules = null) : 
            base(toolbarButtonViewModels, buttonScaleLimit, visibilityRules)
        {
            scope.For<ClassificationType>().Selection.Changed.After += OnClassificationTypeSelectionChanged;
            scope.For<ClassificationEntry>().Selection.Changed.After += OnClassificationEntrySelectionChanged;
        }

        private void OnClassificationEntrySelectionChanged(IList<ClassificationEntry> classificationEntries)
        {
            if (!classificationEntries.Any())
            {
                return;
            }

            var firstClassificationEntry = classificationEntries.First();
            UpdateCreateCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_NEW_CLASSIFICATION_BELOW"),
                firstClassificationEntry.ClassificationType.Name, firstClassificationEntry.CodeAndName));
            UpdateDeleteCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_DELETE_CLASSIFICATION"), 
                firstClassificationEntry.ClassificationType.Name, firstClassificationEntry.CodeAndName));
        }

        private void OnClassificationTypeSelectionChanged(IList<ClassificationType> classificationTypes)
        {
            if (!classificationTypes.Any())
            {
                return;
            }

            var classificationType = classificationTypes.First();
            UpdateCreateCommandTooltip(string.Format(Languages.Language.GetLang("LANG_TOOLTIP_NEW_CLASSIFICATION_TOP"), classificationType.Name));
            UpdateDeleteCommandTooltip(string.Empty);
            Header = classificationType.Name;
            // Header is assigned directly, so the change notification is raised explicitly for the
            // bound view to refresh.
            Notify(() => Header);
        }

        private void UpdateCreateCommandTooltip(string toolTip)
        {
            // Buttons must hold at least two entries: both handlers treat index 0 as the create
            // button and index 1 as the delete button.
            Buttons[0].ToolTip = toolTip;
        }

        private void UpdateDeleteCommandTooltip(string toolTip)
        {
            Buttons[1].ToolTip = toolTip;
        }
    }
}
