/*
 * Synchronizes attribute values between a database item and one or more items in an external
 * application, driven by an attribute configuration of paired definitions, each with a direction.
 * SyncItemData may first write the key pair through WriteKeyData, then sends each configured pair
 * through SyncElementData, commits the external side and saves the database item only if something
 * was routed to it. Link and Unlink build on these calls to establish or break the key match, and
 * the ClearValues overloads empty the values each side received. GetLinkedItem finds the single
 * database item whose key equals the external item's key. Several failure paths show a message box
 * first: OK returns false, and Cancel throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Addins.OccurrenceSync.Model;
using Torvoza.Galtenix.Classes.Item;
using System.Windows;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Addins.Classes {

	/// <summary>
	/// Subclasses supply the application name used in messages and the way a key value is read from
	/// an external element; every other step is shared.
	/// </summary>
	public abstract class SyncManagerBase<TExternalElement, TDbItem>
		where TExternalElement : class, IExternalItem
		where TDbItem : DbItem
	{
		private readonly AttributeConfiguration config;

		public abstract string ExternalLinkedApplicationName { get; }
		/// <summary>
		/// GetLinkedItem uses this value as the equality operand of its database filter.
		/// </summary>
		public abstract Object GetElementKeyValue(TExternalElement externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition);
		public abstract string GetElementKeyValueAsString(TExternalElement externalElement, IExternalAttributeDefinition externalAttributeKeyDefinition);


		protected SyncManagerBase(AttributeConfiguration config)
		{
			this.config = config;
		}


		public AttributeConfiguration Configuration {
			get { return config; }
		}

		public void SyncItemData(DbItem galtenixItem, TExternalElement externalItem, bool updateGaltenix, bool newGaltenixItem, bool newExternalItem) {
			SyncItemData(galtenixItem, externalItem, (IEnumerable<TExternalElement>) null, updateGaltenix, newGaltenixItem, newExternalItem);
		}

		/// <summary>
		/// Pass either one external item or a collection, never both; with neither, the loop still
		/// runs, but with no external item attached to the call.
		/// </summary>
		public void SyncItemData(DbItem galtenixItem, TExternalElement externalItem, IEnumerable<TExternalElement> externalItems, bool updateGaltenix, bool newGaltenixItem, bool newExternalItem, ISyncResultCollector resultBuilder = null, IEnumerable<AttributeConfigurationElement> elementsToSync = null) {
			IEnumerable<AttributeConfigurationElement> elements = elementsToSync ?? config.Elements;

			if (externalItem != null && externalItems != null) {
				throw new InvalidOperationException("You can't synchronize both one to one and one to many. Use eiehter externalItems or externalItem parameter");
			}

			if (newGaltenixItem && newExternalItem) {
				throw new InvalidOperationException("Unable to sync item data with both newGaltenixItem and newExternalItem set true");
			}

			bool hasUpdatedGaltenix = false;
			// Materialized once so the key-writing step and the final commit walk the same items.
			IList<TExternalElement> externalItemsAsList = externalItems != null
				? (externalItems as IList<TExternalElement>) ?? externalItems.ToList()
				: new List<TExternalElement>();

			// For a new external item the key is written before any value, and a failed key write
			// ends the call with nothing synced. With a collection, Any stops at the first
			// failure, so items before it keep the key already written and committed by
			// WriteKeyData.
			if (newExternalItem) {
				if (externalItem != null)
				{
					// create/sync key attribute of the external item from the galteNix item
					if (!WriteKeyData(galtenixItem, externalItem)) return;
				} else {
					// create/sync key attribute of the external items from the galteNix item
					if (externalItemsAsList.Any(item => !WriteKeyData(galtenixItem, item))) return;
				}
			}

			// Forcing overrides the configured direction, but elements configured as None are
			// skipped first. For example, a ToExternalApplication element with a writable database
			// attribute becomes ToGaltenix for a new database item, and a read-only database
			// attribute is skipped instead.
			foreach (AttributeConfigurationElement element in elements) {
				AttributeConfigurationElementDirection direction = element.Direction;
				if (direction == AttributeConfigurationElementDirection.None) continue;
				// if we have a newGaltenixItem, we want to force syncing all values to galtenix (or ignore them if they are read-only)
				if (newGaltenixItem)
				{
					if (element.GaltenixAttributeDefinition.IsReadOnly)
						continue;
					direction = AttributeConfigurationElementDirection.ToGaltenix;
				}
				// if we have a newExternalItem, we want to force syncing all values to the external application
				if (newExternalItem)
				{
					if (element.ExternalAttributeDefinition != null && element.ExternalAttributeDefinition.IsReadOnly)
						continue;
					direction = AttributeConfigurationElementDirection.ToExternalApplication;
				}
				
				// This runs after the forcing, so with newGaltenixItem and updateGaltenix false
				// every element is skipped.
				if (direction == AttributeConfigurationElementDirection.ToGaltenix && !updateGaltenix)
					continue;

				// The flag is set whenever an element is routed to the database, even if its
				// transfer later reports false, so the save below still runs.
				if (direction == AttributeConfigurationElementDirection.ToGaltenix)
					hasUpdatedGaltenix = true;

				// transfer the value to the galteNix item (if toGaltenix) or the external item (if toExternalApplication)
				SyncElementData(galtenixItem, externalItem, externalItems, direction, element, resultBuilder);
			}

			// The external side is always committed, even when every element was skipped.
			if (externalItem != null) {
				externalItem.CommitChanges(true);
			}
			else {
				externalItemsAsList.ForEach(i => i.CommitChanges(true));
			}

			// Assume the galtenix item is saveable
			if (hasUpdatedGaltenix) {
				galtenixItem.Save();
			}
			
		}

		/// <summary>
		/// For a new external item, the key and external values are written first with no database
		/// updates. A second pass then pulls values into the database only when updateGaltenix is
		/// set.
		/// </summary>
		public void Link(DbItem galtenixItem, TExternalElement externalItem, bool updateGaltenix, bool newExternalItem, bool newGaltenixItem)
		{
			if (newExternalItem)
			{
				SyncItemData(galtenixItem, externalItem, false, false, true);
				if (updateGaltenix)
				{
					SyncItemData(galtenixItem, externalItem, true, newGaltenixItem, false);
				}
			}
			else
			{
				// Also fails if galtenix attribute doesn't have a value
				if (!WriteKeyData(galtenixItem, externalItem))
					return;

				// The key pair is written before the values, so when that fails, no other
				// attribute is touched.
				SyncItemData(galtenixItem, externalItem, updateGaltenix, newGaltenixItem, false);
			}
		}

		public void Unlink(DbItem galtenixItem, TExternalElement externalItem, bool updateGaltenix)
		{
			// The external side is cleared first: its key and every writable ToExternalApplication
			// value, committed by ClearValues.
			ClearValues(externalItem);
			if (updateGaltenix)
			{
				ClearValues(galtenixItem);
			}
			else
			{
				// Without a database update, only the key is touched, and only when the external
				// key is read-only and so could not be cleared above. Clearing the database key
				// then leaves the pair with no shared key value, and the database item needs write
				// access.
				if (config.KeyAttributeDefinition != null)
				{
					if (config.KeyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly)
					{
						if (!galtenixItem.IsEditable)
							throw new GaltenixException("You must have write access to galteNix to perform this operation");
						DbAttribute attribute = galtenixItem.GetAttribute(config.KeyAttributeDefinition.GaltenixAttributeDefinition);
						attribute.Value = null;
						galtenixItem.Save();
					}
				}
			}
		}

		// Clears the attribute pairs according to the given direction. Saves the modified galtenixItem
		public void ClearValues(DbItem galtenixItem, IEnumerable<AttributeConfigurationElement> elements) {
			// The check runs before any attribute changes, so a read-only item is left untouched.
			if (!galtenixItem.IsEditable)
				throw new GaltenixException("You must have write access to galteNix to perform this operation");

			foreach (AttributeConfigurationElement element in elements) {
				DbAttribute galtenixAttribute = galtenixItem.GetAttribute(element.GaltenixAttributeDefinition);
				// ToExternalApplication elements are left alone on the database side. None
				// elements are cleared only when the external side has no definition or is
				// read-only, and the database attribute is writable.
				switch (element.Direction) {
					case AttributeConfigurationElementDirection.None:
						// 'None' Elements can be readonly on a side so don't clear those values, or if both are 'None'
						// Clear galteNix attribute if this isn't the readonly value
						if (element.ExternalAttributeDefinition == null || element.ExternalAttributeDefinition.IsReadOnly) {
							if (!galtenixAttribute.Definition.IsReadOnly) {
								galtenixAttribute.Value = null;
							}
						}
						break;

					case AttributeConfigurationElementDirection.ToGaltenix:
						// Clear galteNix attribute if it's not readonly
						if (!galtenixAttribute.Definition.IsReadOnly) {
							galtenixAttribute.Value = null;
						}
						break;
				}
			}
			// The item is saved even when no attribute was changed.
			galtenixItem.Save();
		}
		
		public virtual void ClearValues(DbItem galtenixItem) {
			ClearValues(galtenixItem, Configuration.Elements);
		}

		public void ClearValues(TExternalElement externalElement) {
			// The key is cleared and committed on its own before the other values are cleared and
			// committed.
			ClearKeyValue(externalElement);
			foreach (AttributeConfigurationElement element in config.Elements) {
				if (element.Direction != AttributeConfigurationElementDirection.ToExternalApplication)
					continue;
				
				if (element.ExternalAttributeDefinition == null)
					continue;

				if (element.ExternalAttributeDefinition.IsReadOnly)
					continue;

				externalElement.SetElementValue(null, element.ExternalAttributeDefinition);
			}
			externalElement.CommitChanges(true);
		}

		public void ClearKeyValue(TExternalElement externalElement) {
			AttributeConfigurationElement element = config.KeyAttributeDefinition;
			// A read-only or missing external key definition leaves the element untouched, with no
			// commit.
			if (element.ExternalAttributeDefinition != null && !element.ExternalAttributeDefinition.IsReadOnly)
			{
				externalElement.SetElementValue(null, element.ExternalAttributeDefinition);
				externalElement.CommitChanges(true);
			}
		}

		// This is called on linking or syncing items from galteNix, for a new internal Item. OR when syncing to an external item with a new key
		public bool WriteKeyData(DbItem galtenixItem, TExternalElement externalItem, SyncMatchResultBase<TExternalElement, TDbItem> matchResult = null)
		{
			// The key is copied toward whichever side can take it. The database value wins when
			// the external key is writable and the database value is not empty. Otherwise the
			// external value is used when the database key is writable and the external value is
			// not empty. For example, an empty database key and an external key R7 with a writable
			// database attribute give the database item R7.
			AttributeConfigurationElement element = config.KeyAttributeDefinition;

			DbAttribute keyAttribute = galtenixItem.GetAttribute(element.GaltenixAttributeDefinition);
			object keyValueInExternalApplication = externalItem.GetElementValue(element.ExternalAttributeDefinition);

			if (keyAttribute == null) {
				throw new GaltenixException("An error occurred while writing key data. Unable to get the galtenix key attribute. Please adjust the configuration");
			}

			// The missing-attribute check runs after the external value has already been read.
			if (!externalItem.ElementHasParam(element.ExternalAttributeDefinition)) {
				MessageBoxResult result = MessageBox.Show("The {0} item '{1}' did not have an attribute called '{2}'. Please use a configuration that uses a key that is valid for your category or adjust you configuration.".FormatWith(ExternalLinkedApplicationName, externalItem.Label, element.ExternalAttributeDefinition.Label), "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error);
				if (result == MessageBoxResult.Cancel) throw new GaltenixException("An error occurred while writing key data. Unable to get the {0} key attribute. Please adjust the configuration and make sure the key attribute are present on the object you are linking".FormatWith(ExternalLinkedApplicationName));
				return false;
			}

			string keyValueInGaltenix = keyAttribute.StrValue;
			string keyValueInExternalApplicationAsString = keyValueInExternalApplication == null
				? string.Empty
				: keyValueInExternalApplication.ToString();

			// This branch is tried first, so when both sides hold a value and the external key is
			// writable, the database key overwrites the external one.
			if (!element.ExternalAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(keyValueInGaltenix))
			{
				// Unique key conflict?
				if (matchResult != null && matchResult.DuplicateGaltenix.Contains(galtenixItem))
				{
					MessageBoxResult result = MessageBox.Show("The galteNix item does not have a unique key value. Adjust the attribute configuration to use a key that is unique.", "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error);
					if (result == MessageBoxResult.Cancel) throw new GaltenixException("An error occurred while writing key data. galteNix item has no unique key data");
					return false;
				}
				
				// write galteNix value to external app, overwriting externalItem's key
				if (SyncElementData(galtenixItem, externalItem, null, AttributeConfigurationElementDirection.ToExternalApplication, config.KeyAttributeDefinition)) {
					return externalItem.CommitChanges(true, true);
				}
				else {
					return false;
				}
			}
			else if (
				!element.GaltenixAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(keyValueInExternalApplicationAsString)
			) {
				if (!galtenixItem.IsEditable) throw new GaltenixException(
					"Unable to write key data to galteNix. The configuration you are using needs write access to galteNix to link {0} an galteNix elements. Please use a different configuration or change the user priviliges.".FormatWith(ExternalLinkedApplicationName)
				);
				if (matchResult != null && matchResult.DuplicateExternalApplication.Contains(externalItem))
				{
					MessageBoxResult result =
						MessageBox.Show(
							"The {0} item '{1}' does not have a unique key value. Adjust the attribute configuration to use a key that is unique.".FormatWith(ExternalLinkedApplicationName, externalItem.Label),
							"An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error);
					if (result == MessageBoxResult.Cancel)
						throw new GaltenixException("An error occurred while writing key data. {0} item has no unique key data".FormatWith(ExternalLinkedApplicationName));
					return false;
				}
				
				// write external value to galteNix, overwriting galtenixItem's key
				if (SyncElementData(galtenixItem, externalItem, null, AttributeConfigurationElementDirection.ToGaltenix, config.KeyAttributeDefinition)) {
					// The && stops at a failed commit, so the database item is saved only after
					// the external commit succeeds.
					return (externalItem.CommitChanges(true, true) && galtenixItem.Save());
				}
				else {
					return false;
				}
			} else {
				// Reached when neither side is both writable and holding a value. OK returns
				// false, and Cancel throws with both read-only flags and values for diagnosis.
				MessageBoxResult result = MessageBox.Show("All attributes are either read-only or the value is empty. Please ensure that you are using an attribute that is non-empty or unique from galteNix or {0} as key".FormatWith(ExternalLinkedApplicationName),
					"An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error);
				if (result == MessageBoxResult.Cancel) throw new GaltenixException("Unable to write key attribute. All attributes are either read-only or does not contain a value.\n{0} Attribute ReadOnly? {1} Value: {2}\ngalteNix Attribute ReadOnly? {3} Value: {4}"
					.FormatWith(ExternalLinkedApplicationName, element.ExternalAttributeDefinition.IsReadOnly, keyValueInExternalApplicationAsString, element.GaltenixAttributeDefinition.IsReadOnly, keyValueInGaltenix));
				return false;
			}
		}

		public TItem GetLinkedItem<TItem>(TExternalElement externalItem, DbItemBuilder<TItem> builder) where TItem: DbItem, new()
		{
			// Returns null in every case that cannot lead to a single match: no configuration, no
			// external key definition, or a key value that the filter cannot accept.
			if (config == null) return null;
			if (config.KeyAttributeDefinition == null || config.KeyAttributeDefinition.ExternalAttributeDefinition == null) return null;

			DbFilterAttribute filter = new DbFilterAttribute(config.KeyAttributeDefinition.GaltenixAttributeDefinition) {Operator = "="};

			object keyValue = GetElementKeyValue(externalItem, config.KeyAttributeDefinition.ExternalAttributeDefinition);

			if (!filter.CanAssignValue(keyValue)) {
				return null;
			}
			else {
				filter.Value = keyValue;
			}

			// AllGaltenixAttributes may return a shared list, in which case AddRangeUnique would
			// extend the configuration's own list.
			List<DbAttributeDefinition> builderAttributeDefinitions = config.AllGaltenixAttributes;
			builderAttributeDefinitions.AddRangeUnique(builder.GetDefaultAttributeDefinitions());

			IList<TItem> items = builder.GetItems(builderAttributeDefinitions, new List<DbFilterAttribute> { filter });

			// Both zero matches and several matches return null, so a key shared by several
			// database items never links.
			if (items.Count != 1) return null;

			return items.First();
		}



		/// <summary>
		/// Synchronizes an attribute from on item to the other.
		/// </summary>
		/// <param name="galtenixItem">The galteNix item - will only be updated if the attribute value is set</param>
		/// <param name="externalItem">The external item - will only be updated if the attribute value is set</param>
		/// <param name="direction">The direction of the transfer - to or from galtenix</param>
		/// <param name="element">The attribute pair used for the transfer</param>
		/// <returns>True if the transfer was successful and the items was updated</returns>
		private bool SyncElementData(DbItem galtenixItem, TExternalElement externalItem, IEnumerable<TExternalElement> externalItems, AttributeConfigurationElementDirection direction, AttributeConfigurationElement element, ISyncResultCollector resultBuilder = null)
		{
			TExternalElement[] externalItemsArray = null;
			string externalName = string.Empty;
			if (externalItem != null) {
				externalName = externalItem.Label;
			}

			// With a collection, the single external item is replaced by the first in the
			// collection, which is used only for its label in messages.
			if (externalItems != null) {
				externalItemsArray = externalItems as TExternalElement[] ?? externalItems.ToArray();
				externalItem = externalItemsArray.FirstOrDefault();
				if (externalItem != null) {
					externalName = externalItem.Label;
				}
			}

			// Get galteNix attribute
			DbAttribute galtenixAttribute = galtenixItem.GetAttribute(element.GaltenixAttributeDefinition);
			// This check runs before the try blocks, so the exception reaches the caller
			// unwrapped.
			if (galtenixAttribute == null) {
				throw new ApplicationException(string.Format("Could not find galteNix attribute: '{0}' (id: '{1}'). Please correct the errors in the attribute configuration or use another.",
					element.GaltenixAttributeLabel,
					element.GaltenixAttributeDefinition != null ? element.GaltenixAttributeDefinition.StringId : "null"
				));
			}

			bool transfered = true;

			if (direction == AttributeConfigurationElementDirection.ToGaltenix) {
				// Sync FROM external FOR galteNix
				try {
					object externalElementValue;
					if (externalItems != null) {
						if (element.GaltenixAttributeDefinition.AttributeType.UnitType == AttributeUnitType.Area) {
							// Area values from several elements are summed. For example, 12.5 and
							// 7.5 give 20. Each value is converted to decimal, a null counting as
							// zero.
							externalElementValue = externalItemsArray.Sum(e => Convert.ToDecimal(e.GetElementValue(element.ExternalAttributeDefinition)));
						} else {
							// All items must agree: exactly one distinct value is assigned. Values
							// A, B, A give two distinct values, so a joined text is built and a
							// discrepancy is reported, but transfered becomes false and nothing is
							// assigned. An empty collection also lands here, with zero distinct
							// values.
							var models = externalItemsArray.Select(e => e.GetElementValue(element.ExternalAttributeDefinition)).Distinct().ToList();
							if (models.Count != 1) {
								string separator = string.Empty;
								externalElementValue = models.Aggregate(string.Empty, (s, v) => {
									string joined = s.ConcatWith(separator, (v ?? string.Empty).ToString());
									separator = ", ";
									return joined;
								});
								if (resultBuilder != null) resultBuilder.ReportElementaryResult(new DiscrepantValuesResultCollector(element.GaltenixAttributeDefinition, element.ExternalAttributeDefinition));
								transfered = false;
							} else {
								externalElementValue = models.Single();
							}
						}

					} else {
						externalElementValue = externalItem.GetElementValue(element.ExternalAttributeDefinition);
					}
					// A value the attribute cannot accept is not assigned and makes the result
					// false, without an exception.
					if (transfered && galtenixAttribute.CanAssignValue(externalElementValue)) {
						galtenixAttribute.Value = externalElementValue;
					}
					else {
						transfered = false;
					}
				}
				catch (Exception e) {
					// Database and application exceptions keep their type with the item label
					// added; any other exception is wrapped as an application exception that also
					// names the element.
					if (e is GaltenixException) throw new GaltenixException("Unable to sync item '{0}' to galteNix. Detail: {1}".FormatWith(externalName, e.Message), e);
					if (e is ApplicationException) throw new ApplicationException("Unable to sync item '{0}' to galteNix. Detail: {1}".FormatWith(externalName, e.Message), e);
					throw new ApplicationException("{0}. Unable to set value to galteNix from {1} item {2}. Attribute: {3}".FormatWith(
						e.Message,
						ExternalLinkedApplicationName,
						externalName,
						element),
						e
					);
				}
			}
			else if (direction == AttributeConfigurationElementDirection.ToExternalApplication) {
				// Sync FROM galteNix FOR external
				try {
					if (externalItems != null) {
						// All stops at the first item whose write returns false, so later items in
						// the collection are not written.
						transfered = externalItemsArray.All(item => item.SetElementValue(galtenixAttribute.Value, element.ExternalAttributeDefinition));
					}
					else {
						transfered = externalItem.SetElementValue(galtenixAttribute.Value, element.ExternalAttributeDefinition);
					}
				}
				catch (FormatException e) {
					throw new GaltenixException(
						("Error during transfer of attribute: {0}\r\n" +
						"This occured while setting value to {1} item '{2}' from galteNix.\r\n" +
						"Message: '{3}'.\r\n" +
						"This is most likely due to an error in the configuration e.g. that you are trying to transfer a text from galtenix to an number parameter in galtenix. \r\n" +
						"Please correct the configuration and try again").FormatWith(
						element,
						ExternalLinkedApplicationName,
						externalName,
						e.Message),
						e);
				}
			}
			// A None direction falls through both branches and returns true without touching
			// either item.
			return transfered;
		}
	}
}
