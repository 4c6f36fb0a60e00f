/*
 * A filter option that pairs an index value with a display label. Equality and hashing depend only
 * on the index, so two filters with the same index but different labels are the same entry in a
 * set or a dictionary key.
 */
using System;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
    public class ModelItemFilter : IModelItemFilter, IEquatable<ModelItemFilter>
    {
        public ModelItemFilter(IConvertible index, string label)
        {
            Index = index;
            Label = label;
        }

        public IConvertible Index { get; private set; }
        public string Label { get; private set; }

        public bool Equals(ModelItemFilter other)
        {
            // Label is ignored: filters with index 3 labelled "A" and "B" are equal.
            return Index.Equals(other.Index);
        }

        public override bool Equals(object obj)
        {
            var other = obj as ModelItemFilter;
            return other != null && Equals(other);
        }

        public override int GetHashCode()
        {
            // The hash follows Equals by using only Index, and a null Index hashes to 0.
            return Index != null ? Index.GetHashCode() : 0;
        }
    }
}
