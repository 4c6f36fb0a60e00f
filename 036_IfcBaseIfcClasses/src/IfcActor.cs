/*
 * Extends IfcObject with a TheActor value of any type, held in the Attributes map, and a read-only
 * inverse collection IsActingUpon that is filled only when LoadValues finds its column in a data
 * row.
 */
using System.Runtime.Serialization;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	[DataContract()] // Interface: IfcObject
	public partial class IfcActor : IfcObject // Entity
	{ // Attributes
		public object TheActor { get { return Attributes["TheActor"]; } set { SetAttribute<object>("TheActor",value); } } 

		// Inverse Attributes
		private Aggregate<IfcRelAssignsToActor> invAggIsActingUpon; 
		public Aggregate<IfcRelAssignsToActor> IsActingUpon { get { if ( invAggIsActingUpon == null ) { return null; } return ObjectStore.Get<Aggregate<IfcRelAssignsToActor>>(invAggIsActingUpon); } }

		protected override void LoadValues(DataRow row)
		{
			// Inherited fields are loaded first, then the inverse link.
			base.LoadValues(row);

			{ long? ag = row.Field<long?>("IsActingUpon"); if(ag.HasValue) { invAggIsActingUpon = ObjectStore.Get<Aggregate<IfcRelAssignsToActor>>((int)ag); } }
		}
	} // ENTITY
} // NAMESPACE
