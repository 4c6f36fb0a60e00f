/*
 * Adds equality by unique id to Revit item wrappers. A wrapper equals any native item of the given
 * interface type with the same unique id, whichever Revit element object is behind it. The hash
 * code uses the same id, which keeps it consistent with Equals.
 */
using System;
using Integration.Components;
using JetBrains.Annotations;
using Autodesk.Revit.DB;

namespace Torvoza.Galtenix.Revit.Classes
{
    public abstract class RevitEquatableExternalItem<TNativeBase, TRevitClass> : RevitExternalItem<TRevitClass>, IEquatable<TNativeBase>
        where TNativeBase : INativeBase
        where TRevitClass : Element
    {
        protected RevitEquatableExternalItem([NotNull] TRevitClass element, bool isInLinkedDocument = false, bool storeElement = false)
            : base(element, isInLinkedDocument, storeElement)
        {
        }

        public bool Equals(TNativeBase other)
        {
            // The comparison is culture-invariant but case-sensitive, and a null argument is never
            // equal.
            return other != null && UniqueId.Equals(other.UniqueId, StringComparison.InvariantCulture);
        }

        public override bool Equals(object obj)
        {
            return obj is TNativeBase && Equals((TNativeBase)obj);
        }

        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }
    }
}
