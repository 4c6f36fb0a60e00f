// Stand-in for Autodesk's RevitAPI (Revit is a host program that can't be had here): element ids.
using System;

namespace Autodesk.Revit.DB {
    /// <summary>
    /// Wraps one integer: equality, hashing, ordering and ToString all use IntegerValue, so
    /// separate instances holding the same number are equal.
    /// </summary>
    public class ElementId : IEquatable<ElementId>, IComparable<ElementId> {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInCategory category) : this((int)category) { }
        public ElementId(BuiltInParameter parameter) : this((int)parameter) { }

        public int IntegerValue { get; private set; }

        public bool Equals(ElementId other) { return !ReferenceEquals(other, null) && other.IntegerValue == IntegerValue; }
        public override bool Equals(object obj) { return Equals(obj as ElementId); }
        public override int GetHashCode() { return IntegerValue; }
        public int CompareTo(ElementId other) { return IntegerValue.CompareTo(other.IntegerValue); }
        public override string ToString() { return IntegerValue.ToString(); }

        public static bool operator ==(ElementId a, ElementId b) { return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b); }
        public static bool operator !=(ElementId a, ElementId b) { return !(a == b); }
    }
}
