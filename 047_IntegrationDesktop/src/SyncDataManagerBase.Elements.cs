/*
 * Links a database item to an external item and moves configured attribute values between them.
 * WriteKeyData checks the key configuration, picks a direction from which side's key is writable
 * and filled, and hands the key element to SyncElementData. It then commits the external item and,
 * when the database side was written, saves the database item too. AskToSkip is the shared prompt
 * whose Cancel turns a skipped item into an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Frontend.WPF.Services;
using Integration.Concepts;
using Integration.Concepts.Import;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Integration.Concepts.Syncing.Results;
using Infrastructure;
using Infrastructure.Extensions;
using GaltenixException = Frontend.Infrastructure.GaltenixException;

namespace Integration.Desktop
{
    /// <summary>
    /// The key data and the element-by-element transfer of SyncDataManagerBase.
    /// </summary>
    public abstract partial class SyncDataManagerBase<TItem>
    {
        private const string KeyDataCaption = "An error occurred while writing key data";

        /// <summary>
        /// Writes the key that links the two items. A writable external key takes a non-empty
        /// database key; otherwise a writable database key takes a non-empty external key. An item
        /// named among the duplicates is refused (OK skips it, Cancel aborts with an exception).
        /// </summary>
        public bool WriteKeyData(TItem galtenixItem, IExternalItem externalItem, IEnumerable<TItem> duplicateDbItems = null, IEnumerable<IExternalItem> duplicateExternalItems = null)
        {
            IAttributeConfigurationElement key = Configuration.KeyAttributeDefinition;
            // Both key definitions must be configured; a missing one throws before either item is
            // read.
            if (Configuration.GaltenixAttributeKeyDefinition == null || key == null)
                throw new GaltenixException("An error occurred while writing key data. Unable to get the galtenix key attribute. Please adjust the configuration");

            // A read-only external item is left unlinked without any prompt.
            if (!externalItem.IsEditable)
                return false;

            if (!externalItem.ElementHasParam(key.ExternalAttributeDefinition))
            {
                AskToSkip("The {0} item '{1}' did not have an attribute called '{2}'. Please use a configuration that uses a key that is valid for your category or adjust you configuration."
                        .FormatWith(ExternalLinkedApplicationName, externalItem.Label, key.ExternalAttributeDefinition.Label),
                    "An error occurred while writing key data. Unable to get the {0} key attribute. Please adjust the configuration and make sure the key attribute are present on the object you are linking"
                        .FormatWith(ExternalLinkedApplicationName));
                return false;
            }

            // Convert.ToString turns null into an empty string, and ?.Value turns a missing
            // external value into null, so missing keys fall into the IsNullOrEmpty checks below.
            string galtenixKeyValue = Convert.ToString(galtenixItem.GetValue(key.GaltenixAttributeDefinition));
            string externalKeyValue = Convert.ToString(externalItem.GetElementValue(key.ExternalAttributeDefinition)?.Value);

            // The database side wins: when the external key is writable and the database key is
            // filled, the key goes outward even if the external item already has one. Example:
            // database "A7", external "B2", both writable, and the external item is set to "A7".
            if (!key.ExternalAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(galtenixKeyValue))
            {
                // duplicateDbItems is checked only when the database key is the source, and
                // duplicateExternalItems only in the other branch.
                if (duplicateDbItems != null && duplicateDbItems.Contains(galtenixItem))
                {
                    AskToSkip("The galteNix item {0} does not have a unique key value. Adjust the attribute configuration to use a key that is unique.".FormatWith(ExtractGaltenixLabel(galtenixItem)),
                        "An error occurred while writing key data. galteNix item has no unique key data");
                    return false;
                }

                // A null item list makes SyncElementData act on externalItem alone; && skips
                // CommitChanges when setting the value failed.
                return SyncElementData(galtenixItem, externalItem, null, AttributeConfigurationElementDirection.ToExternalApplication, key)
                       && externalItem.CommitChanges();
            }

            if (!key.GaltenixAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(externalKeyValue))
            {
                CheckIfItemIsEditable(galtenixItem, "Unable to write key data to galteNix. The configuration you are using needs write access to galteNix to link {0} an galteNix elements. Please use a different configuration or change the user priviliges."
                    .FormatWith(ExternalLinkedApplicationName));

                if (duplicateExternalItems != null && duplicateExternalItems.Contains(externalItem))
                {
                    AskToSkip("The {0} item '{1}' does not have a unique key value. Adjust the attribute configuration to use a key that is unique.".FormatWith(ExternalLinkedApplicationName, externalItem.Label),
                        "An error occurred while writing key data. {0} item has no unique key data".FormatWith(ExternalLinkedApplicationName));
                    return false;
                }

                // Save runs only after both the value was set and the external item was committed.
                return SyncElementData(galtenixItem, externalItem, null, AttributeConfigurationElementDirection.ToGaltenix, key)
                       && externalItem.CommitChanges() && Save(galtenixItem);
            }

            // Reached when neither side's key is both writable and filled; the abort message gives
            // each side's read-only flag and value.
            AskToSkip("All attributes are either read-only or the value is empty. Please ensure that you are using an attribute that is non-empty or unique from galteNix or {0} as key"
                    .FormatWith(ExternalLinkedApplicationName),
                ("Unable to write key attribute. All attributes are either read-only or does not contain a value." +
                 "\n{0} Attribute ReadOnly? {1} Value: {2}" +
                 "\ngalteNix Attribute ReadOnly? {3} Value: {4}").FormatWith(ExternalLinkedApplicationName, key.ExternalAttributeDefinition.IsReadOnly,
                    externalKeyValue, key.GaltenixAttributeDefinition.IsReadOnly, galtenixKeyValue));
            return false;
        }

        /// <summary>
        /// Shows the message with OK and Cancel: OK skips the item, Cancel aborts with the given
        /// exception message.
        /// </summary>
        private void AskToSkip(string message, string abortMessage)
        {
            // Any result other than Cancel returns, and the caller then skips the item.
            if (messageBoxService.Show(message, KeyDataCaption, MessageBoxButton.OKCancel, MessageBoxImage.Error) == MessageBoxResult.Cancel)
                throw new GaltenixException(abortMessage);
        }

        /// <summary>
        /// Moves one configured element in the given direction. To galteNix, several external items
        /// give one value: numbers are added up, other values must agree (a disagreement is reported
        /// and nothing is set). To the external side, every editable item gets the database value.
        /// </summary>
        private bool SyncElementData(TItem galtenixItem, IExternalItem externalItem, IEnumerable<IExternalItem> externalItems, AttributeConfigurationElementDirection direction, IAttributeConfigurationElement element, ISyncDataResultCollector resultBuilder = null)
        {
            // Materialised once because the list is enumerated again for the label, for the reads
            // and for the writes.
            IExternalItem[] items = externalItems?.ToArray();
            // A single item labels the messages; with only a list, its first item does; with
            // neither, the label is empty.
            IExternalItem labelItem = externalItem ?? items?.FirstOrDefault();
            string externalItemLabel = labelItem?.Label ?? string.Empty;

            if (!galtenixItem.IsValidFor(element.GaltenixAttributeDefinition))
            {
                throw new ApplicationException(
                    $"Could not find galteNix attribute: '{element.GaltenixAttributeLabel}' (id: '{element.GaltenixAttributeDefinition?.StringId ?? "null"}') on {ExtractGaltenixLabel(galtenixItem)}. Please correct the errors in the attribute configuration or use another.");
            }

            if (direction == AttributeConfigurationElementDirection.ToGaltenix)
            {
                try
                {
                    var request = new RequestType(element.GaltenixAttributeDefinition.AttributeType);
                    object value;
                    if (items == null)
                    {
                        value = externalItem.GetElementValue(element.ExternalAttributeDefinition, request).Value;
                    }
                    else if (element.GaltenixAttributeDefinition.AttributeType.DataType == AttributeDataType.Numeric)
                    {
                        // Null values count as zero, and an empty list sums to zero. Example: 2.5,
                        // null and 4 give 6.5.
                        value = items.Sum(i => Convert.ToDecimal(i.GetElementValue(element.ExternalAttributeDefinition, request).Value ?? 0m));
                    }
                    else
                    {
                        // Nulls become empty strings before comparing, so a null agrees with an
                        // empty value. Example: "Steel" and "Steel" give one value; "Steel" and
                        // null give two, and nothing is written. An empty list also gives a count
                        // other than one.
                        var distinct = items.Select(i => i.GetElementValue(element.ExternalAttributeDefinition, request).Value ?? string.Empty).Distinct().ToList();
                        if (distinct.Count != 1)
                        {
                            resultBuilder?.ReportElementaryResult(new DiscrepantValuesResult(element.GaltenixAttributeDefinition, element.ExternalAttributeDefinition));
                            return false;
                        }
                        value = distinct[0];
                    }

                    SetValue(galtenixItem, element, value);
                    return true;
                }
                catch (GaltenixException e)
                {
                    // The GaltenixException type is kept, now naming the external item, with the
                    // original as the inner exception.
                    throw new GaltenixException($"Unable to sync item '{externalItemLabel}' to galteNix. Detail: {e.Message}", e);
                }
                catch (Exception e)
                {
                    throw new ApplicationException(
                        $"{e.Message}. Unable to set value to galteNix from {ExternalLinkedApplicationName} item {externalItemLabel}. Attribute: {element}", e);
                }
            }

            if (direction == AttributeConfigurationElementDirection.ToExternalApplication)
            {
                try
                {
                    // The value is read once, paired with the database attribute's unit type, and
                    // given to every target item.
                    var value = new ElementValue(galtenixItem.GetValue(element.GaltenixAttributeDefinition), element.GaltenixAttributeDefinition.AttributeType.UnitType);
                    // All stops at the first item that is not editable or rejects the value,
                    // leaving later items unwritten; an empty list returns true without writing
                    // anything.
                    return (items ?? new[] { externalItem }).All(i => i.IsEditable && i.SetElementValue(value, element.ExternalAttributeDefinition, true, true));
                }
                catch (FormatException e)
                {
                    // Only a FormatException is rewrapped here; every other exception propagates
                    // unchanged.
                    throw new GaltenixException(
                        "Error during transfer of attribute: {0} This occured while setting value to {1} item '{2}' from galteNix. Message: '{3}'. Please correct the configuration and try again"
                            .FormatWith(element, ExternalLinkedApplicationName, externalItemLabel, e.Message), e);
                }
            }

            // Any other direction value writes nothing and still returns true.
            return true;
        }
    }
}
