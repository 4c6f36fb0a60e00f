/*
 * Populates a project record from one DataRow. Inherited columns are read first by the base class.
 * The two text columns then become IfcLabel values, and two integer key columns become references
 * that the RepresentationContexts and UnitsInContext getters pass back through ObjectStore.
 */
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
	public class IfcProject : IfcObject
	{
		private EdmAggregate<IfcRepresentationContext> aggRepresentationContexts;
		private IfcUnitAssignment refUnitsInContext;
		public IfcLabel LongName
		{
			get;
			private set;
		}

		public IfcLabel Phase
		{
			get;
			private set;
		}

		public EdmAggregate<IfcRepresentationContext> RepresentationContexts
		{
			get
			{
				if (this.aggRepresentationContexts != null)
				{
					return ObjectStore.Get<EdmAggregate<IfcRepresentationContext>>(this.aggRepresentationContexts);
				}
				return null;
			}
		}
		public IfcUnitAssignment UnitsInContext
		{
			get
			{
				if (this.refUnitsInContext != null)
				{
					return ObjectStore.Get<IfcUnitAssignment>(this.refUnitsInContext);
				}
				return null;
			}
		}
		protected override void LoadValues(DataRow row)
		{
			base.LoadValues(row);
			this.LongName = (IfcLabel)row.Field<string>("LongName");
			this.Phase = (IfcLabel)row.Field<string>("Phase");
			// Field<int?> yields null for a DBNull column, so an absent key leaves the reference
			// field null, and its getter returns null without calling ObjectStore.
			int? representationContextsKey = row.Field<int?>("RepresentationContexts");
			if (representationContextsKey.HasValue)
			{
				this.aggRepresentationContexts = ObjectStore.Get<EdmAggregate<IfcRepresentationContext>>(representationContextsKey.Value, false);
			}
			int? unitsInContextKey = row.Field<int?>("UnitsInContext");
			if (unitsInContextKey.HasValue)
			{
				this.refUnitsInContext = ObjectStore.Get<IfcUnitAssignment>(unitsInContextKey.Value, false);
			}
		}
	}
}
