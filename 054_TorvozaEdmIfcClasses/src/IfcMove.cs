/*
 * Task that adds two place references and a punch list aggregate, read as integer keys after the
 * task and process columns load. At load time, MoveFrom and MoveTo keep only an EdmUnknown
 * wrapping the key, while PunchList is fetched from ObjectStore during load. Every getter passes
 * its stored handle back to ObjectStore on access. Each getter returns null when its column was
 * null.
 */
using System.Data;
using Torvoza.Edm.Exceptions;

namespace Torvoza.Edm.IfcClasses
{
	public class IfcMove : IfcTask
	{
		private EdmUnknown refMoveFrom = null;
		public IfcSpatialStructureElement MoveFrom
		{
			get
			{
				if (refMoveFrom == null) return null;
				else return ObjectStore.Get<IfcSpatialStructureElement>(refMoveFrom);
			}
		}
		private EdmUnknown refMoveTo = null;
		public IfcSpatialStructureElement MoveTo
		{
			get
			{
				if (refMoveTo == null) return null;
				else return ObjectStore.Get<IfcSpatialStructureElement>(refMoveTo);
			}
		}
		private EdmAggregate<IfcText> aggPunchList = null;
		public EdmAggregate<IfcText> PunchList
		{
			get
			{
				if (aggPunchList == null) return null;
				else return ObjectStore.Get<EdmAggregate<IfcText>>(aggPunchList);
			}
		}
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			int? keyMoveFrom = row.Field<int?>("MoveFrom");
			if (keyMoveFrom.HasValue) this.refMoveFrom = new EdmUnknown(keyMoveFrom.Value);
			int? keyMoveTo = row.Field<int?>("MoveTo");
			if (keyMoveTo.HasValue) this.refMoveTo = new EdmUnknown(keyMoveTo.Value);
			int? keyPunchList = row.Field<int?>("PunchList");
			if (keyPunchList.HasValue) this.aggPunchList = ObjectStore.Get<EdmAggregate<IfcText>>(keyPunchList.Value, false);
		}
	}
}
