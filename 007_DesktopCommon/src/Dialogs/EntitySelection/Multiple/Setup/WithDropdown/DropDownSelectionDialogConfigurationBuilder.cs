/*
 * Collects the six dropdown dialog settings in its constructor and turns them into a
 * DropDownSelectionDialogConfiguration when Build is called. The values sit in private get-only
 * properties, so none of them can change between construction and Build. Each Build call yields a
 * new configuration object that holds the same references, including the same options list.
 */
using System;
using System.Collections.Generic;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public class DropDownSelectionDialogConfigurationBuilder<TEntity>
    {
        public DropDownSelectionDialogConfigurationBuilder(string title,
                                                           Action<TEntity> onOkCallback, 
                                                           string optionsLabel, 
                                                           IList<TEntity> options,
                                                           TEntity defaultSelection,
                                                           string displayMemberPath)
        {
            Title = title;
            OnOkCallback = onOkCallback;
            OptionsLabel = optionsLabel;
            Options = options;
            DefaultSelection = defaultSelection;
            DisplayMemberPath = displayMemberPath;
        }

        private string Title { get; }

        private Action<TEntity> OnOkCallback { get; }

        private string OptionsLabel { get; }

        private IList<TEntity> Options { get; }

        private TEntity DefaultSelection { get; }

        private string DisplayMemberPath { get; }

        public DropDownSelectionDialogConfiguration<TEntity> Build()
        {
            // The title is handed to the configuration, which passes it on to its base class, and
            // the other arguments keep their order.
            return new DropDownSelectionDialogConfiguration<TEntity>(
                Title,
                OnOkCallback,
                OptionsLabel,
                Options, 
                DefaultSelection,
                DisplayMemberPath);
        }
    }
}
