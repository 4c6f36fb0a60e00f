/*
 * Equality comparer for component rows that treats two rows as equal when their UniqueRowId
 * strings match under TechnicalEquals; two nulls are equal, and one null is not.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;

namespace Desktop.Systems.Lists
{
    public class ComponentViewModelComparer : IEqualityComparer<ComponentViewModel>
    {
        public bool Equals(ComponentViewModel x, ComponentViewModel y)
        {
            if (x == null && y == null)
                return true;
            else if (x == null || y == null)
                return false;
            else
                return x.UniqueRowId.TechnicalEquals(y.UniqueRowId);
        }

        public int GetHashCode(ComponentViewModel obj)
        {
            return obj.GetHashCode();
        }
    }
}
