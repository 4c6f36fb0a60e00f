/*
 * Connects a structural activity to a relating element. The activity is held as an Unknown id and
 * resolved through ObjectStore.Get, while the element is stored untyped in Attributes.
 */
using System.Data;
 
namespace Ifc.Base.IfcClasses
{
	public class IfcRelConnectsStructuralActivity : IfcRelConnects
	{
		private Unknown refRelatedStructuralActivity;

		public object RelatingElement
		{
			// Returns the raw Attributes entry without conversion. Unlike
			// RelatedStructuralActivity, this class's LoadValues does not read it and ObjectStore
			// does not resolve it.
			get { return Attributes["RelatingElement"]; }
			set { this.SetAttribute<object>("RelatingElement", value); }
		}

		public IfcStructuralActivity RelatedStructuralActivity
		{
			get { if (refRelatedStructuralActivity == null) { return null; } else return ObjectStore.Get<IfcStructuralActivity>(refRelatedStructuralActivity); }
			set { var id = ObjectStore.SetInstanceAttribute<IfcStructuralActivity>(this, "RelatedStructuralActivity", value); refRelatedStructuralActivity = new Unknown((int)id); }
		}

		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatedStructuralActivityID = row.Field<long?>("RelatedStructuralActivity");
			if (RelatedStructuralActivityID.HasValue)
			{
				refRelatedStructuralActivity = new Unknown((int)RelatedStructuralActivityID);
			}
		}
	}
}
