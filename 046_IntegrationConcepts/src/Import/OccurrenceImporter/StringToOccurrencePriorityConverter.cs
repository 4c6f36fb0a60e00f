/*
 * Converts an imported value into one of a fixed set of OccurrencePriority options, matching on
 * the trimmed text, case-insensitively. An empty value becomes null only when
 * allowNullResponsibility is set; any other miss returns a null value with a ValueValidationError
 * whose message lists the accepted options, labelled with the localized priority caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Concepts.Import.ValueConverters;
using Languages;

namespace Integration.Concepts.Import.OccurrenceImporter
{
    internal class StringToOccurrencePriorityConverter : IImportValueConverter
    {
        private readonly IList<OccurrencePriority> validOptions;
        private readonly bool allowNullResponsibility;

        private readonly string validOptionsText;

        public StringToOccurrencePriorityConverter(IEnumerable<OccurrencePriority> validOptions,
            bool allowNullResponsibility)
        {
            // Copied to a list once so that each Convert call doesn't enumerate the caller's
            // sequence again.
            this.validOptions = validOptions.ToList();
            this.allowNullResponsibility = allowNullResponsibility;

            // The quoted empty string stands for the empty value in the message only when nulls
            // are allowed.
            this.validOptionsText = this.allowNullResponsibility ? "''" : string.Empty;
            this.validOptionsText += string.Join(", ", 
                this.validOptions.Select(o => "'" + o.Priority + "'"));
        }

        public ValidationResult Convert(object valueToConvert)
        {
            // Convert.ToString turns a null input into an empty string, so null follows the
            // empty-value branch.
            string lookupValue = System.Convert.ToString(valueToConvert).Trim();
            if (string.IsNullOrEmpty(lookupValue))
            {
                if (allowNullResponsibility)
                {
                    return new ValidationResult(null);
                }
            }
            else
            {
                // Option text is trimmed too, and the first option matching wins if several differ
                // only by case or surrounding spaces.
                OccurrencePriority priority = validOptions.FirstOrDefault(o => o.Priority.Trim().Equals(lookupValue, StringComparison.OrdinalIgnoreCase));
                if (priority != null)
                {
                    return new ValidationResult(priority);
                }
            }

            // Reached for empty input when nulls are not allowed and for any unmatched text; the
            // error reports the trimmed value.
            string errorMessage = Language.GetLang("LANG_NOT_A_VALID_OPTION") + " " + this.validOptionsText;
            return new ValidationResult(null, new Errors.ValueValidationError(lookupValue, errorMessage, Language.GetLang("LANG_PRIORITY")));
        }
    }
}
