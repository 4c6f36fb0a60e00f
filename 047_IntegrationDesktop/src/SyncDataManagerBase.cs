/*
 * Links, synchronizes, clears and unlinks attribute values between a database item and one or more
 * external items, following the elements of the attribute configuration. Link and the short
 * SyncItemData overload both lead into the full SyncItemData. That method writes key data for new
 * items, picks a direction for each element and hands it to SyncElementData, commits editable
 * external items, and saves the database item only when a sync may have changed it. Unlink and the
 * ClearValues overloads undo this, always clearing the external side before the database side.
 * Every method reads the shared Configuration and the preserved collections, and subclasses supply
 * Save and the editability check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.WPF.Services;
using Integration.Concepts;
using Integration.Concepts.Model;
using Integration.Concepts.Syncing;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
    using Frontend.Infrastructure;
    using Frontend.Infrastructure.DI;
using Integration.Concepts.Import;
using Language = Languages.Language;
using GaltenixException = Frontend.Infrastructure.GaltenixException;
using Units = Infrastructure.Units;

namespace Integration.Desktop
{
    public abstract partial class SyncDataManagerBase<TItem> : ISyncDataManager<TItem>, ICanWriteKeyData<TItem> where TItem : IParametricItem
    {
        private readonly IMessageBoxService messageBoxService;

        /// <summary>
        /// Name of the linked external application; it is placed into the error message for a
        /// number that is too high.
        /// </summary>
        public abstract string ExternalLinkedApplicationName { get; }

        /// <summary>
        /// Persists the database item and reports success; SyncItemData returns this result as its
        /// own.
        /// </summary>
        protected abstract bool Save(TItem item);
        /// <summary>
        /// Must throw with the given message when the item may not be written; ClearValues and
        /// Unlink call it before they change anything on the database item.
        /// </summary>
        protected abstract void CheckIfItemIsEditable(TItem item, string errorMessageIfNot);

        protected SyncDataManagerBase(IAttributeConfiguration config, IEnumerable<string> preservedAttributes, IMessageBoxService messageBoxService, IEnumerable<IExternalAttributeDefinition> preservedExternalAttributes)
        {
            this.messageBoxService = messageBoxService;
            Configuration = config;
            PreservedAttributes = preservedAttributes.AsList();
            PreservedExternalAttributes = preservedExternalAttributes.AsList();
        }

        protected IAttributeConfiguration Configuration { get; }
        /// <summary>
        /// String ids of database attributes that clearing skips for ToGaltenix elements, matched
        /// against GaltenixAttributeDefinition.StringId.
        /// </summary>
        protected IReadOnlyCollection<string> PreservedAttributes { get; set; }
        /// <summary>
        /// External attribute definitions that clearing skips for ToExternalApplication elements,
        /// matched with Contains, so by the equality of the definitions.
        /// </summary>
        protected IReadOnlyCollection<IExternalAttributeDefinition> PreservedExternalAttributes { get; set; }

        /// <summary>
        /// Clears the configured key on the external item and commits at once, but only when an
        /// external key definition exists and is writable; otherwise the external item is left as
        /// is.
        /// </summary>
        public virtual void ClearKeyValue(IExternalItem externalElement)
        {
            var elementAttributeDefinition = Configuration.KeyAttributeDefinition;
            if (elementAttributeDefinition.ExternalAttributeDefinition != null && !elementAttributeDefinition.ExternalAttributeDefinition.IsReadOnly)
            {
                externalElement.SetElementValue(new ElementValue(null), elementAttributeDefinition.ExternalAttributeDefinition, true, true);
                externalElement.CommitChanges();
            }
        }

        /// <summary>
        /// Clears the database side of the given elements and then saves. The editability check
        /// runs first, so a read-only item throws before any value changes. Elements without a
        /// database definition, and ToExternalApplication elements, are left alone.
        /// </summary>
        public void ClearValues(TItem galtenixItem, IEnumerable<IAttributeConfigurationElement> elements)
        {
            CheckIfItemIsEditable(galtenixItem, Language.GetLang("LANG_OPERATION_REQUIRES_WRITE_ACCESS"));
            foreach (IAttributeConfigurationElement element in elements)
            {
                if (element.GaltenixAttributeDefinition != null)
                {
                    if (element.Direction == AttributeConfigurationElementDirection.Key)
                    {
                        // A writable external key is kept on the external side, so the database
                        // key stays. Only when the external key is missing or read-only is the
                        // database key attribute cleared, and then only if that attribute is
                        // itself writable.
                        if (element.ExternalAttributeDefinition != null && !element.ExternalAttributeDefinition.IsReadOnly)
                            continue;
                        if (!element.GaltenixAttributeDefinition.IsReadOnly)
                            galtenixItem.SetValue(element.GaltenixAttributeDefinition, null);
                    }
                    else if (element.Direction == AttributeConfigurationElementDirection.ToGaltenix)
                    {
                        // Non-preserved ToGaltenix values are cleared by passing null through
                        // SetValue, so the converter, validator or CanSetValue rules apply to a
                        // clear just as they do to a sync.
                        if (!this.PreservedAttributes.Contains(element.GaltenixAttributeDefinition.StringId))
                        {
                            this.SetValue(galtenixItem, element, null);
                        }
                    }
                }
            }
            Save(galtenixItem);
        }

        /// <summary>
        /// Clears the external side in three steps: the key first (ClearKeyValue commits on its
        /// own), then every writable, non-preserved ToExternalApplication element, then a second
        /// commit for those values.
        /// </summary>
        public void ClearValues(IExternalItem externalElement)
        {
            ClearKeyValue(externalElement);
            foreach (var element in Configuration.Elements)
                if (element.Direction == AttributeConfigurationElementDirection.ToExternalApplication &&
                    element.ExternalAttributeDefinition != null &&
                    !element.ExternalAttributeDefinition.IsReadOnly &&
                    !this.PreservedExternalAttributes.Contains(element.ExternalAttributeDefinition))
                {
                    externalElement.SetElementValue(new ElementValue(null), element.ExternalAttributeDefinition, true, true);
                }
            externalElement.CommitChanges();
        }

        /// <summary>
        /// Clears the database side for every configured element.
        /// </summary>
        public virtual void ClearValues(TItem galtenixItem)
        {
            ClearValues(galtenixItem, Configuration.Elements);
        }

        /// <summary>
        /// For a new external item, the database values are pushed to it first. For an existing
        /// external item, key data is written first and a normal sync with the caller's flags
        /// follows.
        /// </summary>
        public bool Link(TItem galtenixItem, IExternalItem externalItem, bool updateGaltenix, bool newExternalItem,
            bool newGaltenixItem)
        {
            if (newExternalItem)
            {
                // Passed as newGaltenixItem; it has to be false here because SyncItemData throws
                // when newGaltenixItem and newExternalItem are both true.
                const bool OVERRIDE_ALL = false;
                bool linkedAttributesSynced = SyncItemData(
                    galtenixItem, externalItem,
                    false,
                    OVERRIDE_ALL, true);

                // Short-circuit: the second pass, which may write to the database item, runs only
                // if the first pass succeeded and updateGaltenix is set. The first pass passes
                // newExternalItem as true, so every writable element is pushed to the new external
                // item.
                return linkedAttributesSynced &&
                       (!updateGaltenix || SyncItemData(galtenixItem, externalItem, updateGaltenix, newGaltenixItem, false));
            }
            else
            {
                // The full sync with the caller's flags runs only when WriteKeyData reports true.
                bool keyDataSynced = WriteKeyData(galtenixItem, externalItem, null, null);
                return !keyDataSynced || SyncItemData(galtenixItem, externalItem, updateGaltenix, newGaltenixItem, false);
            }
        }

        /// <summary>
        /// One-to-one overload: it passes no external item list, so the full overload works with
        /// externalItem alone.
        /// </summary>
        public bool SyncItemData(TItem galtenixItem, IExternalItem externalItem, bool updateGaltenix, bool newGaltenixItem,
            bool newExternalItem)
        {
            return SyncItemData(galtenixItem, externalItem, null, updateGaltenix, newGaltenixItem, newExternalItem);
        }

        /// <summary>
        /// Describes the data type, precision and unit a caller wants a value in, taken from a
        /// database attribute type.
        /// </summary>
        public class RequestType : IGetElementValueRequestType
        {
            private readonly Units.UnitTypes requestUnitType;

            public RequestType(AttributeType forType)
            {
                RequestDataType = forType.DataType;
                this.requestUnitType = forType.UnitType;
                // Precision is set only for Decimal storage; for any other storage type it stays
                // null.
                if (forType.StorageType == AttributeStorageType.Decimal)
                {
                    Precision = forType.DecimalPrecision;
                }
            }

            public AttributeDataType RequestDataType { get; }

            public int? Precision { get; }

            /// <summary>
            /// An Undefined unit on an Area or Length type is replaced by the user's current area
            /// or length unit, and stays Undefined if no unit preferences are available. For other
            /// types the stored unit is returned unchanged.
            /// </summary>
            public Units.UnitTypes RequestUnitType
            {
                get
                {
                    if (this.requestUnitType == Units.UnitTypes.Undefined &&
                        this.RequestDataType == AttributeDataType.Area)
                    {
                        return this.UnitPreferences?.GetCurrentAreaUnitType() ?? Units.UnitTypes.Undefined;
                    }
                    if (this.requestUnitType == Units.UnitTypes.Undefined &&
                        this.RequestDataType == AttributeDataType.Length)
                    {
                        return this.UnitPreferences?.GetCurrentLengthUnitType() ?? Units.UnitTypes.Undefined;
                    }
                    return this.requestUnitType;
                }
            }

            /// <summary>
            /// Resolved from the container on each read rather than stored in the instance.
            /// </summary>
            private IUnitPreferences UnitPreferences => Container.Instance.Get<IUnitPreferences>(true);
        }

        /// <summary>
        /// Full sync with either one external item or a list, never both. elementsToSync narrows
        /// the elements to sync; null means all configured elements.
        /// </summary>
        public virtual bool SyncItemData(TItem galtenixItem, IExternalItem externalItem, IEnumerable<IExternalItem> externalItems, bool updateGaltenix,
            bool newGaltenixItem, bool newExternalItem, ISyncDataResultCollector resultBuilder = null, IEnumerable<IAttributeConfigurationElement> elementsToSync = null)
        {
            var elementsOrAllConfigured = elementsToSync ?? Configuration.Elements;
            if (externalItem != null && externalItems != null)
            {
                throw new InvalidOperationException("You can't synchronize both one to one and one to many. Use either externalItems or externalItem parameter");
            }
            if (newGaltenixItem && newExternalItem)
            {
                throw new InvalidOperationException("Unable to sync item data with both newGaltenixItem and newExternalItem set true");
            }

            var shouldSave = false;
            // Normalizes the list: an existing IList is used as is, any other sequence is
            // materialized once, and null becomes an empty list, so the Any and commit steps below
            // need no null checks.
            IList<IExternalItem> allExternalItems = externalItems as IList<IExternalItem> ?? externalItems?.ToList() ?? new List<IExternalItem>();
            
            // For a new item on either side, the key link is written first, and a failure returns
            // false before any attribute syncs. With a list, Any stops at the first item whose key
            // write fails, so later items get no key written.
            if (newExternalItem || newGaltenixItem)
            {
                if (externalItem != null)
                {
                    if (!WriteKeyData(galtenixItem, externalItem, null, null))
                        return false;
                }
                else if(allExternalItems.Any(item => !WriteKeyData(galtenixItem, item, null, null)))
                    return false;
            }
            
            foreach (IAttributeConfigurationElement element in elementsOrAllConfigured)
            {
                var directionToSync = element.Direction;
                // Key elements are handled by WriteKeyData and not by this loop.
                if (directionToSync == AttributeConfigurationElementDirection.Key)
                    continue;

                // We want to link with existing parameters with value but synchronize with no direciton  
				if (newGaltenixItem && directionToSync == AttributeConfigurationElementDirection.ToExternalApplication 
                    && !element.GaltenixAttributeDefinition.IsReadOnly 
                    && externalItem != null)
				{
					var externalItemValue = externalItem.GetElementValue(element.ExternalAttributeDefinition)?.Value;
					// A value counts only if it is non-null and its string form is non-empty; then
					// the existing external value wins and the element is handled as
					// ToGaltenix instead of pushing the database value over it.
					var shouldOverrideDirection = externalItemValue != null &&
					                              !string.IsNullOrEmpty(externalItem.GetElementValue(element.ExternalAttributeDefinition).StringValue);
					if (shouldOverrideDirection)
					{
						directionToSync = AttributeConfigurationElementDirection.ToGaltenix;
					}
                }
                // A new external item forces each element to push to it. Elements whose external
                // definition is read-only are skipped entirely. For example, a ToGaltenix element
                // becomes ToExternalApplication here.
                if (newExternalItem)
                {
                    if (element.ExternalAttributeDefinition != null && element.ExternalAttributeDefinition.IsReadOnly)
                        continue;
                    directionToSync = AttributeConfigurationElementDirection.ToExternalApplication;
                }

                // ToGaltenix elements run only when updateGaltenix is set, since
                // they may write to the database item; other directions always run.
                if (directionToSync != AttributeConfigurationElementDirection.ToGaltenix || updateGaltenix)
                {
                    // Only a ToGaltenix sync can change the database item, so only
                    // it makes a save needed. If no element sets this, the method returns true
                    // without saving.
                    if (directionToSync == AttributeConfigurationElementDirection.ToGaltenix)
                        shouldSave = true;
					
                    // SyncElementData receives the possibly overridden direction, not
                    // element.Direction.
                    SyncElementData(galtenixItem, externalItem, externalItems, directionToSync, element, resultBuilder);
                }
            }
            // A single editable external item is committed; otherwise the editable items in the
            // list are committed. With a single non-editable item the list is empty, so nothing is
            // committed.
            if (externalItem?.IsEditable == true)
            {
                externalItem.CommitChanges();
            }
            else
            {
                allExternalItems.Where(i => i.IsEditable).ForEach(i => i.CommitChanges());
            }
            // Save runs only when a ToGaltenix element was synced, and its result then becomes the
            // method's result.
            return !shouldSave || Save(galtenixItem);
        }

        /// <summary>
        /// Unlinks by clearing the external side first, then either the whole database side or only
        /// its key.
        /// </summary>
        public void Unlink(TItem galtenixItem, IExternalItem externalItem, bool updateGaltenix)
        {
            ClearValues(externalItem);
            if (updateGaltenix)
            {
                ClearValues(galtenixItem);
            }
            else if (Configuration.KeyAttributeDefinition != null && Configuration.KeyAttributeDefinition.ExternalAttributeDefinition?.IsReadOnly != false)
            {
                // Reached without updateGaltenix when a key is configured and its external
                // definition is null or read-only, since ?.IsReadOnly != false is true in both
                // cases. A writable external key was already cleared by ClearValues(externalItem),
                // so in that case the database item is not touched.
                CheckIfItemIsEditable(galtenixItem, Language.GetLang("LANG_OPERATION_REQUIRES_WRITE_ACCESS"));
                galtenixItem.SetValue(Configuration.KeyAttributeDefinition.GaltenixAttributeDefinition, null);
                Save(galtenixItem);
            }
        }

        /// <summary>
        /// Rejects whole numbers above 9999999999 for attributes with Int or Decimal storage. Null
        /// values, other storage types and values whose string form does not parse as a long pass
        /// without a check. For example, 12345678901 throws, while "12.5" does not parse and
        /// passes.
        /// </summary>
        private void ThrowIfLengthTooLongForDatabase(IAttributeConfigurationElement element, object valueToSet)
        {
            if (valueToSet == null)
            {
                return;
            }

			var storageType = element.GaltenixAttributeDefinition.AttributeType.StorageType;
            if (storageType != AttributeStorageType.Int && storageType != AttributeStorageType.Decimal)
            {
                return;
            }

            if (!long.TryParse(valueToSet.ToString(), out long numberValue))
            {
                return;
            }
            
            if (numberValue > 9999999999) 
            {
                throw new GaltenixException(Language.GetLang("LANG_COULD_NOT_SYNC_PARAMETER_SINCE_NUMBER_VALUE_WAS_TOO_HIGH", ExternalLinkedApplicationName, element.ExternalAttributeLabel, element.GaltenixAttributeLabel, numberValue, element.GaltenixAttributeDefinition.AttributeType.UnitType));
            }
        }

        /// <summary>
        /// Builds a readable label for a database item, and the first matching type check wins. A
        /// generic parametric item lists its key attributes as "Label: value" joined by commas,
        /// using the string id when the label is null. Any other item uses ToString.
        /// </summary>
        private string ExtractGaltenixLabel(TItem galtenixItem)
        {
            // This shouldn't be Domain, but Integration manipulation of database items.
            // Would be better to have an interface letting us implement these labels for different domain types.
            if (galtenixItem is Room room)
            {
                return $"Room: {room.FunctionNumberAndName} {room.Number} (id: {room.Id})";
            }

            if (galtenixItem is Article article)
            {
                return $"Item: {article.Label} (id: {article.Id})";
            }

            if (galtenixItem is Occurrence occurrence)
            {
                return $"Occurrence: {occurrence.Label} {occurrence.ClassificationNumber} (id: {occurrence.Id})";
            }

            if (galtenixItem is RoomTemplate template)
            {
                return $"Room Template: {template.FunctionNumberAndName} (id: {template.Id})";
            }

            if (galtenixItem is DbParametricItem item)
            {
                var attributeStrings = item.Attributes.Where(a => a.Definition.IsKey()).Select(a => $"{a.Definition.Label ?? a.Definition.StringId}: {a.Value}");
                var keyAttributes = string.Join(", ", attributeStrings);
                
                return $"{galtenixItem}: {keyAttributes}";
            }

            return galtenixItem.ToString();
        }

        /// <summary>
        /// Writes one value to the database item and returns the value that was actually set.
        /// </summary>
        private object SetValue(TItem galtenixItem, IAttributeConfigurationElement element, object valueToSet)
        {
            // With an import attribute, the value is converted, then validated against the item,
            // and the validated value is set on the import attribute's own definition. A failure
            // in either step throws with its error message. This path skips the CanSetValue and
            // number-size checks.
            if (element.GaltenixImportAttribute.HasValue)
            {
                var importAttribute = element.GaltenixImportAttribute.Value;
                    
                ValidationResult convertResult = importAttribute.Converter.Convert(valueToSet);

                if (!convertResult.IsValid)
                {
                    throw new GaltenixException(Language.GetLang("LANG_CONVERT_ERROR") + ": " + convertResult.Error.ErrorMessage);
                }
                ValidationResult validationResult = importAttribute.Validator.Validate(convertResult.Value, galtenixItem);
                if (!validationResult.IsValid)
                {
                    throw new GaltenixException(Language.GetLang("LANG_VALIDATION_ERROR") + ": " + validationResult.Error.ErrorMessage);
                }
                valueToSet = validationResult.Value;
                galtenixItem.SetValue(importAttribute.AttributeDefinition, valueToSet);
            }
            else if (galtenixItem.CanSetValue(element.GaltenixAttributeDefinition, valueToSet))
            {
                // Reached only when CanSetValue allows the value; otherwise nothing is set and the
                // input value is still returned.
                this.ThrowIfLengthTooLongForDatabase(element, valueToSet);
                galtenixItem.SetValue(element.GaltenixAttributeDefinition, valueToSet);
            }

            return valueToSet;
        }
    }
}
