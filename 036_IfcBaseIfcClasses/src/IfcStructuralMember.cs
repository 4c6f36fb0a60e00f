/*
 * Abstract base for structural members that exposes two read-only collections of connecting
 * relationships. LoadValues fills the cached aggregates from a data row after the base fields
 * load. The getters resolve the cache through ObjectStore and return null when the row held no id.
 */
using System;
using System.Data;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public abstract class IfcStructuralMember : IfcStructuralItem
	{
		/// <summary>
		/// Only LoadValues assigns these fields, so they stay null for an instance that was never
		/// loaded from a row.
		/// </summary>
		private Aggregate<IfcRelConnectsStructuralElement> invAggReferencesElement = null;
		private Aggregate<IfcRelConnectsStructuralMember> invAggConnectedBy = null;

		public Aggregate<IfcRelConnectsStructuralElement> ReferencesElement
		{
			get
			{
				if (invAggReferencesElement == null)
					return null;
					return ObjectStore.Get<Aggregate<IfcRelConnectsStructuralElement>>(invAggReferencesElement);
			}
		}
		public Aggregate<IfcRelConnectsStructuralMember> ConnectedBy
		{
			get
			{
				if (invAggConnectedBy == null)
					return null;
					return ObjectStore.Get<Aggregate<IfcRelConnectsStructuralMember>>(invAggConnectedBy);
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			long? tmpReferencesElement = row.Field<long?>("ReferencesElement");
			if (tmpReferencesElement.HasValue) invAggReferencesElement = ObjectStore.Get<Aggregate<IfcRelConnectsStructuralElement>>((int)tmpReferencesElement.Value, false);
			long? tmpConnectedBy = row.Field<long?>("ConnectedBy");
			if (tmpConnectedBy.HasValue) invAggConnectedBy = ObjectStore.Get<Aggregate<IfcRelConnectsStructuralMember>>((int)tmpConnectedBy.Value, false);
		}

	}
} // Namespace
