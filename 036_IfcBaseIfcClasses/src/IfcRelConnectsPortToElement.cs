/*
 * Connects a port to an element, each held only as an Unknown id. LoadValues fills the ids from
 * nullable columns after the base load, and the setters store the id SetInstanceAttribute returns.
 * The getters return null until an id is present and then resolve it through ObjectStore.Get.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelConnectsPortToElement : IfcRelConnects
	{
		private Unknown refRelatingPort;
		private Unknown refRelatedElement;

		public IfcPort RelatingPort
		{
			get { if (refRelatingPort == null) { return null; } else return ObjectStore.Get<IfcPort>(refRelatingPort); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcPort>(this, "RelatingPort", value); refRelatingPort = new Unknown((int)id); }
		}

		public IfcElement RelatedElement
		{
			get { if (refRelatedElement == null) { return null; } else return ObjectStore.Get<IfcElement>(refRelatedElement); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RelatedElement", value); refRelatedElement = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingPortID = row.Field<long?>("RelatingPort");
			if (RelatingPortID.HasValue)
			{
				refRelatingPort = new Unknown((int)RelatingPortID);
			}
			var RelatedElementID = row.Field<long?>("RelatedElement");
			if (RelatedElementID.HasValue)
			{
				refRelatedElement = new Unknown((int)RelatedElementID);
			}
		}
	}
}
