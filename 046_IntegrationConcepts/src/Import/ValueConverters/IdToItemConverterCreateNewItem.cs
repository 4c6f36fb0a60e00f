/*
 * Resolves an import cell's key to an item of type T and creates the item when none matches. A key
 * with no match yields a new T, created by the given factory, with the key stored in it, saved at
 * once through the SQL executer and registered with the loader, so later rows with the same key
 * reuse it instead of creating another. Duplicate matches stay errors. As with lookup-only
 * conversion, BatchConvertEvaluate can pre-load a whole column, and Clear resets the loader.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Infrastructure.Syntax;
using Integration.Concepts.Import.Errors;
using Languages;

namespace Integration.Concepts.Import.ValueConverters
{ 
    internal sealed class IdToItemConverterCreateNewItem<T> : IImportValueConverterWithState where T : DbParametricItem, new()
    {
        private readonly DbAttributeDefinition lookupDefinition;
        private readonly IItemLoader<T> itemLoader;
        private readonly string labelDescriptor;
        private readonly Func<T> createItem;
        private readonly ISqlExecuter sqlExecuter;

        public IdToItemConverterCreateNewItem(DbAttributeDefinition lookupDefinition, IItemLoader<T> itemLoader, string relationDescriptor, Func<T> createItem, ISqlExecuter sqlExecuter)
        {
            this.lookupDefinition = lookupDefinition;
            this.itemLoader = itemLoader;
            labelDescriptor = relationDescriptor + " (" + this.lookupDefinition.Label + ")";
            this.createItem = createItem;
            this.sqlExecuter = sqlExecuter;
        }

        public IEnumerable<AttributeDefinition> LoadWithAttributeDefinitions { get; set; }

        public ValidationResult Convert(object valueToConvert)
        {
            // Null, an empty string and an int 0 map to no item without creating one.
            if (valueToConvert == null || (valueToConvert is string && string.IsNullOrEmpty((string)valueToConvert)) || (valueToConvert is int && (int)valueToConvert == 0))
            {
                return new ValidationResult(null);
            }

            Maybe<object> lookupValue = ConvertLookupValue(valueToConvert);

            // An Int key that fails to parse is rejected rather than turned into a new item.
            if (!lookupValue.HasValue)
            {
                return new ValidationResult(null, new ValueValidationError(valueToConvert, Language.GetLang("LANG_UNABLE_TO_CONVERT_VALUE_TO_IDENTIFY_OBJECT"), labelDescriptor));
            }

            ItemLoaderResult<T> loadItem = itemLoader.GetItem(lookupValue.Value);

            if (loadItem.Status == ItemLoaderResultStatus.Ok)
            {
                return new ValidationResult(loadItem.LoadedItem);
            }

            if (loadItem.Status == ItemLoaderResultStatus.DuplicateItemFound)
            {
                string singularItemName;
                // The detailed message is used only when a translated singular name exists for T;
                // it is lowercased in the current UI culture and names the lookup attribute and
                // the raw value.
                if (NameToTypeMapping.TryGetTranslatedSingularNameForType(typeof(T), out singularItemName))
                {
                    return new ValidationResult(null, new ValueValidationError(valueToConvert, Language.GetLang("LANG_MORE_THAN_ONE_OBJECT_WITH_THE_SAME_VALUE_DETAILED", singularItemName.ToLower(CultureInfo.CurrentUICulture), lookupDefinition.Label, valueToConvert), labelDescriptor));
                }

                return new ValidationResult(null, new ValueValidationError(valueToConvert, Language.GetLang("LANG_MORE_THAN_ONE_OBJECT_WITH_THE_SAME_VALUE"), labelDescriptor));
            }

            // Reached for ItemNotFound and for any status other than Ok and DuplicateItemFound.
            T newItem = createItem();
            // The key is stored in its converted form, a string or an int, matching the lookup
            // attribute's storage type.
            newItem.SetValue(lookupDefinition, lookupValue.Value);
            // The save happens during conversion, through a new persister built from the mapper
            // factory for T.
            new DbItemPersisterBase<T>(DbItemMapperFactory.Instance.Get<T>(), this.sqlExecuter).Save(newItem);
            // Without this, a later row with the same key would miss in the loader and create a
            // second item.
            itemLoader.ItemAdded(newItem);
            return new ValidationResult(newItem);
        }

        public void BatchConvertEvaluate(IEnumerable<object> valuesToConvert)
        {
            IEnumerable<object> convertedValues = valuesToConvert
                .Select(valueToConvert => ConvertLookupValue(valueToConvert))
                .Where(maybe => maybe.HasValue)
                .Select(maybe => maybe.Value);

            // Keys that cannot be converted are skipped here; Convert reports them.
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

            // Same coercion as the lookup: text through its string form, int through
            // Convert.ToInt32 with failure giving Nothing, and any other storage type throws.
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
