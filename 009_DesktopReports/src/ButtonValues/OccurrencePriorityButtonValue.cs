/*
 * Holds the occurrence priorities chosen for a report, either as priority objects from a dialog or
 * as stored text. It derives a label and a report option under a fixed key. The label uses the
 * descriptions, while the report option uses the Priority values, and both getters read the text
 * first.
 */
using Domain;
using Infrastructure.Extensions;
using Languages;
using System.Collections.Generic;
using System.Linq;

namespace Desktop.Reports.ButtonValues
{
    public class OccurrencePriorityButtonValue : ButtonValue
    {
        public IEnumerable<OccurrencePriority> OccurrencePriorities { get; private set; }

        public string OccurrencePrioritiesAsString { get; private set; }

        public override string Key => "priority-selection";

        /// <summary>
        /// Text shows the LANG_SELECTED string instead of its content; objects show their
        /// PriorityDescription values joined by ", ".
        /// </summary>
        public override string Label
        {
            get
            {
                if (!OccurrencePrioritiesAsString.IsNullOrEmpty())
                    return Language.GetLang("LANG_SELECTED");

                if (!OccurrencePriorities.IsNullOrEmpty())
                    return string.Join(", ", OccurrencePriorities.Select(p => p.PriorityDescription));

                return string.Empty;
            }
        }

        /// <summary>
        /// Joins each Priority, not an Id, with commas and no spaces, so values 1 and 3 give "1,3".
        /// Stored text passes through unchanged.
        /// </summary>
        public override string ReportOptionValue
        {
            get
            {
                if (!OccurrencePrioritiesAsString.IsNullOrEmpty())
                    return OccurrencePrioritiesAsString;

                if (!OccurrencePriorities.IsNullOrEmpty())
                    return string.Join(",", OccurrencePriorities.Select(p => p.Priority));

                return string.Empty;
            }
        }

        public override bool IsEmpty => OccurrencePrioritiesAsString.IsNullOrEmpty() && OccurrencePriorities.IsNullOrEmpty();

        private OccurrencePriorityButtonValue(
            IEnumerable<OccurrencePriority> occurrencePriorities,
            string occurrencePrioritiesAsString)
            : base("ChoosePriority")
        {
            OccurrencePriorities = occurrencePriorities;
            OccurrencePrioritiesAsString = occurrencePrioritiesAsString;
        }

        public static OccurrencePriorityButtonValue FromDialogSelection(
            IEnumerable<OccurrencePriority> occurrencePriorities)
        {
            return new OccurrencePriorityButtonValue(occurrencePriorities, null);
        }

        public static OccurrencePriorityButtonValue FromStringValue(string occurrencePrioritiesAsString)
        {
            return new OccurrencePriorityButtonValue(null, occurrencePrioritiesAsString);
        }
        /// <summary>
        /// Drops the priority objects so only the given text remains for both getters and for
        /// IsEmpty.
        /// </summary>
        public override void SetTextValue(string textValue)
        {
            this.OccurrencePriorities = null;
            this.OccurrencePrioritiesAsString = textValue;
        }
    }
}
