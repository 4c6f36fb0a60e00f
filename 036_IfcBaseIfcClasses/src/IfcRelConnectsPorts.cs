/*
 * Connects two ports and an element that realizes the connection, all three held only as Unknown
 * ids. The setters store the id SetInstanceAttribute returns, and LoadValues fills each id from
 * its own nullable column after the base load. The getters resolve the ids through
 * ObjectStore.Get.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelConnectsPorts : IfcRelConnects
	{
		private Unknown refRelatingPort;
		private Unknown refRelatedPort;
		private Unknown refRealizingElement;

		public IfcPort RelatingPort
		{
			get { if (refRelatingPort == null) { return null; } else return ObjectStore.Get<IfcPort>(refRelatingPort); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcPort>(this, "RelatingPort", value); refRelatingPort = new Unknown((int)id); }
		}

		public IfcPort RelatedPort
		{
			get { if (refRelatedPort == null) { return null; } else return ObjectStore.Get<IfcPort>(refRelatedPort); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcPort>(this, "RelatedPort", value); refRelatedPort = new Unknown((int)id); }
		}

		public IfcElement RealizingElement
		{
			get { if (refRealizingElement == null) { return null; } else return ObjectStore.Get<IfcElement>(refRealizingElement); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RealizingElement", value); refRealizingElement = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// The columns are independent. For example, a row that has both port ids but a null
			// RealizingElement leaves RealizingElement returning null on a fresh instance, while
			// both port getters resolve.
			var RelatingPortID = row.Field<long?>("RelatingPort");
			if (RelatingPortID.HasValue)
			{
				refRelatingPort = new Unknown((int)RelatingPortID);
			}
			var RelatedPortID = row.Field<long?>("RelatedPort");
			if (RelatedPortID.HasValue)
			{
				refRelatedPort = new Unknown((int)RelatedPortID);
			}
			var RealizingElementID = row.Field<long?>("RealizingElement");
			if (RealizingElementID.HasValue)
			{
				refRealizingElement = new Unknown((int)RealizingElementID);
			}
		}
	}
}
