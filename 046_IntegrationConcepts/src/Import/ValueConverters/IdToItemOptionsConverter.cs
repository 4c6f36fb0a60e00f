/*
 * Maps a cell's text to one of a list of option objects by comparing it with each option's trimmed
 * lookup string through CultureEquals. The options are fetched fresh from the provider on every
 * Convert call, and an unmatched value yields an error that lists all options.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Infrastructure.Extensions;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.ValueConverters
{
    internal sealed class IdToItemOptionsConverter<T> : IImportValueConverter where T : class
    {
        private readonly Func<T, string> getLookupValue;
        private readonly Func<IEnumerable<T>> validOptionsProvider;
        private readonly string propertyLabel;
        private readonly bool allowEmptyValue;

        public IdToItemOptionsConverter(Func<T, string> getLookupValue, Func<IEnumerable<T>> validOptionsProvider, string propertyLabel, bool allowEmptyValue)
        {
            this.getLookupValue = getLookupValue;
            this.validOptionsProvider = validOptionsProvider;
            this.propertyLabel = propertyLabel;
            this.allowEmptyValue = allowEmptyValue;
        }


        public ValidationResult Convert(object valueToConvert)
        {
            List<T> validOptions = validOptionsProvider().ToList();
            // Null becomes an empty string; non-strings are formatted with the current culture, so
            // 1.5 becomes "1,5" in a culture that uses a decimal comma.
            string lookupValue = System.Convert.ToString(valueToConvert, CultureInfo.CurrentCulture)?.Trim() ?? string.Empty;

            // When empty values are not allowed, an empty string goes on to matching and fails
            // unless some option's lookup string trims to empty.
            if (allowEmptyValue && string.IsNullOrEmpty(lookupValue))
            {
                return new ValidationResult(null);
            }

            // If several options match, the first one in provider order wins.
            T firstOrDefault = validOptions.FirstOrDefault(o => getLookupValue(o).Trim().CultureEquals(lookupValue, true));

            if (firstOrDefault != null)
            {
                return new ValidationResult(firstOrDefault);
            }

            string options = string.Join(", ", validOptions.Select(o => getLookupValue(o).Trim()));

            if (allowEmptyValue)
            {
                // Adds an empty-quotes entry to show that blank is allowed, for example "'', A,
                // B".
                options = string.Join(", ", "''", options);
            }

            // The error records the trimmed lookup text, while the result keeps the original
            // value.
            return new ValidationResult(valueToConvert, new ValueValidationError(lookupValue, Language.GetLang("LANG_NOT_A_VALID_OPTION") + " " + options, propertyLabel));
        }
    }
}
