/*
 * Equality comparer for Revit element types. Two types count as equal when a chosen stored
 * attribute holds the same value, and the element id is used instead when no attribute is given or
 * the stored value is empty.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ElementTypeComparer : IEqualityComparer<ElementType>
    {
        private readonly IExternalAttributeDefinition compareAttributeDef;

        public ElementTypeComparer(IExternalAttributeDefinition compareAttributeDef)
        {
            this.compareAttributeDef = compareAttributeDef;
        }

        public bool Equals(ElementType x, ElementType y)
        {
            return ReferenceEquals(x, y) || ((!ReferenceEquals(null, x) && !ReferenceEquals(null, y)) && Equals(GetCompareValue(x), GetCompareValue(y)));
        }

        public int GetHashCode(ElementType obj)
        {
            if (ReferenceEquals(null, obj)) return -1;
            var val = GetCompareValue(obj);
            if (ReferenceEquals(null, val)) return -1;
            return val.GetHashCode();
        }

        /// <summary>
        /// Null, integer 0 and the empty string count as empty.
        /// </summary>
        private bool Empty(object val)
        {
            return val == null || val is int && (int)val == 0 || val is string && (string)val == string.Empty;
        }

        private object GetCompareValue(ElementType x)
        {
            if (compareAttributeDef == null) return x.Id.IntegerValue;

            var val = RevitUtils.GetElementStoredValue(x, compareAttributeDef);

            // Example: two types storing 'A1' are equal despite different ids, while two with
            // empty values fall back to their ids and stay distinct. Values are compared with
            // object.Equals, so int 5 and string '5' differ.
            return Empty(val) ? x.Id.IntegerValue : val;
        }
    }
}
