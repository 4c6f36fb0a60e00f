/*
 * Product representation with name and description kept as strings in Attributes and a
 * Representations aggregate cached in a field. LoadValues fills the field from the row, the setter
 * hands a new aggregate to ObjectStore and then caches it, and the getter resolves it on each
 * read.
 */
namespace Ifc.Base.IfcClasses
{
	using System.ComponentModel;
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcProductRepresentation : Instance
	{
		/// <summary>
		/// Null until loaded or set; Representations returns null meanwhile.
		/// </summary>
		Aggregate<IfcRepresentation> aggRepresentations = null;
		public IfcLabel Name {
			get {
				return (IfcLabel)((string)Attributes["Name"]);
			}
			set
			{
				SetAttribute("Name", (string)value);
			}
		}
		
		public IfcText Description {
			get {
				return (IfcText)((string)Attributes["Description"]);
			}
			set
			{
				SetAttribute("Description", (string)value);
			}
		}
		
		public Aggregate<IfcRepresentation> Representations {
			get {
				if (aggRepresentations == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcRepresentation>>(aggRepresentations);
			}
			set
			{
				ObjectStore.SetAggregateAttribute(this, "Representations", value);
				aggRepresentations = value;
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			var attr = row.Field<long?>("Representations");
			if (attr != null) {
				aggRepresentations = ObjectStore.Get<Aggregate<IfcRepresentation>>((int)attr, false, null);
			}
		}
	}
}
