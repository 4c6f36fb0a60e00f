/*
 * Holds database items in a collection that can be read by index or by key, where an item's key is
 * the string form of one chosen attribute's value. KeyedCollection calls GetKeyForItem whenever an
 * item is added, so adding a second item with the same key value throws.
 */
using System;
using System.Collections.ObjectModel;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Represents a collection of galtenix database items
    /// </summary>
    /// <typeparam name="TDbItem">Specifies the type of the elements in the collection</typeparam>
    public class DbItemCollection<TDbItem> : KeyedCollection<string, TDbItem>
        where TDbItem : DbItem
    {
        #region - - -  private Fields - - - - - - - - - - - - - - - -
        /// <summary>
        /// Stores the key definition for this item collection
        /// </summary>
        DbAttributeDefinition keyDef;
        #endregion  // Fields

        #region - - - Public functions - - - - - - - - - - - - - - - -
        /// <summary>
        /// Initializes a new instance of the <see cref="DbItemCollection{TDbItem}"/> class
        /// </summary>
        /// <param name="keyAttributeDefinition">The key definition for this item collection</param>
        public DbItemCollection(DbAttributeDefinition keyAttributeDefinition)
        {
            // A null definition is rejected at construction, because every key lookup depends on
            // it.
            if (keyAttributeDefinition == null)
                throw new ApplicationException("Empty key attribute definition");
            this.keyDef = keyAttributeDefinition;
        }
        #endregion  // Public functions

        #region - - - Protected functions - - - - - - - - - - - - - -
        /// <summary>
        /// Gets the key for the specified item, which is determined by its key attribute definition
        /// </summary>
        /// <param name="item">The item to retrieve the key from </param>
        protected override string GetKeyForItem(TDbItem item)
        {
            // Convert.ToString turns a null value into an empty string and, for example, an int 42
            // into "42".
            return Convert.ToString(item.GetAttribute(keyDef).Value);
        }
        #endregion  // Protected functions
    }
}
