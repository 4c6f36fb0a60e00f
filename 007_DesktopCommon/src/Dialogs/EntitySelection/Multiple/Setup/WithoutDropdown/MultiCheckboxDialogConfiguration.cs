/*
 * Carries what a checkbox selection dialog needs: its title through the base class, the options to
 * list, those selected at start, and the callback that receives a selection of the same view model
 * type.
 */
using System;
using System.Collections.Generic;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown
{
    public class MultiCheckboxDialogConfiguration : ReportDialogConfiguration
    {

        public MultiCheckboxDialogConfiguration(string title, Action<IEnumerable<MultiCheckboxSelectionViewModel>> onOkCallback, IEnumerable<MultiCheckboxSelectionViewModel> options, IEnumerable<MultiCheckboxSelectionViewModel> defaultSelection) : base(title)
        {
            OnOkCallback = onOkCallback;
            Options = options;
            DefaultSelection = defaultSelection;
        }
        public Action<IEnumerable<MultiCheckboxSelectionViewModel>> OnOkCallback { get; }
        public IEnumerable<MultiCheckboxSelectionViewModel> Options { get; }
        public IEnumerable<MultiCheckboxSelectionViewModel> DefaultSelection { get; }
    }

}
