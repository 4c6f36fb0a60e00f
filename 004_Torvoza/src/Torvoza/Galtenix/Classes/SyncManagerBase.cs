using Torvoza.Galtenix.Classes.Item;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Provides a base class for sync managers, independent on linked application.
    /// </summary>
    /// <typeparam name="TSyncMatchResult"></typeparam>
    /// <typeparam name="TLinkedItem"></typeparam>
    /// <typeparam name="TExternalElement"></typeparam>
    public abstract class SyncManagerBase<TSyncMatchResult, TLinkedItem, TExternalElement>
        where TSyncMatchResult : SyncMatchResultBase<TLinkedItem, TExternalElement>, new()
        where TLinkedItem : LinkedItemBase<TExternalElement>, new()
        where TExternalElement : class, IExternalItem
    {
        /// <summary>
        /// Attribute configuration
        /// </summary>
        readonly AttributeConfiguration config;

        /// <summary>
        /// Initializes a new instance of the <see cref="SyncManagerBase{TSyncMatchResult,TLinkedItem,TExternalElement}"/> class. 
        /// </summary>
        /// <param name="config">Attribute configuration</param>
        protected SyncManagerBase(AttributeConfiguration config)
        {
            this.config = config;
        } // constructor

        /// <summary>
        /// External linked application name (l: "Navisworks")
        /// </summary>
        public abstract string ExternalLinkedApplicationName { get; }

        /// <summary>
        /// Gets the value of a given external application element (e.g. an Elemen of Navisworks) and key definition.
        /// Uses GetElement(Property)Value on the external element.
        /// </summary>
        /// <param name="externalElement">External application element (e.g. an Elemen of Navisworks)</param>
        /// <param name="externalAttributeKeyDefinition">The key definition.</param>
        /// <returns>value</returns>
        public abstract object GetElementKeyValue(TExternalElement externalElement,
                                                  IExternalAttributeDefinition externalAttributeKeyDefinition);

        /// <summary>
        /// Gets the value as string of a given external application element (e.g. an Elemen of Navisworks) and key definition.
        /// Uses GetElement(Property)ValueAsString on the external element.
        /// </summary>
        /// <param name="externalElement">External application element (e.g. an Elemen of Navisworks)</param>
        /// <param name="externalAttributeKeyDefinition">The key definition.</param>
        /// <returns>value</returns>
        public abstract string GetElementKeyValueAsString(TExternalElement externalElement,
                                                          IExternalAttributeDefinition externalAttributeKeyDefinition);
        /// <summary>
        /// Gets the used attribute configuration
        /// </summary>
        public AttributeConfiguration Configuration { get { return config; } }

        /// <summary>
        /// Syncs the item data between galteNix and and External Linked application elements
        /// </summary>
        /// <param name="galtenixItem">The item to be linked from galteNix.</param>
        /// <param name="externalItem">The element to be linked from Navisworks.</param>
        /// <param name="updateGaltenix">if set to <c>true</c> [update galtenix].</param>
        /// <param name="newGaltenixItem">if set to <c>true</c> [new galteNix item].</param>
        /// <param name="newExternalItem">if set to <c>true</c> [new external item].</param>
        /// <exception cref="System.ApplicationException">
        /// </exception>
        /// <exception cref="GaltenixException"></exception>
        public void SyncItemData(DbItem galtenixItem, TExternalElement externalItem, bool updateGaltenix,
                                      bool newGaltenixItem, bool newExternalItem)
        {
            SyncItemData(galtenixItem, externalItem, null, updateGaltenix, newGaltenixItem, newExternalItem);
        } // SyncItemData

        /// <summary>
        /// Syncs the item data between galteNix and Element and many Elemnets (one-to-many)
        /// </summary>
        /// <param name="galtenixItem">The item to be linked from galteNix.</param>
        /// <param name="externalItem">The element to be linked from Navisworks.</param>
        /// <param name="externalItems">Multiple elements that should be linked with the galteNix item (one-to-many).</param>
        /// <param name="updateGaltenix">if set to <c>true</c> [update galtenix].</param>
        /// <param name="newGaltenixItem">if set to <c>true</c> [new galtenix item].</param>
        /// <param name="newExternalItem">if set to <c>true</c> [new external item].</param>
        /// <exception cref="System.InvalidOperationException">
        /// You can't synchronize both one to one and one to many. Use eiehter externalItems or externalItem parameter
        /// or
        /// Unable to sync item data with both newGaltenixItem and newExternalItem set true
        /// </exception>
        public void SyncItemData(DbItem galtenixItem,TExternalElement externalItem, IEnumerable<TExternalElement> externalItems, 
                                      bool updateGaltenix, bool newGaltenixItem, bool newExternalItem)
        {
            // The local name shadows the field and holds only the element list; the full
            // configuration stays reachable through this.config.
            var config = this.config.Elements;
            IList<TExternalElement> externalItemsList;

            // Choose one-to-one or one-to-many: pass either a single element or a collection,
            // never both.
            if(externalItem != null && externalItems != null)
                throw new System.InvalidOperationException("You can't synchronize both one to one and one to many. Use eiehter externalItems or externalItem parameter");

            // A new item cannot be on both sides, because each flag forces the copy direction the
            // opposite way (see the loop below).
            if(newGaltenixItem)
            {
                // can't sync more than one (?) new item to multiple external application items
                if (newExternalItem) throw new System.InvalidOperationException("Unable to sync item data with both newGaltenixItem and newExternalItem set true");
            }

            var changesToGaltenix = false;

            // The list is used both for key writing and for committing. An IList passed in is
            // reused as is; a null collection becomes an empty list, so the later ForEach commits
            // nothing.
            externalItemsList = externalItems == null ? new List<TExternalElement>() : externalItems as IList<TExternalElement> ?? externalItems.ToList();

            if(newExternalItem)
            {
                if(externalItem != null)
                {
                    // Key data must be in place before any attribute is copied. If writing it
                    // fails or the user dismisses the dialog, nothing is synced or committed.
                    if (!WriteKeyData(galtenixItem, externalItem)) return;
                }
                else
                {
                    // Any stops at the first element whose key write fails. Elements before it
                    // keep their written keys, and the method returns without syncing.
                    if (externalItemsList.Any(item => !WriteKeyData(galtenixItem, item))) return;
                }
            }

            foreach(var attributeConfigElement in config)
            {
                var direction = attributeConfigElement.Direction;
                // A None direction is never synced, even for new items.
                if (direction == AttributeConfigurationElementDirection.None) continue;

                // For a new galteNix item every writable galteNix attribute is pulled from the
                // external side, whatever direction is configured.
                if (newGaltenixItem)
                {
                    if (attributeConfigElement.GaltenixAttributeDefinition.IsReadOnly) continue;
                    direction = AttributeConfigurationElementDirection.ToGaltenix;
                } // if

                // For a new external item every writable external attribute is pushed from
                // galteNix. A null external definition is not skipped here.
                if(newExternalItem)
                {
                    if(attributeConfigElement.ExternalAttributeDefinition != null &&
                       attributeConfigElement.ExternalAttributeDefinition.IsReadOnly)
                        continue;
                    direction = AttributeConfigurationElementDirection.ToExternalApplication;
                } // if

                // don't write to galteNix if not asked
                if (direction == AttributeConfigurationElementDirection.ToGaltenix && !updateGaltenix) continue;

                // Only attributes actually copied into galteNix mark the item dirty, so Save runs
                // only when something could have changed there.
                if(direction == AttributeConfigurationElementDirection.ToGaltenix) changesToGaltenix = true;

                // This passes the caller's collection, not externalItemsList, so a null collection
                // keeps the one-to-one path in SyncElementData.
                SyncElementData(galtenixItem, externalItem, externalItems, direction, attributeConfigElement);
            } // foreach

            // External changes are committed once after all attributes, rather than per attribute.
            if(externalItem != null)
            {
                externalItem.CommitChanges(true, true);
            }
            else
            {
                externalItemsList.ForEach(i => i.CommitChanges(true, true));
            }

            // The galteNix side is saved last, after the external commits.
            if (changesToGaltenix) galtenixItem.Save();
        } // SyncItemData


        /// <summary>
        /// Synchronizes the data between the given galteNix item and Element.
        /// Both must have the keys defined and equal in the attribute configuration provided. 
        /// </summary>
        /// <param name="galtenixItem">The galtenix item.</param>
        /// <param name="externalItem">CE/Number from Navisworks</param>
        /// <param name="updateGaltenix">if set to <c>true</c> [update galtenix].</param>
        /// <param name="newExternalItem">if set to <c>true</c> [new external item].</param>
        /// <param name="newGaltenixItem">if set to <c>true</c> [new galtenix item].</param>
        public void Link(DbItem galtenixItem, TExternalElement externalItem, bool updateGaltenix, bool newExternalItem, bool newGaltenixItem)
        {
            // For a new external item the first pass only pushes galteNix values out. The optional
            // second pass then pulls ToGaltenix attributes back, with newExternalItem off so
            // configured directions apply.
            if (newExternalItem)
            {
                SyncItemData(galtenixItem, externalItem, false, false, true);
                if (updateGaltenix) SyncItemData(galtenixItem, externalItem, true, newGaltenixItem, false);
            }
            else
            {
                // Verify that the external element has the key defined. We need this when we sync back and updates on the elements should be reflected.
                if (!WriteKeyData(galtenixItem, externalItem)) return;
                // Reached only after the key is confirmed on both sides; otherwise the link is
                // abandoned silently.
                SyncItemData(galtenixItem, externalItem, updateGaltenix, newGaltenixItem, false);
            } // if... else
        } // Link

        /// <summary>
        /// Unlinks the specified Element and galteNix item.
        /// Clears all attribute data from the external application element and optionally also from the galteNix item.
        /// </summary>
        /// <param name="galtenixItem">The galtenix item to remove link from.</param>
        /// <param name="externalItem">The external application item to remove link from</param>
        /// <param name="updateGaltenix">if set to <c>true</c> also clears all the attribute data  Element.</param>
        public void Unlink(DbItem galtenixItem, TExternalElement externalItem, bool updateGaltenix)
        {
            // Remove all attribute values
            ClearValues(externalItem);
            // The external element is always cleared; the galteNix side is cleared fully only on
            // request.
            if (updateGaltenix)
            {
                ClearValues(galtenixItem);
            }
            else
            {
                // Clear link in keys in galteNix if using a read only key, always an external key.
                if (config.KeyAttributeDefinition != null &&
                    config.KeyAttributeDefinition.ExternalAttributeDefinition.IsReadOnly)
                {
                    // Checked before touching the attribute, so a read-only user gets an exception
                    // instead of a failed save.
                    if (!galtenixItem.IsEditable) throw new GaltenixException("You must have write access to galteNix to perform this operation");
                    var galtenixAttribute = galtenixItem.GetAttribute(config.KeyAttributeDefinition.GaltenixAttributeDefinition);
                    galtenixAttribute.Value = null;
                    galtenixItem.Save();
                } // if
            } // if... else
        } // Unlink


        /// <summary>
        /// Clears the values of the specified galtenix item attributes according to the given configuration elements.
        /// </summary>
        /// <param name="galtenixItem">The galtenix item.</param>
        /// <param name="elements">The attribute configuration elements to clear values from.</param>
        /// <exception cref="GaltenixException">You must have write access to galteNix to perform this operation</exception>
        public void ClearValues(DbItem galtenixItem, IEnumerable<AttributeConfigurationElement> elements)
        {
            // Write access is checked up front, so no attribute is changed on an item that cannot
            // be saved.
            if (!galtenixItem.IsEditable) throw new GaltenixException("You must have write access to galteNix to perform this operation");

            foreach (var element in elements)
            {
                DbAttribute galtenixAttribute = galtenixItem.GetAttribute(element.GaltenixAttributeDefinition);
                // For None, the value is cleared only when the external attribute is read-only or
                // has no definition; a writable external attribute leaves it alone.
                if (element.Direction == AttributeConfigurationElementDirection.None)
                {
                    if (element.ExternalAttributeDefinition != null && !element.ExternalAttributeDefinition.IsReadOnly) continue;
                    // special case: When sync set to none, but the external application attribute is read-only we want to clear
                    // galtenix value, otherwise we can't write to the external application later
                    if(!galtenixAttribute.Definition.IsReadOnly) galtenixAttribute.Value = null;
                }

                // Only attributes that galteNix receives are cleared; values galteNix sends out
                // stay as its own data.
                if (element.Direction == AttributeConfigurationElementDirection.ToGaltenix && !galtenixAttribute.Definition.IsReadOnly)
                    galtenixAttribute.Value = null;
            } // foreach

            // Saves even when no attribute changed, including for an empty element list.
            galtenixItem.Save();
        } // ClearValues

        /// <summary>
        /// Clears the values of the given galtenix item attributes according to all attribute configuration elements.
        /// </summary>
        /// <param name="galtenixItem">The galtenix item.</param>
        public virtual void ClearValues(DbItem galtenixItem)
        {
            ClearValues(galtenixItem, Configuration.Elements);
        } // ClearValues


        /// <summary>
        /// Clears the values of the given element according to the attribute configuration.
        /// Be sure to CommitChanges hereafter
        /// </summary>
        /// <param name="externalElement">Element</param>
        public void ClearValues(TExternalElement externalElement)
        {
            // always clear the key value
            ClearKeyValue(externalElement);

            foreach (var element in config.Elements)
            {
                // Only attributes this element receives are cleared; read-only or undefined
                // external attributes are skipped.
                if (element.Direction == AttributeConfigurationElementDirection.ToExternalApplication && 
                    element.ExternalAttributeDefinition != null && !element.ExternalAttributeDefinition.IsReadOnly)
                {
                    externalElement.SetElementValue(null, element.ExternalAttributeDefinition, true, true);
                }
            }

            // Commits the attribute clears as one batch after the loop.
            externalElement.CommitChanges(true, true);
        } // ClearValues

        /// <summary>
        /// Clears the value of the Element key attribute.
        /// Only clears if it can write to the key attribute or galtenix key attribute.
        /// </summary>
        /// <param name="externalElement">Element</param>
        public void ClearKeyValue(TExternalElement externalElement)
        {
            AttributeConfigurationElement keyDefinition = config.KeyAttributeDefinition;

            // A read-only key is left untouched; the link then remains in galteNix until cleared
            // there.
            if (keyDefinition.ExternalAttributeDefinition != null && !keyDefinition.ExternalAttributeDefinition.IsReadOnly)
            {
                externalElement.SetElementValue(null, keyDefinition.ExternalAttributeDefinition, true, true);
                externalElement.CommitChanges(true, true);
            }            
        } // ClearKeyData

        /// <summary>
        /// Transfer key data between the external application element and galteNix item, depending on the configuration in AttributeConfigurationElementDirection.
        /// </summary>
        /// <param name="galtenixItem">The galtenix item.</param>
        /// <param name="externalItem">The element.</param>
        /// <param name="matchResult">The match result.</param>
        /// <returns>If it succeeded</returns>
        /// <exception cref="GaltenixException"></exception>
        public bool WriteKeyData(DbItem galtenixItem, TExternalElement externalItem, TSyncMatchResult matchResult = null)
        {
            AttributeConfigurationElement keyDefinition = config.KeyAttributeDefinition;

            // Both key values are read up front. The galteNix attribute is checked for null below,
            // after the external read.
            DbAttribute galtenixKey = galtenixItem.GetAttribute(keyDefinition.GaltenixAttributeDefinition);
            object externalKey = externalItem.GetElementValue(keyDefinition.ExternalAttributeDefinition);

            // A missing galteNix key attribute is a configuration error and is always thrown,
            // without a dialog.
            if (galtenixKey == null) throw new GaltenixException(
                "An error occurred while writing key data. Unable to get the galtenix key attribute. Please adjust the configuration");

            // Check if the item has the attribute name
            if (!externalItem.ElementHasParam(keyDefinition.ExternalAttributeDefinition))
            {
                // In every dialog here, OK skips this item by returning false, and Cancel aborts
                // the whole operation with an exception.
                var selection = MessageBox.Show(string.Format("The {0} item '{1}' did not have an attribute called '{2}'. Please use a configuration that uses a key that is valid for your category or adjust you configuration.",
                       ExternalLinkedApplicationName, externalItem.Label, keyDefinition.ExternalAttributeDefinition.Label),
                       "An error occurred while writing key data", MessageBoxButton.OKCancel,
                       MessageBoxImage.Error);
                if (selection == MessageBoxResult.Cancel)
                    throw new GaltenixException(
                        "An error occurred while writing key data. Unable to get the " + ExternalLinkedApplicationName + " key attribute. Please adjust the configuration and make sure the key attribute are present on the object you are linking");

                return false;
            } // if

            // The variable names are crossed: externalValue holds the galteNix key text, the value
            // to be written out, and galtenixValue holds the external key text to be written into
            // galteNix.
            var externalValue = galtenixKey.StrValue;
            // A null external key counts as empty, so it cannot be copied into galteNix.
            var galtenixValue = externalKey == null ? string.Empty : externalKey.ToString();

            // When setting the link first time to a Element item, force write key data to Element
            if (!keyDefinition.ExternalAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(externalValue))
            {
                // Duplicates are known only when a match result is passed; without one, a
                // duplicate galteNix key is written anyway.
                if (matchResult != null && matchResult.DuplicateGaltenix.Contains(galtenixItem))
                {
                    var selection = MessageBox.Show("The galteNix item does not have a unique key value. Adjust the attribute configuration to use a key that is unique.", "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error);
                    if(selection == MessageBoxResult.Cancel)
                        throw new GaltenixException("An error occurred while writing key data. galteNix item has no unique key data");

                    return false;
                }
                // Success requires both the value transfer and the commit to succeed.
                if (SyncElementData(galtenixItem, externalItem, null, AttributeConfigurationElementDirection.ToExternalApplication, config.KeyAttributeDefinition))
                    return externalItem.CommitChanges(true, true);

                return false;
            } // if

            // Reached only when the external key is read-only or galteNix has no key value, so the
            // key is pulled into galteNix instead.
            if (!keyDefinition.GaltenixAttributeDefinition.IsReadOnly && !string.IsNullOrEmpty(galtenixValue))
            {
                if (!galtenixItem.IsEditable)
                    throw new GaltenixException(
                        string.Format("Unable to write key data to galteNix. The configuration you are using needs write access to galteNix to link {0} an galteNix elements. Please use a different configuration or change the user priviliges.",
                            ExternalLinkedApplicationName));

                // Duplicates are checked only when a match result is supplied.
                if (matchResult != null && matchResult.DuplicateExternalApplication.Contains(externalItem))
                {
                    var selection = MessageBox.Show(string.Format("The {0} item '{1}' does not have a unique key value. Adjust the attribute configuration to use a key that is unique.",ExternalLinkedApplicationName, externalItem.Label),
                        "An error occurred while writing key data", MessageBoxButton.OKCancel, MessageBoxImage.Error);
                    if (selection == MessageBoxResult.Cancel)
                        throw new GaltenixException("An error occurred while writing key data. " + ExternalLinkedApplicationName +
                                                  " item has no unique key data");

                    return false;
                }
                if (SyncElementData(galtenixItem, externalItem, null, AttributeConfigurationElementDirection.ToGaltenix, config.KeyAttributeDefinition))
                {

                    // The external commit must succeed before galteNix is saved; a failed commit
                    // returns false without a save.
                    if (externalItem.CommitChanges(true, true))
                        return galtenixItem.Save();
                }

                return false;
            } // if

            // Neither side can supply a key. For example, a read-only external key combined with
            // an empty galteNix key ends here.
            var selection2 = MessageBox.Show(
                string.Format("All attributes are either read-only or the value is empty. Please ensure that you are using an attribute that is non-empty or unique from galteNix or {0} as key", ExternalLinkedApplicationName), "An error occurred while writing key data",
                MessageBoxButton.OKCancel, MessageBoxImage.Error);
            if (selection2 == MessageBoxResult.Cancel)
                throw new GaltenixException(
                    string.Format("Unable to write key attribute. All attributes are either read-only or does not contain a value.\n{0} Attribute ReadOnly? {1} Value: {2}\ngalteNix Attribute ReadOnly? {3} Value: {4}",ExternalLinkedApplicationName, keyDefinition.ExternalAttributeDefinition.IsReadOnly, galtenixValue,
                                  keyDefinition.GaltenixAttributeDefinition.IsReadOnly, externalValue));

            return false;
        } // WriteKeyData


        /// <summary>
        /// Matches the specified galteNix items and <paramref name="externalElements"/> on the basis of the key parameter defined in the AttributeConfiguration
        /// </summary>
        /// <param name="galtenixItems">The galteNix items.</param>
        /// <param name="externalElements">The Navisworks Elements or numbers.</param>
        /// <param name="oneToMany">The one to many.</param>
        /// <returns>Lists of linked and unmatched items.</returns>
        public TSyncMatchResult SyncMatch(IEnumerable<DbItem> galtenixItems, IEnumerable<TExternalElement> externalElements, bool oneToMany = false)
        {
            // The match reads keys only. It writes nothing to either side and never shows a
            // dialog.
            TSyncMatchResult result = new TSyncMatchResult();

            // Set up dictionaries to store galtenix items by key attribute
            Dictionary<string, DbItem> galtenixKeyItems = new Dictionary<string, DbItem>();
            // This holds keys already seen twice or more, so that a third or later occurrence is
            // recognised after the key has left the dictionary.
            HashSet<string> duplicateKeys = new HashSet<string>();

            // Set up dictionaries to store Element or number by key attribute (key property value)
            // Also keep track of duplicate Keys
            Dictionary<string, TExternalElement> externalElementKeyItems = new Dictionary<string, TExternalElement>();
            HashSet<string> duplicateExternalKeys = new HashSet<string>();
            var oneToManyKeyItems = new Dictionary<string, List<TExternalElement>>();

            if (galtenixItems != null)
                foreach (var item in galtenixItems)
                {
                    // A key that is whitespace only counts as empty.
                    var key = item.GetAttribute(config.GaltenixAttributeKeyDefinition).StrValue;
                    
                    // If item does not identify - it will not be possible to map it to Element elements or numbers, so do not add to dictionary
                    if (string.IsNullOrWhiteSpace(key)) result.EmptyKeyParameterItemsGaltenix.Add(item);
                    else if (duplicateKeys.Contains(key)) result.DuplicateGaltenix.Add(item);
                    else
                        if (galtenixKeyItems.ContainsKey(key))
                    {
                        var dublicate = galtenixKeyItems[key];
                        galtenixKeyItems.Remove(key);
                        duplicateKeys.Add(key);

                        result.DuplicateGaltenix.Add(item);
                        result.DuplicateGaltenix.Add(dublicate);
                        continue;
                    }
                    else galtenixKeyItems.Add(key, item);
                } // foreach



            // Check if external elements are valid, and if they carry an identity (key property)
            // Store dublicates
            if (externalElements != null)
                foreach (var item in externalElements)
                {
                    var key = GetElementKeyValueAsString(item, config.ExternalAttributeKeyDefinition);

                    // An element without the key parameter is reported separately from one whose
                    // key parameter is present but empty. This check comes first.
                    if (!item.IsKeyParamDefined) result.MissingKeyParameterItemsExternalApplication.Add(item);
                    // If item does not identify - it will not be possible to map it to galteNix items, so do add to list
                    else if (string.IsNullOrWhiteSpace(key)) result.EmptyKeyParameterItemsExternalApplication.Add(item);
                    else if (oneToMany)
                    {
                        if (oneToManyKeyItems.ContainsKey(key)) oneToManyKeyItems[key].Add(item);
                        else oneToManyKeyItems.Add(key, new List<TExternalElement> { item });
                    }
                    else if (duplicateExternalKeys.Contains(key)) result.DuplicateExternalApplication.Add(item);
                    else
                        if (externalElementKeyItems.ContainsKey(key))
                        {
                            var duplicate = externalElementKeyItems[key];
                            externalElementKeyItems.Remove(key);
                            duplicateExternalKeys.Add(key);

                            result.DuplicateExternalApplication.Add(item);
                            result.DuplicateExternalApplication.Add(duplicate);
                        }
                        else externalElementKeyItems.Add(key, item);
                } // foreach

            // Keys that were linked, used afterwards so the external side does not also report
            // them as unmatched.
            var match = new HashSet<string>();
            // Table of galteNix items mapped by key to Element
            if (oneToMany)
            {
                foreach (var galtenixKeyItem in galtenixKeyItems)
                {
                    // if there is a match - populate linked collection
                    if (oneToManyKeyItems.ContainsKey(galtenixKeyItem.Key))
                    {
                        result.Linked.Add(new TLinkedItem
                        {
                            GaltenixItem = galtenixKeyItem.Value,
                            ExternalElements = oneToManyKeyItems[galtenixKeyItem.Key],
                            State = LinkedItemStates.LinkedOneToMany
                        });

                        match.Add(galtenixKeyItem.Key);
                    }
                    else // add to galteNix only
                        result.OnlyGaltenix.Add(galtenixKeyItem.Value);
                }

                // Groups with no galteNix item are reported element by element, without repeats.
                foreach (var keyValuePair in oneToManyKeyItems.Where(keyValuePair => !match.Contains(keyValuePair.Key)))
                {
                    result.OnlyExternalApplication.AddRangeUnique(keyValuePair.Value);
                }
            }
            else // one-to-one
            {
                // Table of galteNix items mapped by key to Element
                foreach (var galtenixKeyItem in galtenixKeyItems)
                {
                    // if there is a match - populate linked collection
                    if (externalElementKeyItems.ContainsKey(galtenixKeyItem.Key))
                    {
                        // Each external key is unique here, because duplicate keys were removed
                        // from the dictionary.
                        result.Linked.Add(new TLinkedItem
                        {
                            GaltenixItem = galtenixKeyItem.Value,
                            ExternalElement = externalElementKeyItems[galtenixKeyItem.Key],
                            State = LinkedItemStates.Linked
                        });
                        match.Add(galtenixKeyItem.Key);
                    }
                    else if (!duplicateExternalKeys.Contains(galtenixKeyItem.Key))
                        result.OnlyGaltenix.Add(galtenixKeyItem.Value);// add to galteNix only
                }

                // Table of Element or numbers mapped by key to galteNix
                foreach (var externalElementKeyItem in externalElementKeyItems)
                {
                    // if there is a match - and it hasn't already been matched, then skip this

                    if (match.Contains(externalElementKeyItem.Key)) continue;
                    result.OnlyExternalApplication.Add(externalElementKeyItem.Value);
                }   
            } // if... else    

            return result;
        } // SyncMatch


        /// <summary>
        /// Tries to get a linked galteNix item from the given external application element by getting the value of the key attribute defined in the attribute configration used when initializing the instance of this class 
        /// </summary>
        /// <typeparam name="TItem">The type of the item.</typeparam>
        /// <param name="externalItem">The element.</param>
        /// <param name="builder">The builder.</param>
        /// <returns>Linked galteNix item or null.</returns>
        public TItem GetLinkedItem<TItem>(TExternalElement externalItem, DbItemBuilder<TItem> builder) where TItem : DbItem, new()
        {
            // Null here means no usable link: missing configuration, a missing key definition, an
            // unassignable value, or not exactly one hit.
            if (config == null) return null;
            if (config.KeyAttributeDefinition == null || config.KeyAttributeDefinition.ExternalAttributeDefinition == null) return null;

            DbFilterAttribute keyFilterAttribute = new DbFilterAttribute(config.KeyAttributeDefinition.GaltenixAttributeDefinition)
            {
                Operator = "="
            };
            var value = GetElementKeyValue(externalItem, config.KeyAttributeDefinition.ExternalAttributeDefinition);

            // The external key may have a type that the galteNix filter cannot hold; no query is
            // run then.
            if (!keyFilterAttribute.CanAssignValue(value))
                return null;
            keyFilterAttribute.Value = value;

            // Set up the attribute array to select
            var attributeDefinitions = config.AllGaltenixAttributes;

            // Make sure default attribue set is included
            attributeDefinitions.AddRangeUnique(builder.GetDefaultAttributeDefinitions());

            // Get the the Galtenix item by filter
            var dItems = builder.GetItems(attributeDefinitions,
                new List<DbFilterAttribute> {  keyFilterAttribute });

            // Zero hits and several hits both return null; an ambiguous key never picks one
            // arbitrarily.
            if (dItems.Count != 1)
                return null;

            return dItems.First();
        } // GetLinkedItem

        /// <summary>
        /// Synchronizes data for the given attribute configuration element
        /// </summary>
        /// <param name="galtenixItem">The galtenix item.</param>
        /// <param name="externalItem">The external application element.</param>
        /// <param name="externalItems"></param>
        /// <param name="direction">Direction to use</param>
        /// <param name="element">Attribute configuration element</param>
        /// <returns></returns>
        /// <exception cref="System.ApplicationException">Unable to sync item '{0}' to galteNix. Detail: {1}</exception>
        /// <exception cref="ApplicationException"></exception>
        /// <exception cref="GaltenixException">Error during transfer of attribute: {0}\r\nThis occured while setting value to {1} item '{2}' from galteNix.\r\nMessage: '{3}'.\r\nThis is most likely due to an error in the configuration e.g. that you are trying to transfer a text from galtenix to an number parameter in galtenix. \r\nPlease correct the configuration and try again</exception>
        private bool SyncElementData(DbItem galtenixItem, TExternalElement externalItem, IEnumerable<TExternalElement> externalItems, AttributeConfigurationElementDirection direction, AttributeConfigurationElement element)
        {
            bool success = false;
            var galtenixAttribute = galtenixItem.GetAttribute(element.GaltenixAttributeDefinition);
            TExternalElement[] externalItemsArray = null;
            var label = string.Empty;
            if (externalItem != null) label = externalItem.Label;

            if (externalItems != null)
            {
                externalItemsArray = externalItems as TExternalElement[] ?? externalItems.ToArray();
                // With a collection, its first element is the source for single values and labels
                // messages; an empty collection leaves externalItem null.
                externalItem = externalItemsArray.FirstOrDefault();
                if(externalItem != null) label = externalItem.Label;
            }

            if (galtenixAttribute == null)
                throw new ApplicationException(string.Format(
                    "Could not find galteNix attribute: '{0}' (id: '{1}'). Please correct the errors in the attribute configuration or use another.",
                    element.GaltenixAttributeLabel, element.GaltenixAttributeDefinition != null ? element.GaltenixAttributeDefinition.StringId : "null"));

            if (direction == AttributeConfigurationElementDirection.ToGaltenix)
            {
                try
                {
                    // Area attributes are summed across the group; for example, 12.5 and 7.5 give
                    // 20. Each value is converted to decimal, a null counting as zero. Other types
                    // take the first element's value only.
                    if (externalItems != null && element.GaltenixAttributeDefinition.AttributeType.UnitType ==
                        Classes.Item.AttributeUnitType.Area)
                    {
                        var sum = externalItemsArray.Sum(e => Convert.ToDecimal(e.GetElementValue(element.ExternalAttributeDefinition)));
                        galtenixAttribute.Value = sum;
                    }
                    else
                    {
                        galtenixAttribute.Value = externalItem.GetElementValue(element.ExternalAttributeDefinition);    
                    }
                    
                    success = true;
                }
                catch (System.Exception e)
                {
                    // The wrapper keeps the exception type and adds the item label, so callers can
                    // still tell galteNix errors from application errors.
                    if (e is GaltenixException)
                    {
                        throw new GaltenixException(string.Format("Unable to sync item '{0}' to galteNix. Detail: {1}", label, e.Message), e);
                    }

                    if (e is ApplicationException)
                    {
                        throw new ApplicationException(string.Format("Unable to sync item '{0}' to galteNix. Detail: {1}", label, e.Message), e);
                    }

                    throw new ApplicationException(string.Format("{0}. Unable to set value to galteNix from {1} item {2}. Attribute: {3}", e.Message, ExternalLinkedApplicationName, label, element), e);
                }
            } // toGaltenix
            if (direction == AttributeConfigurationElementDirection.ToExternalApplication)
            {
                try
                {
                    // All stops at the first element that reports failure; later elements in the
                    // group are not written.
                    if (externalItems != null)
                        success = externalItemsArray.All(item => item.SetElementValue(galtenixAttribute.Value, element.ExternalAttributeDefinition, true, true));
                    else
                        success = externalItem.SetElementValue(galtenixAttribute.Value, element.ExternalAttributeDefinition, true, true);
                } // try
                catch (System.FormatException e)
                {
                    throw new GaltenixException(
                        string.Format(
                            "Error during transfer of attribute: {0}\r\nThis occured while setting value to {1} item '{2}' from galteNix.\r\nMessage: '{3}'.\r\nThis is most likely due to an error in the configuration e.g. that you are trying to transfer a text from galtenix to an number parameter in galtenix. \r\nPlease correct the configuration and try again",
                            element, ExternalLinkedApplicationName, label, e.Message), e);
                }
            } // toElement

            return success;
        }

    } // SyncManagerBase
} // Torvoza.Galtenix.Classes
