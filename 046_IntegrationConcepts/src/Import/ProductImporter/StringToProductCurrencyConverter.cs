/*
 * Converts an imported cell to one of a fixed set of currency names. The names are matched
 * case-insensitively after trimming, and the stored Name is returned. Any other input yields a
 * null value plus an error that lists every allowed currency.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Integration.Concepts.Import.Errors;
using Integration.Concepts.Import.ValueConverters;

namespace Integration.Concepts.Import.ProductImporter
{
    public class StringToProductCurrencyConverter : IImportValueConverter
    {
        private readonly IList<Currency> validCurrencies;
        private readonly string errorMessage;

        public StringToProductCurrencyConverter(IEnumerable<Currency> validCurrencies)
        {
            this.validCurrencies = validCurrencies.ToList();
	        // Precomputed once per converter, for example "'EUR', 'USD'" for two currencies, and
	        // appended to the localized "not a valid option" text.
	        var errorValuesString = string.Join(", ", this.validCurrencies.Select(c => $"'{c.Name}'"));
	        errorMessage = Languages.Language.GetLang("LANG_NOT_A_VALID_OPTION") + " " + errorValuesString;
        }

        public ValidationResult Convert(object valueToConvert)
        {
            // Convert.ToString turns a null object into an empty string, so Trim does not throw
            // here.
            var lookupValue = System.Convert.ToString(valueToConvert).Trim();
            if (valueToConvert != string.Empty && valueToConvert != null)
            {
                // Both sides are trimmed and compared ignoring case, so " eur " matches a currency
                // named "EUR", and the stored "EUR" is returned.
                var currency = validCurrencies.FirstOrDefault(c => c.Name.Trim().Equals(lookupValue, StringComparison.OrdinalIgnoreCase));

                if (currency != null)
                {
                    return new ValidationResult(currency.Name);
                }
            }
            // Reached for empty input and for unknown names alike; the error records the trimmed
            // input under the localized currency caption.
            return new ValidationResult(value: null, error: new ValueValidationError(lookupValue, errorMessage, Languages.Language.GetLang("LANG_CURRENCY")));
        }
    }
}
