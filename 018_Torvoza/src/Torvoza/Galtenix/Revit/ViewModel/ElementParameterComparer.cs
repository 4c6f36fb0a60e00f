/*
 * Compares Revit elements by the value stored under one external attribute. It falls back to the
 * element id when no attribute is given or the stored value is empty. Equals and GetHashCode both
 * go through GetCompareValue, so elements that compare equal also hash alike.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Integration.Concepts;
using Torvoza.Galtenix.Revit.RevitServices;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class ElementParameterComparer : IEqualityComparer<Element>
    {
        private readonly IExternalAttributeDefinition compareAttributeDef;

        public ElementParameterComparer(IExternalAttributeDefinition compareAttributeDef)
        {
            this.compareAttributeDef = compareAttributeDef;
        }

        public bool Equals(Element x, Element y)
        {
            return x == y || (x != null && y != null && object.Equals(GetCompareValue(x), GetCompareValue(y)));
        }

        public int GetHashCode(Element obj)
        {
            if(obj != null)
            {
                var val = GetCompareValue(obj);

                if(val != null)
                {
                    return val.GetHashCode();
                }
            }
            return -1;
        }

        /// <summary>
        /// Null, an int 0 and an empty string count as no value; a whitespace string or a value of
        /// any other type counts as a value.
        /// </summary>
        private bool Empty(object val)
        {
            if (val != null && !((val is int && (int)val == 0) || (val is string && (string)val == string.Empty)))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Example: element 300 storing "A-1" keys on "A-1". Element 301 storing "" keys on 301, so
        /// it matches only an element whose key is also 301.
        /// </summary>
        private object GetCompareValue(Element x)
        {
            if(compareAttributeDef == null)
            {
                return x.Id.IntegerValue;
            }

            var val = RevitUtils.GetElementStoredValue(x, compareAttributeDef);
            if (Empty(val)) return x.Id.IntegerValue;
            return val;
        }
    }
}
