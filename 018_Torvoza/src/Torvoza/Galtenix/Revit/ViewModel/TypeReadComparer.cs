/*
 * Compares modelled items by a key value read through the supplied function. It falls back to the
 * item's UniqueId when no key is found or the key is null, an int 0 or an empty string.
 */
using System.Collections.Generic;
using AddIns;
using Integration.Concepts;
using Infrastructure.Syntax;

namespace Torvoza.Galtenix.Revit.ViewModel
{

    public class TypeReadComparer : IEqualityComparer<ModelledItem>
    {
        private readonly System.Func<ModelledItem, Maybe<ElementValue>> getKeyValue;

        public TypeReadComparer(System.Func<ModelledItem, Maybe<ElementValue>> getKeyValue)
        {
            this.getKeyValue = getKeyValue;
        }

        public bool Equals(ModelledItem x, ModelledItem y)
        {
            return x == y || (x != null && y != null && object.Equals(GetCompareValue(x), GetCompareValue(y)));
        }

        public int GetHashCode(ModelledItem obj)
        {
            if (obj != null)
            {
                var val = GetCompareValue(obj);

                if (val != null)
                {
                    return val.GetHashCode();
                }
            }
            return -1;
        }

        private bool Empty(object val)
        {
            if (val != null && !((val is int && (int)val == 0) || (val is string && (string)val == string.Empty)))
            {
                return false;
            }
            return true;
        }

        private object GetCompareValue(ModelledItem x)
        {
            // Example: an item whose key is "P-12" compares as "P-12". One whose key is 0 compares
            // by its UniqueId, so it equals only items with that same UniqueId or a key equal to
            // it.
            return getKeyValue(x)
                .Take(y => (object)y.Value)
                .If(compareValue => !Empty(compareValue)).Else(() => x.UniqueId);
        }
    }
}
