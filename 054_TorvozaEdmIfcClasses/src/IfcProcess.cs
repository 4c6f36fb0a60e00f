/*
 * Abstract base for processes such as IfcTask. It holds three aggregate handles read by integer
 * key after the object columns load: the process assignments in OperatesOn and two IfcRelSequence
 * sets. Each is fetched from ObjectStore during LoadValues and passed back to ObjectStore by its
 * getter. A getter returns null when its key column was null.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public abstract class IfcProcess : IfcObject
	{
		private EdmAggregate<IfcRelAssignsToProcess> invAggOperatesOn = null;
		public EdmAggregate<IfcRelAssignsToProcess> OperatesOn
		{
			get
			{
				if (invAggOperatesOn == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcRelAssignsToProcess>>(invAggOperatesOn);
			}
		}
		private EdmAggregate<IfcRelSequence> invAggIsSuccessorFrom = null;
		public EdmAggregate<IfcRelSequence> IsSuccessorFrom
		{
			get
			{
				if (invAggIsSuccessorFrom == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcRelSequence>>(invAggIsSuccessorFrom);
			}
		}
		private EdmAggregate<IfcRelSequence> invAggIsPredecessorTo = null;
		public EdmAggregate<IfcRelSequence> IsPredecessorTo
		{
			get
			{
				if (invAggIsPredecessorTo == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcRelSequence>>(invAggIsPredecessorTo);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			// Subclasses such as IfcTask reach this method through base.LoadValues before reading
			// their own columns, so these three fields are set first.
			base.LoadValues(row);
			int? keyOperatesOn = row.Field<int?>("OperatesOn");
			if (keyOperatesOn.HasValue) this.invAggOperatesOn = ObjectStore.Get<EdmAggregate<IfcRelAssignsToProcess>>(keyOperatesOn.Value, false);
			int? keyIsSuccessorFrom = row.Field<int?>("IsSuccessorFrom");
			if (keyIsSuccessorFrom.HasValue) this.invAggIsSuccessorFrom = ObjectStore.Get<EdmAggregate<IfcRelSequence>>(keyIsSuccessorFrom.Value, false);
			int? keyIsPredecessorTo = row.Field<int?>("IsPredecessorTo");
			if (keyIsPredecessorTo.HasValue) this.invAggIsPredecessorTo = ObjectStore.Get<EdmAggregate<IfcRelSequence>>(keyIsPredecessorTo.Value, false);
		}
	}
}
