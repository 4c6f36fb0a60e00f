/*
 * Connects two elements, together with connection geometry. All three references are held only as
 * Unknown ids. LoadValues takes them from nullable row columns after the base load, each setter
 * takes the id SetInstanceAttribute returns, and each getter resolves its id through
 * ObjectStore.Get, returning null while the field is unset.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelConnectsElements : IfcRelConnects
	{
		private Unknown refConnectionGeometry;
		private Unknown refRelatingElement;
		private Unknown refRelatedElement;

		public IfcConnectionGeometry ConnectionGeometry
		{
			get { if (refConnectionGeometry == null) { return null; } else return ObjectStore.Get<IfcConnectionGeometry>(refConnectionGeometry); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcConnectionGeometry>(this, "ConnectionGeometry", value); refConnectionGeometry = new Unknown((int)id); }
		}

		public IfcElement RelatingElement
		{
			get { if (refRelatingElement == null) { return null; } else return ObjectStore.Get<IfcElement>(refRelatingElement); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RelatingElement", value); refRelatingElement = new Unknown((int)id); }
		}

		public IfcElement RelatedElement
		{
			get { if (refRelatedElement == null) { return null; } else return ObjectStore.Get<IfcElement>(refRelatedElement); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RelatedElement", value); refRelatedElement = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			// The three columns are read independently. For example, a row that has
			// RelatingElement and RelatedElement ids but a null ConnectionGeometry leaves
			// ConnectionGeometry returning null on a fresh instance, while both element getters
			// resolve.
			var ConnectionGeometryID = row.Field<long?>("ConnectionGeometry");
			if (ConnectionGeometryID.HasValue)
			{
				refConnectionGeometry = new Unknown((int)ConnectionGeometryID);
			}
			var RelatingElementID = row.Field<long?>("RelatingElement");
			if (RelatingElementID.HasValue)
			{
				refRelatingElement = new Unknown((int)RelatingElementID);
			}
			var RelatedElementID = row.Field<long?>("RelatedElement");
			if (RelatedElementID.HasValue)
			{
				refRelatedElement = new Unknown((int)RelatedElementID);
			}
		}
	}
}
