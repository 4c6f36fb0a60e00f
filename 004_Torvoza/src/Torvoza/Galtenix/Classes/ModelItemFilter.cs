/*
 * Filter entry pairing an index with a display label, where equality and hashing use only the
 * index, so two filters with the same index but different labels count as equal.
 */
using System;
using System.Linq;
using Torvoza.Galtenix.Classes.Item;
using System.Windows;

namespace Torvoza.Galtenix.Classes
{
    public class ModelItemFilter : IEquatable<ModelItemFilter>
    {
        public ModelItemFilter(IConvertible index, string label)
        {
            Index = index;
            Label = label;
        }
        public IConvertible Index
        {
            get; private set;
        }
        public string Label
        {
            get; private set;
        }
        public bool Equals(ModelItemFilter other)
        {
            // other must not be null, and Index must not be null either.
            return Index.Equals(other.Index);
        }
        public override bool Equals(object obj)
        {
            var other = obj as ModelItemFilter;
            return other != null && Equals(other);
        }
        public override int GetHashCode()
        {
            // Hashes the same value that Equals compares, so equal filters land in the same bucket
            // of a hash set or dictionary.
            return Index != null ? Index.GetHashCode() : 0;
        }
    }
}
