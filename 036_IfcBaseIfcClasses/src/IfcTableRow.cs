using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// One table row. Its cells are untyped values, and the owning table is found through an inverse
/// aggregate.
/// </summary>
public class IfcTableRow : Instance {
	private Aggregate<object> aggRowCells;
	private Aggregate<IfcTable> invAggRefOfTable;
	/// <desciption>
	/// If set to TRUE (for tables with an optional column attribute) or if in the table column 1 is missing (for tables with a required column attribute) indicates that the cells of this row are used as column headings.
	/// </desciption>
	public bool? IsHeading {
		get {
			// Null means the heading flag was not recorded. It is not the same as false.
			return (bool?) Attributes["IsHeading"];
		}
		set { this.SetAttribute("IsHeading", value); }
	}
	/// <desciption>
	/// The individual cell values that make up the table row.
	/// </desciption>
	public Aggregate<object> RowCells {
		get {
			if (aggRowCells == null) return null;
			return ObjectStore.Get<Aggregate<object>>(aggRowCells);
		}
		// The cells are held as object because a row may mix value types.
		set { ObjectStore.SetAggregateAttribute<object>(this, "RowCells", value); aggRowCells = value; }
	}
	/// <desciption>
	/// Table that uses the table row. 
	/// Cardinality: SET [1:1] because this inverse relationship is constrained bydocument information where clause (WR1), table must have at least one row.
	/// </desciption>
	public IfcTable OfTable {
		get {
			if (invAggRefOfTable == null) return null;
			// The inverse is documented as exactly one table. If there are more, only the first is
			// returned.
			Aggregate<IfcTable> invMbr = ObjectStore.Get<Aggregate<IfcTable>>(invAggRefOfTable);
			if (invMbr.Count > 0) {
				return invMbr[0];
			}
			// An empty inverse set reads as null, just like a missing one.
			return null;
		}
	}
	protected override void LoadValues(DataRow row) {
		long? val0 = row.Field<long?>("RowCells");
		if (val0.HasValue) {
			aggRowCells = ObjectStore.Get<Aggregate<object>>((long) (int) val0.Value, false, null);
		}
		long? val1 = row.Field<long?>("OfTable");
		if (val1.HasValue) {
			// The OfTable column holds the id of the inverse aggregate, not of the table itself.
			invAggRefOfTable = ObjectStore.Get<Aggregate<IfcTable>>((long) (int) val1.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
