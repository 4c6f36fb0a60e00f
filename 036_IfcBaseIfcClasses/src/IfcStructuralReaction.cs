/*
 * Abstract base for structural reactions that exposes the actions causing them as a read-only
 * aggregate. The aggregate is loaded from the row's Causes id after the base fields and resolved
 * through ObjectStore on each get.
 */
using System;
using System.Data;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public abstract class IfcStructuralReaction : IfcStructuralActivity
	{
		private Aggregate<IfcStructuralAction> invAggCauses = null;

		public Aggregate<IfcStructuralAction> Causes
		{
			get
			{
				if (invAggCauses == null)
					return null;
					return ObjectStore.Get<Aggregate<IfcStructuralAction>>(invAggCauses);
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			long? tmpCauses = row.Field<long?>("Causes");
			if (tmpCauses.HasValue) invAggCauses = ObjectStore.Get<Aggregate<IfcStructuralAction>>((int)tmpCauses.Value, false);
		}

	}
} // Namespace
