using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Infrastructure.Units;
using Integration.Concepts.Import;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing.Results;

namespace Integration.Concepts.Syncing
{
    /// <summary>
    /// Moves values between a database item and external items according to Configuration, and
    /// writes the key data that links them.
    /// </summary>
    public abstract class SyncDataManagerBase : ISyncDataManager, ICanWriteKeyData
    {
        private readonly IList<string> preservedAttributes;

        protected SyncDataManagerBase(IAttributeConfiguration config, IEnumerable<string> preservedAttributes)
        {
            Configuration = config;
            this.preservedAttributes = preservedAttributes.AsList();
        }

        protected IAttributeConfiguration Configuration { get; private set; }

        public void ClearKeyValue(IExternalItem externalElement)
        {
            IAttributeConfigurationElement configurationElement = Configuration.KeyAttributeDefinition;
            // A missing or read-only external key cannot be cleared, so it is left as it is.
            if (configurationElement.ExternalAttributeDefinition == null || configurationElement.ExternalAttributeDefinition.IsReadOnly )
                return;

            externalElement.SetElementValue(new ElementValue(null), configurationElement.ExternalAttributeDefinition, true, true);
            externalElement.CommitChanges(true, true);
        }

        /// <summary>
        /// Clears the values for the supplied configuration elements
        /// 
        /// Note that if the configuration element are to galteNix, then only writeable attribute will be cleared, unless they are in the preservedAttributes.
        /// </summary>
        public void ClearValues(IDbItem galtenixItem, IEnumerable<IAttributeConfigurationElement> elements)
        {
            if (!galtenixItem.IsEditable)
                throw new GaltenixException("You must have write access to galteNix to perform this operation");

            foreach (IAttributeConfigurationElement configuration in elements)
            {
                if (configuration.Direction == AttributeConfigurationElementDirection.Key)
                {
                    // A writable external key is cleared on the external side by ClearKeyValue, so
                    // the database copy is kept.
                    if (configuration.ExternalAttributeDefinition != null && !configuration.ExternalAttributeDefinition.IsReadOnly)
                        continue;

                    // If kev attribute does not have revit attribute then clear the galteNix attribute - provided of course that it can be set, ie. is not read only
                    if (!configuration.GaltenixAttributeDefinition.IsReadOnly)
                    {
                        galtenixItem.SetValue(configuration.GaltenixAttributeDefinition, null);
                    }
                }
                else if (configuration.Direction == AttributeConfigurationElementDirection.ToGaltenix)
                {
                    // Preserved attributes keep their database value even when they normally
                    // receive external data.
                    if (!configuration.GaltenixAttributeDefinition.IsReadOnly
                        && !preservedAttributes.Contains(configuration.GaltenixAttributeDefinition.StringId))
                    {
                        galtenixItem.SetValue(configuration.GaltenixAttributeDefinition, null);
                    }
                }
            }
            // Saves even when nothing was cleared.
            galtenixItem.Save();
        }

        public void ClearValues(IExternalItem externalElement)
        {
            // The key is cleared first; the commit below covers both the key and the other values.
            ClearKeyValue(externalElement);

            foreach (IAttributeConfigurationElement configuration in Configuration.Elements)
            {
                if(configuration.Direction == AttributeConfigurationElementDirection.ToExternalApplication 
                    && configuration.ExternalAttributeDefinition != null 
                    && !configuration.ExternalAttributeDefinition.IsReadOnly)
                    externalElement.SetElementValue(new ElementValue(null), configuration.ExternalAttributeDefinition, true, true);
            }

            externalElement.CommitChanges(true, true);
        }

        public virtual void ClearValues(IDbItem galtenixItem)
        {
            ClearValues(galtenixItem, Configuration.Elements);
        }

        /// <summary>
        /// Links the galteNix item to the external element. It writes the key data for the item, i.e. the id's used to write the items elsewhere than in galteNix.
        /// 
        /// The supplied arguments dictates how the sync should be performed. If newExternalItem o newGaltenixItem crate a new item data will only be synced from the "source" systemt to the "target" system.
        /// NOTICE that only one of newGaltenixItem or newExternalItem is allowed to be true
        /// If the new system is the galteNix then the configuration will make sure that key data is always b written to galteNix, adjusting according to the configuration the supplied value according to the key data.
        /// 
        /// </summary>
        /// <param name="galtenixItem"></param>
        /// <param name="externalItem"></param>
        /// <param name="updateGaltenix">if set to it will also sync data going to galteNix</param>
        /// <param name="newGaltenixItem">if set to it will only sync data one way to galteNix. It will also use preserveAttribute setting to determine which attributes to preserve</param>
        /// <param name="newExternalItem">if set to it will only sync data one way to external item</param>
        public void Link(IDbItem galtenixItem, IExternalItem externalItem, bool updateGaltenix, bool newExternalItem, bool newGaltenixItem)
        {
            // A new external item gets data from the database only, with key data written inside
            // SyncItemData; database-bound values follow only when updateGaltenix is set.
            if (newExternalItem)
            {
                SyncItemData(galtenixItem, externalItem, false, false, true);
                if (updateGaltenix)
                    SyncItemData(galtenixItem, externalItem, true, newGaltenixItem, false);
            }
            else if (WriteKeyData(galtenixItem, externalItem))
            {
                SyncItemData(galtenixItem, externalItem, updateGaltenix, newGaltenixItem, false);
            }
        }

        public bool SyncItemData(IDbItem galtenixItem, IExternalItem externalItem, bool updateGaltenix, bool newGaltenixItem, bool newExternalItem)
        {
            return SyncItemData(galtenixItem, externalItem, null, updateGaltenix, newGaltenixItem, newExternalItem);
        }

        public bool SyncItemData(IDbItem galtenixItem, IExternalItem externalItem, IEnumerable<IExternalItem> externalItems, bool updateGaltenix, bool newGaltenixItem, bool newExternalItem, ISyncDataResultCollector resultBuilder = null, IEnumerable<IAttributeConfigurationElement> elementsToSync = null)
        {

            IEnumerable<IAttributeConfigurationElement> configurationElements = elementsToSync ?? Configuration.Elements;

            if (externalItem != null && externalItems != null)
            {
                throw new InvalidOperationException(
                    "You can't synchronize both one to one and one to many. Use either externalItems or externalItem parameter");
            }

            // Non-short-circuit AND; the result is the same as && for two bools.
            if(newGaltenixItem & newExternalItem)
                throw new InvalidOperationException("Unable to sync item data with both newGaltenixItem and newExternalItem set true");

            bool galtenixAltered = false;
            IList<IExternalItem> externalElementsInReverseOrder = externalItems?.ToList() ?? new List<IExternalItem>();

            // Every target must accept key data before any value is synced; the first failure
            // returns false with nothing synced.
            if (newExternalItem)
            {
                // Write new values to Key. Do not write change to link, until all external items has had key data written
                if (externalItem != null && !WriteKeyData(galtenixItem, externalItem))
                {
                    return false;
                }
                else if(externalElementsInReverseOrder.Any(item => !WriteKeyData(galtenixItem, item)))
                {
                    return false;
                }
            }

            foreach (IAttributeConfigurationElement configuration in configurationElements)
            {
                AttributeConfigurationElementDirection direction = configuration.Direction;

                if (direction == AttributeConfigurationElementDirection.Key)
                    continue;                

                // For a new database item, any non-null external value overrides the configured
                // direction and is pulled into the database.
                if (newGaltenixItem && !configuration.GaltenixAttributeDefinition.IsReadOnly && externalItem != null)
                {
                    // If the drofusitem attribute can be written and the new galteNix item has a new value for the attribute we should also  override the normal direction 
                    object value = externalItem.GetElementValue(configuration.ExternalAttributeDefinition)?.Value;
                    if(value != null)
                        direction = AttributeConfigurationElementDirection.ToGaltenix;
                }

                // A new external item always receives values, except for read-only external
                // attributes, which are skipped.
                if (newExternalItem)
                {
                    if (configuration.ExternalAttributeDefinition != null &&
                        configuration.ExternalAttributeDefinition.IsReadOnly)
                        continue;
                    // Always write to external so that the keyvalue will be written as well.
                    direction = AttributeConfigurationElementDirection.ToExternalApplication;
                }


                // Database-bound elements run only when updateGaltenix is true; all other directions
                // always run.
                if (direction != AttributeConfigurationElementDirection.ToGaltenix || updateGaltenix)
                {
                    if (direction == AttributeConfigurationElementDirection.ToGaltenix)
                        galtenixAltered = true;

                    SyncElementData(galtenixItem, externalItem, externalItems, direction, configuration, resultBuilder);
                }
            }


            // Commit changes to external object that tool had had it's configured attribute synced.
            if (externalItem != null)
                externalItem.CommitChanges(true, true);
            else
                externalElementsInReverseOrder.ForEach(i =>
                {
                    i.CommitChanges(true, true);
                });
            // The database item is saved only when at least one element went to it; otherwise the
            // call reports success.
            return !galtenixAltered || galtenixItem.Save();

        }

        /// <summary>
        /// Unlinks the specified galtenix element and external item.
        /// 
        /// This will clear all configurable values on both objects. This way another external item can be linked to the galteNix item.
        ///
        /// When unlinking Revit and galteNix, if an galtenix attribute is used as a keyvalue it won't be cleared if that field is not writeable by galtenix.
        /// </summary>
        /// <param name="galtenixItem">The galtenix element.</param>
        /// <param name="externalItem">The external item.</param>
        /// <param name="updateGaltenix">if set to <c>true</c> [update galtenix].</param>
        public void Unlink(IDbItem galtenixItem, IExternalItem externalItem, bool updateGaltenix)
        {
            // External values are always cleared; database values only with updateGaltenix or a
            // read-only external key.
            ClearValues(externalItem);

            // By default we do not change galteNix data
            if (updateGaltenix)
            {
                ClearValues(galtenixItem);
            }
            else if (Configuration.KeyAttributeDefinition != null
                     && (Configuration.KeyAttributeDefinition.ExternalAttributeDefinition == null
                         || Configuration.KeyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly))
            {
                // A read-only external key means the link lives only in the database key, so it
                // must be cleared there to unlink.
                if (!galtenixItem.IsEditable)
                    throw new GaltenixException("You must have write access to galteNix to perform this operation");

                galtenixItem.SetValue(Configuration.KeyAttributeDefinition.GaltenixAttributeDefinition, null);
                galtenixItem.Save();
            }
        }

        /// <summary>
        /// Writes the key data. Preserve keydata galteNix is readonly in linked external application, or empty in galteNix
        /// </summary>
        /// <param name="galtenixItem">The galtenix item.</param>
        /// <param name="externalItem">The external item.</param>
        /// <param name="duplicateDbItems">The duplicate galteNix items - for use in error message</param>
        /// <param name="duplicateExternalItems">The duplicate external items.</param>
        /// <exception cref="GaltenixException"></exception>
        public bool WriteKeyData(IDbItem galtenixItem, IExternalItem externalItem,
            IEnumerable<IDbItem> duplicateDbItems = null, IEnumerable<IExternalItem> duplicateExternalItems = null)
        {
            if (Configuration.GaltenixAttributeKeyDefinition == null)
                throw new GaltenixException("An error occurred while writing key data. Unable to get the galtenix key attribute. Please adjust the configuration");

            // Don't write key data to readonly items
            if (!externalItem.IsEditable) return false;

            IAttributeConfigurationElement keyAttributeDefinition = Configuration.KeyAttributeDefinition;
            object externalKeyValue = externalItem.GetElementValue(keyAttributeDefinition.ExternalAttributeDefinition).Value;

            // The user may press OK to skip this item (false) or Cancel to abort the whole
            // operation with an exception.
            if (!externalItem.ElementHasParam(keyAttributeDefinition.ExternalAttributeDefinition))
            {
                if (MessageBox.Show(
                        "The {0} item '{1}' did not have an attribute called '{2}'. Please use a configuration that uses a key that is valid for your category or adjust you configuration."
                            .FormatWith(ExternalLinkedApplicationName, externalItem.Label,
                                keyAttributeDefinition.ExternalAttributeDefinition.Label),
                        "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error) ==
                    MessageBoxResult.Cancel)
                {
                    throw new GaltenixException(
                        "An error occurred while writing key data. Unable to get the {0} key attribute. Please adjust the configuration and make sure the key attribute are present on the object you are linking"
                            .FormatWith(ExternalLinkedApplicationName));
                }
                return false;
            }

            string galtenixKeyValue = Convert.ToString(galtenixItem.GetValue(keyAttributeDefinition.GaltenixAttributeDefinition));
            string externaldKeyValue = externalKeyValue != null ? externalKeyValue.ToString() : string.Empty;

            // The database key value wins when the external key is writable and the database value
            // is non-empty.
            if (!keyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(galtenixKeyValue))
            {
                // A database key shared by several items would link ambiguously, so writing is
                // refused.
                if (duplicateDbItems != null && duplicateDbItems.Contains(galtenixItem))
                {
                    if (MessageBox.Show(
                        "The galteNix item does not have a unique key value. Adjust the attribute configuration to use a key that is unique.", "An error occurred while writing key data",
                        MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel)
                    {
                        throw new GaltenixException(
                            "An error occurred while writing key data. galteNix item has no unique key data");
                    }
                    return false;
                }

                return SyncElementData(galtenixItem, externalItem, null,
                            AttributeConfigurationElementDirection.ToExternalApplication,
                            Configuration.KeyAttributeDefinition) && externalItem.CommitChanges(true, true);
            }

            // Otherwise a non-empty external key is copied into a writable database key, which
            // needs write access.
            if (!keyAttributeDefinition.GaltenixAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(externaldKeyValue))
            {
                if (!galtenixItem.IsEditable)
                    throw new GaltenixException("Unable to write key data to galteNix. The configuration you are using needs write access to galteNix to link {0} an galteNix elements. Please use a different configuration or change the user priviliges.".FormatWith(ExternalLinkedApplicationName));

                if (duplicateExternalItems != null && duplicateExternalItems.Contains(externalItem))
                {
                    if (MessageBox.Show(
                        "The {0} item '{1}' does not have a unique key value. Adjust the attribute configuration to use a key that is unique.".FormatWith(ExternalLinkedApplicationName, externalItem.Label), "An error occurred while writing key data",
                        MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel)
                    {
                        throw new GaltenixException(
                            "An error occurred while writing key data. {0} item has no unique key data".FormatWith(ExternalLinkedApplicationName));
                    }
                    return false;
                }

                return SyncElementData(galtenixItem, externalItem, null, AttributeConfigurationElementDirection.ToGaltenix,
                    Configuration.KeyAttributeDefinition) && externalItem.CommitChanges(true, true) && galtenixItem.Save();
            }

            // Neither side can supply a key: both are read-only or empty.
            if (MessageBox.Show(
                "All attributes are either read-only or the value is empty. Please ensure that you are using an attribute that is non-empty or unique from galteNix or {0} as key"
                    .FormatWith(ExternalLinkedApplicationName),
                "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error) ==
                    MessageBoxResult.Cancel)
            {
                 throw new GaltenixException(("Unable to write key attribute. All attributes are either read-only or does not contain a value." +
                    "\n{0} Attribute ReadOnly? {1} Value: {2}" +
                    "\ngalteNix Attribute ReadOnly? {3} Value: {4}").FormatWith(ExternalLinkedApplicationName, keyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly, 
                     externaldKeyValue, keyAttributeDefinition.GaltenixAttributeDefinition.IsReadOnly, galtenixKeyValue));
            }

            return false;
        }

        /// <summary>
        /// Asks the external item to deliver values in the database attribute's data and unit type.
        /// </summary>
        private class RequestType : IGetElementValueRequestType
        {
            public RequestType(AttributeType forType)
            {
                RequestDataType = forType.DataType;
                RequestUnitType = forType.UnitType;
            }

            public AttributeDataType RequestDataType { get; }

            public UnitTypes RequestUnitType { get; }

            public int? Precision { get; }
        }

        // This check makes it possible to see which Revit-parameter that causes "Number was too high:" errors.
        private static void ThrowIfLengthTooLongForDatabase(IAttributeConfigurationElement element, object valueToSet)
        {
            // Only numeric text on Complex or Tree storage attributes is range checked; anything
            // else passes.
            if (valueToSet == null)
                return;

            // We need to observe the "real" galtenix storage type instead of related Data types like Revit 'Number' and 'Integer'
            if (element.GaltenixAttributeDefinition.AttributeType.StorageType != AttributeStorageType.Int
                && element.GaltenixAttributeDefinition.AttributeType.StorageType != AttributeStorageType.Decimal)
                return;

            long value;
            if (!long.TryParse(valueToSet.ToString(), out value))
                return;

            // Values above ten digits are rejected so the message names the attribute pair instead
            // of a storage error.
            if (value > 9999999999L)
            {
                throw new GaltenixException(("Could not sync the parameter {0} (Revit) to parameter {1} (Galtenix): The value was too high: {2} {3}. Please check your attribute configuration settings.")
                    .FormatWith(element.ExternalAttributeLabel, element.GaltenixAttributeLabel, value, element.GaltenixAttributeDefinition.AttributeType.UnitType));
            }
        }

        private bool SyncElementData(IDbItem galtenixItem, IExternalItem externalItem, IEnumerable<IExternalItem> externalItems, AttributeConfigurationElementDirection direction, IAttributeConfigurationElement element, ISyncDataResultCollector resultBuilder = null)
        {
            IExternalItem[] elements = null;
            var externalItemLabel = string.Empty;
            if (externalItem != null)
            {
                externalItemLabel = externalItem.Label;
            }

            if (externalItems != null)
            {
                // With several items the first one stands for the label and for single-item
                // fallbacks.
                elements = externalItems as IExternalItem[] ?? externalItems.ToArray();
                externalItem = elements.FirstOrDefault();
                if (externalItem != null)
                {
                    externalItemLabel = externalItem.Label;
                }
            }

            // Raised before any value is read or written, so nothing is partly synced.
            if (!galtenixItem.IsValidFor(element.GaltenixAttributeDefinition))
            {
                // this happens ie. when user has been given permission to read Revit params, but not this specific galteNix attribute
                throw new ApplicationException(
                    $"Could not find galteNix attribute: '{element.GaltenixAttributeLabel}' (id: '{element.GaltenixAttributeDefinition?.StringId ?? "null"}'). Please correct the errors in the attribute configuration or use another.");
            }

            

            bool success = true;
            if (direction == AttributeConfigurationElementDirection.ToGaltenix)
            {
                try
                {
                    var modelAttributeDefinition = element.ExternalAttributeDefinition;

                    object value;
                    if (externalItems != null)
                    {
                        // Number attributes add up the values of all items, for example 2.5 and
                        // 3.5 give 6.0; each value must unbox to decimal.
                        if (element.GaltenixAttributeDefinition.AttributeType.DataType == AttributeDataType.Numeric)
                        {
                            value =
                            elements.Sum(e => (decimal)(
                                e.GetElementValue(element.ExternalAttributeDefinition, new RequestType(element.GaltenixAttributeDefinition.AttributeType)).Value ?? 0m));
                        }
                        else
                        {

                            var valueDistinct =
                                elements.Select(
                                        e =>
                                            (e.GetElementValue(modelAttributeDefinition,
                                                    new RequestType(element.GaltenixAttributeDefinition.AttributeType))
                                                .Value ?? string.Empty))
                                    .Distinct()
                                    .ToList();


                            // Other types need one shared value; nulls count as empty text, and
                            // any disagreement reports a discrepancy and sets nothing.
                            if (valueDistinct.Count != 1)
                            {
                                var delimiter = string.Empty;
                                value = valueDistinct.Aggregate(string.Empty, (s,v) =>
                                {
                                    s.ConcatWith(delimiter, (v ?? string.Empty).ToString());
                                    delimiter = ", ";
                                    return s;
                                });

                                resultBuilder?.ReportElementaryResult(new DiscrepantValuesResult(element.GaltenixAttributeDefinition, element.ExternalAttributeDefinition));

                                success = false;
                            }
                            else
                            {
                                value = valueDistinct.Single();
                            }
                        }
                    }
                    else
                    {
                        value =
                            externalItem.GetElementValue(element.ExternalAttributeDefinition,
                                new RequestType(element.GaltenixAttributeDefinition.AttributeType)).Value;

                    }

                    if (success)
                    {
                        // Import attributes go through conversion then validation, and either
                        // failure throws rather than returning false.
                        if (element.GaltenixImportAttribute.HasValue)
                        {
                            IImportAttribute galtenixAttribute = element.GaltenixImportAttribute.Value;

                            ValidationResult conversionResult = galtenixAttribute.Converter.Convert(value);
                            if (!conversionResult.IsValid)
                            {
                                throw new GaltenixException($"Convert error: {conversionResult.Error.ErrorMessage}");
                            }

                            ValidationResult validationResult =
                                galtenixAttribute.Validator.Validate(conversionResult.Value, galtenixItem);

                            if (!validationResult.IsValid)
                            {
                                throw new GaltenixException($"Validation error: {validationResult.Error.ErrorMessage}");
                            }

                            value = validationResult.Value;
                            galtenixItem.SetValue(galtenixAttribute.AttributeDefinition, value);
                        }
                        else if (galtenixItem.CanSetValue(element.GaltenixAttributeDefinition, value))
                        {
                            ThrowIfLengthTooLongForDatabase(element, value);

                            galtenixItem.SetValue(element.GaltenixAttributeDefinition, value);
                        }
                    }
                    else
                    {
                        success = false;
                    }
                }
                catch (Exception e)
                {
                    // Wrapping keeps the exception type so callers can still tell configuration
                    // errors apart.
                    if (e is GaltenixException)
                    {
                        throw new GaltenixException($"Unable to sync item '{externalItemLabel}' to galteNix. Detail: {e.Message}",
                            e);
                    }
                    if (e is ApplicationException)
                        throw new ApplicationException($"Unable to sync item '{externalItemLabel}' to galteNix. Detail: {e.Message}", e);

                    throw new ApplicationException(
                        $"{e.Message}. Unable to set value to galteNix from {ExternalLinkedApplicationName} item {externalItemLabel}. Attribute: {element}", e);
                }
            }
            else if (direction == AttributeConfigurationElementDirection.ToExternalApplication)
            {
                try
                {
                    UnitTypes unitType = element.GaltenixAttributeDefinition.AttributeType.UnitType;
                    var value = new ElementValue(galtenixItem.GetValue(element.GaltenixAttributeDefinition), unitType);

                    if (externalItems != null)
                    {
                        // All stops at the first read-only or rejecting item, leaving later items
                        // unwritten.
                        success =
                            elements.All(
                                item =>
                                    item.IsEditable && item.SetElementValue(value, element.ExternalAttributeDefinition,
                                        true, true));
                    }
                    else
                    {
                        success = externalItem.IsEditable && externalItem.SetElementValue(value,
                                      element.ExternalAttributeDefinition, true, true);
                    }
                }
                catch (FormatException e)
                {
                    throw new GaltenixException(
                        "Error during transfer of attribute: {0} This occured while setting value to {1} item '{2}' from galteNix. Message: '{3}'. This is most likely due to an error in the configuration e.g. that you are trying to transfer a text from galtenix to an number parameter in galtenix. Please correct the configuration and try again"
                            .FormatWith(element, ExternalLinkedApplicationName, externalItemLabel, e.Message), e);
                }
            }
            return success;
        }

        public abstract string ExternalLinkedApplicationName { get; }

    }
}
