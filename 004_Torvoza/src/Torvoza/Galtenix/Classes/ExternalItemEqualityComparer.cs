/*
 * Compares external items by the value of one key attribute given at construction. Two items are
 * equal when their key values are equal, and the hash code is that of the key value, so hashing
 * agrees with equality in dictionaries and sets.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using MessageBox = System.Windows.MessageBox;
using MessageBoxImage = System.Windows.MessageBoxImage;
using MessageBoxResult = System.Windows.MessageBoxResult;

namespace Torvoza.Galtenix.Classes
{
    public class ExternalItemEqualityComparer : IEqualityComparer<IExternalItem>
    {
        IExternalAttributeDefinition keyAttributeDefinition;
        public ExternalItemEqualityComparer(IExternalAttributeDefinition keyAttribute)
        {
            keyAttributeDefinition = keyAttribute;
        }

        public bool Equals(IExternalItem x, IExternalItem y)
        {
            // Calls Equals on x's key value, so both items and x's key value must be non-null.
            return x.GetElementValue(keyAttributeDefinition).Equals(y.GetElementValue(keyAttributeDefinition));
        }

        public int GetHashCode(IExternalItem obj)
        {
            return obj.GetElementValue(keyAttributeDefinition).GetHashCode();
        }
    }
}
