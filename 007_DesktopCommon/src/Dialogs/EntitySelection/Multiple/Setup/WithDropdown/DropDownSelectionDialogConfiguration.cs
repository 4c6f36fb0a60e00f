/*
 * Holds the settings for a single-choice dropdown dialog. The title goes to the
 * ReportDialogConfiguration base, and the callback, label, option list, preselected option and
 * display member path are stored once in the constructor and exposed read-only.
 * DropDownSelectionDialogConfigurationBuilder creates it, and DropDownSelectionDialogFactory reads
 * it to configure the view model.
 */
using System.Collections.Generic;
using Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithoutDropdown;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public class DropDownSelectionDialogConfiguration<TEntity> : ReportDialogConfiguration
    {
        public DropDownSelectionDialogConfiguration(string title, 
                                                    System.Action<TEntity> onOkCallback, 
                                                    string optionsLabel, 
                                                    IList<TEntity> options, 
                                                    TEntity defaultSelection, 
                                                    string displayMemberPath)
            : base(title)
        {
            OnOkCallback = onOkCallback;
            OptionsLabel = optionsLabel;
            Options = options;
            DefaultSelection = defaultSelection;
            DisplayMemberPath = displayMemberPath;
        }

        /// <summary>
        /// DropDownSelectionDialogFactory passes this unchanged to the view model.
        /// </summary>
        public System.Action<TEntity> OnOkCallback { get; }

        public string OptionsLabel { get; }

        public IList<TEntity> Options { get; }

        public TEntity DefaultSelection { get; }

        public string DisplayMemberPath { get; }
    }
}
