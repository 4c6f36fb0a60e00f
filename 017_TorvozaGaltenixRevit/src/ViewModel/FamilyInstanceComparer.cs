/*
 * Compares family instances by their UniqueId string, so two objects for the same Revit element
 * match; null instances and null ids equal only each other and hash to 0.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.ViewModel
{
    public class FamilyInstanceComparer : IEqualityComparer<FamilyInstance>
    {
        public bool Equals(FamilyInstance x, FamilyInstance y)
        {
            if (ReferenceEquals(null, x)) return ReferenceEquals(null, y);
            if (ReferenceEquals(null, y)) return false;
            
            if (ReferenceEquals(null, x.UniqueId)) return ReferenceEquals(null, y.UniqueId);
            return x.UniqueId.Equals(y.UniqueId);
        }

        public int GetHashCode(FamilyInstance obj)
        {
            if (ReferenceEquals(null, obj) || ReferenceEquals(null, obj.UniqueId)) return 0;
            return obj.UniqueId.GetHashCode();
        }
    }
}
