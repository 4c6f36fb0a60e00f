/*
 * Turns an import cell holding a lookup key into an existing item of type T through an item
 * loader. BatchConvertEvaluate can be called first with the whole column, so the loader
 * eager-loads the matching items, together with LoadWithAttributeDefinitions, before Convert
 * resolves each cell. Clear releases the loader's state. Each key is first coerced to the storage
 * type of the lookup attribute, text or int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.Syntax;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.ValueConverters
{
    internal sealed class IdToItemConverter<T> : IImportValueConverterWithState where T : DbParametricItem, new()
    {
        private readonly DbAttributeDefinition lookupDefinition;
        private readonly IItemLoader<T> itemLoader;
        private readonly string labelDescriptor;

        public IdToItemConverter(DbAttributeDefinition lookupDefinition, IItemLoader<T> itemLoader, string relationDescriptor)
        {
            this.lookupDefinition = lookupDefinition;
            this.itemLoader = itemLoader;
            // Example: a descriptor "Owner" and an attribute label "Code" give "Owner (Code)" in
            // error messages.
            labelDescriptor = relationDescriptor + " (" + this.lookupDefinition.Label + ")";
        }

        /// <summary>
        /// Read only when BatchConvertEvaluate runs and passed straight to the loader, so it must
        /// be set before that call.
        /// </summary>
        public IEnumerable<AttributeDefinition> LoadWithAttributeDefinitions { get; set; }

        public ValidationResult Convert(object valueToConvert)
        {
            // Null, an empty string and an int 0 count as empty and give a null value with no
            // error. A string "0" or a long 0 is not treated as empty here.
            if (valueToConvert == null || (valueToConvert is string && string.IsNullOrEmpty((string) valueToConvert)) || (valueToConvert is int && (int) valueToConvert == 0))
            {
                return new ValidationResult(null);
            }

            Maybe<object> lookupValue = ConvertLookupValue(valueToConvert);

            if (!lookupValue.HasValue)
            {
                return new ValidationResult(null, new ValueValidationError(valueToConvert, Language.GetLang("LANG_UNABLE_TO_CONVERT_VALUE_TO_IDENTIFY_OBJECT"), labelDescriptor));
            }

            ItemLoaderResult<T> loadItem = itemLoader.GetItem(lookupValue.Value);

            if (loadItem.Status == ItemLoaderResultStatus.Ok)
            {
                return new ValidationResult(loadItem.LoadedItem);
            }

            // Any status other than Ok and ItemNotFound is reported as duplicate matches.
            string error = loadItem.Status == ItemLoaderResultStatus.ItemNotFound ? Language.GetLang("LANG_NO_MATCHING_OBJECT") : Language.GetLang("LANG_MORE_THAN_ONE_OBJECT_WITH_THE_SAME_VALUE");
            return new ValidationResult(null, new ValueValidationError(valueToConvert, error, labelDescriptor));
        }

        public void BatchConvertEvaluate(IEnumerable<object> valuesToConvert)
        {
            // Keys that cannot be converted are dropped here and only surface as errors in
            // Convert. The query is lazy and runs when EagerLoad enumerates it.
            IEnumerable<object> convertedValues = valuesToConvert
                .Select(valueToConvert => ConvertLookupValue(valueToConvert))
                .Where(maybe=>maybe.HasValue)
                .Select(maybe=>maybe.Value);

            itemLoader.EagerLoad(convertedValues, LoadWithAttributeDefinitions);
        }

        public void Clear()
        {
            itemLoader.Clear();
        }

        private Maybe<object> ConvertLookupValue(object value)
        {
            if (value == null)
            {
                return Maybe<object>.Nothing;
            }

            // Text accepts any value through its string form. Int uses Convert.ToInt32, so "42"
            // gives 42 and "4.2" gives Nothing. Any other storage type throws, both in Convert and
            // in BatchConvertEvaluate.
            switch (lookupDefinition.AttributeType.StorageType)
            {
                case AttributeStorageType.Text: return System.Convert.ToString(value);
                case AttributeStorageType.Int:
                    try
                    {
                        return System.Convert.ToInt32(value);
                    }
                    catch (Exception)
                    {
                        return Maybe<object>.Nothing;
                    }
                default:
                    throw new ArgumentException($"Not supported storage type to use as lookup key for importing: {lookupDefinition.AttributeType.StorageType}");
            }
        }
    }
}
