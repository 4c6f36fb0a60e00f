/*
 * Keeps a classification toolbar group in step with the current selection. In the constructor it
 * subscribes to the scope's type and entry selection events. It then rewrites the tooltips of the
 * create and delete buttons and, for a type selection, the group header. Only the first selected
 * item counts, and an empty selection leaves everything as it was.
 */
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Classification.Commands;
using Desktop.Common.Toolbar.Controls;
using Domain;
using Frontend.Infrastructure.Notification;
using Languages;

namespace Desktop.Common.Classification
{
    public class ClassificationToolbarGroupViewModel : ToolbarGroupViewModel
    {
        public ClassificationToolbarGroupViewModel(
            Mediator scope,
            IEnumerable<ToolbarButtonViewModel> toolbarButtonViewModels,
            int buttonScaleLimit,
            IVisibilityRules visibilityRules = null)
            : base(toolbarButtonViewModels, buttonScaleLimit, visibilityRules)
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

            var item = classificationEntries.First();
            UpdateCreateCommandTooltip(string.Format(Language.GetLang("LANG_TOOLTIP_NEW_CLASSIFICATION_BELOW"), item.ClassificationType.Name, item.CodeAndName));
            UpdateDeleteCommandTooltip(string.Format(Language.GetLang("LANG_TOOLTIP_DELETE_CLASSIFICATION"), item.ClassificationType.Name, item.CodeAndName));
        }

        private void OnClassificationTypeSelectionChanged(IList<ClassificationType> classificationTypes)
        {
            if (!classificationTypes.Any())
            {
                return;
            }

            var item = classificationTypes.First();
            UpdateCreateCommandTooltip(string.Format(Language.GetLang("LANG_TOOLTIP_NEW_CLASSIFICATION_TOP"), item.Name));
            // A type selection clears the delete tooltip, while an entry selection fills it with
            // the entry's type name and CodeAndName.
            UpdateDeleteCommandTooltip(string.Empty);
            Header = item.Name;
            // Notify is called after Header is set so that bindings pick up the new name.
            Notify(() => Header);
        }

        /// <summary>
        /// These helpers depend on button order: the create button must be at index 0 and the
        /// delete button at index 1 of Buttons.
        /// </summary>
        private void UpdateCreateCommandTooltip(string toolTip)
        {
            Buttons[0].ToolTip = toolTip;
        }

        private void UpdateDeleteCommandTooltip(string toolTip)
        {
            Buttons[1].ToolTip = toolTip;
        }
    }
}
