using System.Data;

namespace Ifc.Base.IfcClasses {

/// <summary>
/// A named table whose rows are held as an aggregate loaded from the store.
/// </summary>
public class IfcTable : Instance, IfcMetricValueSelect {
	private Aggregate<IfcTableRow> aggRows;
	/// <desciption>
	/// Name of the table. In case Is Heading is TRUE then IfcTable.Name is expected to have a value.
	/// </desciption>
	public string Name {
		get {
			// Per the documentation, Name is expected when a row is a heading. That rule is not
			// checked here.
			return (string) Attributes["Name"];
		}
		set { this.SetAttribute("Name", value); }
	}
	/// <desciption>
	/// The rows that make up this table.
	/// </desciption>
	public Aggregate<IfcTableRow> Rows {
		get {
			if (aggRows == null) return null;
			return ObjectStore.Get<Aggregate<IfcTableRow>>(aggRows);
		}
		// Registers the row aggregate with the store, then caches it.
		set { ObjectStore.SetAggregateAttribute<IfcTableRow>(this, "Rows", value); aggRows = value; }
	}
	protected override void LoadValues(DataRow row) {
		// Reads only the Rows column. No base columns are read for this type.
		long? val0 = row.Field<long?>("Rows");
		if (val0.HasValue) {
			aggRows = ObjectStore.Get<Aggregate<IfcTableRow>>((long) (int) val0.Value, false, null);
		}
	}
}

} // namespace Ifc.Base.IfcClasses
