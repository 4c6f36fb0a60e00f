/*
 * Dependency between two properties, with name, description and expression text in Attributes and
 * the depending and dependant properties held as Unknown key wrappers. Setters hand the property
 * to ObjectStore and keep the returned key, and LoadValues wraps the row's keys the same way. Each
 * getter resolves its wrapper to an IfcProperty on read, or returns null when unset.
 */
namespace Ifc.Base.IfcClasses
{
	using System;
	
	using System.ComponentModel;
	using System.Data;
	
	using static IfcConstants;
	
	public class IfcPropertyDependencyRelationship : Instance
	{
		/// <summary>
		/// Each reference stays null until a key is loaded or set. The two are independent, so one
		/// side may be present without the other.
		/// </summary>
		Unknown refDependingProperty = null;
		Unknown refDependantProperty = null;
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
		
		public IfcText Expression {
			get {
				return (IfcText)((string)Attributes["Expression"]);
			}
			set
			{
				SetAttribute("Expression", (string)value);
			}
		}
		
		public IfcProperty DependingProperty {
			get {
				if (refDependingProperty == null) {
					return null;
				} else
					return ObjectStore.Get<IfcProperty>(refDependingProperty);
			}
			set
			{
				Int64 key = ObjectStore.SetInstanceAttribute(this, "DependingProperty", value);
				refDependingProperty = new Unknown((int)key);
			}
		}
		
		public IfcProperty DependantProperty {
			get {
				if (refDependantProperty == null) {
					return null;
				} else
					return ObjectStore.Get<IfcProperty>(refDependantProperty);
			}
			set
			{
				Int64 key = ObjectStore.SetInstanceAttribute(this, "DependantProperty", value);
				refDependantProperty = new Unknown((int)key);
			}
		}
		
		protected override void LoadValues(DataRow row)
		{
			var attr = row.Field<long?>("DependingProperty");
			if (attr != null) {
				refDependingProperty = new Unknown((int)attr);
			}
			var attr1 = row.Field<long?>("DependantProperty");
			if (attr1 != null) {
				refDependantProperty = new Unknown((int)attr1);
			}
		}
	}
}
