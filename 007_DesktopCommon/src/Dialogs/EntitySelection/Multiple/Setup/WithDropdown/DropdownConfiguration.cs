/*
 * Describes the dropdown of a multi-select dialog: its options as plain objects, the preselected
 * option, the label, the display path and a function that maps an option to a DbFilter. When no
 * default is given, the first option becomes the default, and the label is reused in the localized
 * text for the no-options case.
 */
using System;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Languages;
using System.Collections.Generic;

namespace Desktop.Common.Dialogs.EntitySelection.Multiple.Setup.WithDropdown
{
    public class DropdownConfiguration 
    {
        public DropdownConfiguration(
            IEnumerable<object> allOptions, 
            object defaultSelection,
            Func<object, DbFilter> getContextFilterForSelection,
            string label,
            string displayMemberPath)
        {
            Label = label;
            DisplayMemberPath = displayMemberPath;
            AllOptions = allOptions;
            DefaultOption = defaultSelection;
            GetContextFilterForOption = getContextFilterForSelection;
            // A null default falls back to the first option, or stays null for an empty list;
            // AllOptions must not be null here, or FirstOrDefault throws.
            if (DefaultOption == null)
            {
                DefaultOption = AllOptions.FirstOrDefault();
            }
        }

        public IEnumerable<object> AllOptions { get; }

        public object DefaultOption { get; }

        public Func<object, DbFilter> GetContextFilterForOption { get; } 

        public string Label { get; }

        public string DisplayMemberPath { get; }

        /// <summary>
        /// True when AllOptions has at least one element.
        /// </summary>
        public bool HasNoDropdownOptions => AllOptions.Any();

        public string NoDropdownOptionsMessage => Language.GetLang("LANG_NO_ENTITY_EXISTS", Label) + "\n" +
                                                  Language.GetLang("LANG_TO_USE_THIS_FILTER_ENTITY_SHOULD_BE_ADDED_TO_THE_PROJECT", Label);
    }
}
