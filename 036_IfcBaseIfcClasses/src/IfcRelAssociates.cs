/*
 * Holds the RelatedObjects aggregate for association relationships. LoadValues fetches it by the
 * row's id after the base load, and the getter returns null until the aggregate has been loaded or
 * set.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelAssociates : IfcRelationship
	{
		private Aggregate<IfcRoot> aggRelatedObjects;

		public Aggregate<IfcRoot> RelatedObjects
		{
			get { if (aggRelatedObjects == null) { return null; } else return ObjectStore.Get<Aggregate<IfcRoot>>(aggRelatedObjects); }
			set { ObjectStore.SetAggregateAttribute<IfcRoot>(this, "RelatedObjects", value); aggRelatedObjects = value; }
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatedObjectsID = row.Field<long?>("RelatedObjects");
			if (RelatedObjectsID.HasValue)
			{
				aggRelatedObjects = ObjectStore.Get<Aggregate<IfcRoot>>((int)RelatedObjectsID, false);
			}
		}
	}
}
