/*
 * Project object with long-name and phase labels in Attributes, a RepresentationContexts aggregate
 * and a UnitsInContext reference. The unit assignment is cached as the typed instance itself, both
 * when set and when loaded, and the getter passes that instance to ObjectStore to resolve it.
 * LoadValues runs the base loader before reading either column.
 */
namespace Ifc.Base.IfcClasses
{
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcProject : IfcObject
	{
		Aggregate<IfcRepresentationContext> aggRepresentationContexts = null;
		/// <summary>
		/// Holds the instance itself, not a key wrapper. LoadValues fetches it from ObjectStore by
		/// key, and the setter caches the passed value after handing it to ObjectStore.
		/// </summary>
		IfcUnitAssignment refUnitsInContext = null;
		public IfcLabel LongName {
			get {
				return (IfcLabel)((string)Attributes["LongName"]);
			}
			set
			{
				SetAttribute("LongName", (string)value);
			}
		}
		
		public IfcLabel Phase {
			get {
				return (IfcLabel)((string)Attributes["Phase"]);
			}
			set
			{
				SetAttribute("Phase", (string)value);
			}
		}
		
		public Aggregate<IfcRepresentationContext> RepresentationContexts {
			get {
				if (aggRepresentationContexts == null) {
					return null;
				} else
				return ObjectStore.Get<Aggregate<IfcRepresentationContext>>(aggRepresentationContexts);
			}
			set
			{
				ObjectStore.SetAggregateAttribute(this, "RepresentationContexts", value);
				aggRepresentationContexts = value;
			}
		}
		
		public IfcUnitAssignment UnitsInContext {
			get {
				if (refUnitsInContext == null) {
					return null;
				} else
				return ObjectStore.Get<IfcUnitAssignment>(refUnitsInContext);
			}
			set
			{
				ObjectStore.SetInstanceAttribute(this, "UnitsInContext", value);
				refUnitsInContext = value;
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var attr = row.Field<long?>("RepresentationContexts");
			if (attr != null) {
				// A null RepresentationContexts column leaves the aggregate unset, independent of
				// UnitsInContext.
				aggRepresentationContexts = ObjectStore.Get<Aggregate<IfcRepresentationContext>>((int)attr, false, null);
			}
			var attr1 = row.Field<long?>("UnitsInContext");
			if (attr1 != null) {
				refUnitsInContext = ObjectStore.Get<IfcUnitAssignment>((int)attr1, false, null);
			}
		}
	}
}
