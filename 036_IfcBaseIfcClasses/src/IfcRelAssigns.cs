/*
 * Holds the shared side of assignment relationships: the RelatedObjectsType enum, kept in the
 * Attributes store, and the RelatedObjects aggregate, kept in a field that LoadValues fills from a
 * database row.
 */
using System;
using System.Data;

namespace Ifc.Base.IfcClasses
{
	public abstract class IfcRelAssigns : IfcRelationship
	{
		private Aggregate<IfcObjectDefinition> aggRelatedObjects;

		public IfcObjectTypeEnum? RelatedObjectsType
		{
			// A string is parsed only when Enum.IsDefined finds it as an exact member name, and a
			// stored enum value passes through unchanged. Anything else, including null or an
			// unmatched string, reads as null.
			get { var val = Attributes["RelatedObjectsType"]; if ((val is string) && !string.IsNullOrEmpty((string)val) && Enum.IsDefined(typeof(IfcObjectTypeEnum), val)) { return (IfcObjectTypeEnum)Enum.Parse(typeof(IfcObjectTypeEnum), (string)val); } else if (val is IfcObjectTypeEnum) { return (IfcObjectTypeEnum)val; } else return null; }
			set { this.SetAttribute<IfcObjectTypeEnum?>("RelatedObjectsType", value); }
		}

		public Aggregate<IfcObjectDefinition> RelatedObjects
		{
			get { if (aggRelatedObjects == null) { return null; } else return ObjectStore.Get<Aggregate<IfcObjectDefinition>>(aggRelatedObjects); }
			set { ObjectStore.SetAggregateAttribute<IfcObjectDefinition>(this, "RelatedObjects", value); aggRelatedObjects = value; }
		}
		/// <summary>
		/// Load the object's values(attributes/inverses) into memory from a database record.
		/// </summary>
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			var RelatedObjectsID = row.Field<long?>("RelatedObjects");
			// A null column leaves the field unchanged.
			if (RelatedObjectsID.HasValue)
			{
				aggRelatedObjects = ObjectStore.Get<Aggregate<IfcObjectDefinition>>((int)RelatedObjectsID, false);
			}
		}
	}
}
