/*
 * Abstract process base exposing three read-only inverse relationship aggregates. Each one is
 * cached in a field that only LoadValues fills, after the base loader, from a nullable key column.
 * Each getter returns null while its field is null and otherwise resolves the aggregate through
 * ObjectStore on every read.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;
	
	using static IfcConstants;
	
	public abstract class IfcProcess : IfcObject
	{
		/// <summary>
		/// There is no setter, so this field and the two below change only in LoadValues.
		/// </summary>
		Aggregate<IfcRelAssignsToProcess> invAggOperatesOn = null;
		public Aggregate<IfcRelAssignsToProcess> OperatesOn {
			get {
				if (invAggOperatesOn == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcRelAssignsToProcess>>(invAggOperatesOn);
			}
		}
		
		Aggregate<IfcRelSequence> invAggIsSuccessorFrom = null;
		public Aggregate<IfcRelSequence> IsSuccessorFrom {
			get {
				if (invAggIsSuccessorFrom == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcRelSequence>>(invAggIsSuccessorFrom);
			}
		}
		
		Aggregate<IfcRelSequence> invAggIsPredecessorTo = null;
		public Aggregate<IfcRelSequence> IsPredecessorTo {
			get {
				if (invAggIsPredecessorTo == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcRelSequence>>(invAggIsPredecessorTo);
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// A null column leaves the field null, so OperatesOn returns null rather than an empty
			// aggregate.
			var attr = row.Field<long?>("OperatesOn");
			if (attr != null) {
				invAggOperatesOn = ObjectStore.Get<Aggregate<IfcRelAssignsToProcess>>((int)attr, false, null);
			}
			var attr1 = row.Field<long?>("IsSuccessorFrom");
			if (attr1 != null) {
				invAggIsSuccessorFrom = ObjectStore.Get<Aggregate<IfcRelSequence>>((int)attr1, false, null);
			}
			var attr2 = row.Field<long?>("IsPredecessorTo");
			if (attr2 != null) {
				invAggIsPredecessorTo = ObjectStore.Get<Aggregate<IfcRelSequence>>((int)attr2, false, null);
			}
		}
	}
}
