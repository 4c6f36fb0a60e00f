/*
 * Gives Revit wrappers value equality based on UniqueId. Two wrappers, even different objects or
 * different Revit classes, count as equal when their UniqueIds match.
 */
using System;
using Autodesk.Revit.DB;
using Integration.Components;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.Revit.Classes
{
    public abstract class RevitNativeItem<TNativeBase, TRevitClass> : RevitExternalItem<TRevitClass>, IEquatable<TNativeBase>
        where TNativeBase : INativeBase
        where TRevitClass : Element
    {
        protected RevitNativeItem(TRevitClass item, bool isInLinkedDocument = false) : base(item, isInLinkedDocument) { }

        #region IEquatable<TNativeBase> Members

        /// <summary>
        /// Any TNativeBase with the same UniqueId is equal; null is never equal.
        /// </summary>
        public bool Equals(TNativeBase other)
        {
            return other != null && UniqueId.Equals(other.UniqueId);
        }

        #endregion

        #region Overrides of Object

        /// <summary>
        /// Objects that do not implement TNativeBase are never equal.
        /// </summary>
        public override bool Equals(object obj) { return obj is TNativeBase && Equals((TNativeBase)obj); }

        /// <summary>
        /// The hash uses UniqueId as Equals does, so equal items land in the same bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return UniqueId.GetHashCode();
        }

        #endregion
    }
}
