/*
 * Connects an element to a structural member, both held only as Unknown ids. LoadValues reads each
 * id from its own nullable column after the base load, leaving a field unchanged when its column
 * is null. The setters store the id SetInstanceAttribute returns, and the getters resolve the ids
 * through ObjectStore.Get, returning null while unset.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelConnectsStructuralElement : IfcRelConnects
	{
		private Unknown refRelatingElement;
		private Unknown refRelatedStructuralMember;

		public IfcElement RelatingElement
		{
			get { if (refRelatingElement == null) { return null; } else return ObjectStore.Get<IfcElement>(refRelatingElement); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcElement>(this, "RelatingElement", value); refRelatingElement = new Unknown((int)id); }
		}

		public IfcStructuralMember RelatedStructuralMember
		{
			get { if (refRelatedStructuralMember == null) { return null; } else return ObjectStore.Get<IfcStructuralMember>(refRelatedStructuralMember); }
			// The returned id is narrowed to int before it is wrapped, just as LoadValues narrows
			// the long column value.
			set { var id = ObjectStore.SetInstanceAttribute<IfcStructuralMember>(this, "RelatedStructuralMember", value); refRelatedStructuralMember = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatingElementID = row.Field<long?>("RelatingElement");
			if (RelatingElementID.HasValue)
			{
				refRelatingElement = new Unknown((int)RelatingElementID);
			}
			var RelatedStructuralMemberID = row.Field<long?>("RelatedStructuralMember");
			if (RelatedStructuralMemberID.HasValue)
			{
				refRelatedStructuralMember = new Unknown((int)RelatedStructuralMemberID);
			}
		}
	}
}
