/*
 * Holds a unit assignment's units as an aggregate reference, taken from the row's integer Units
 * column through ObjectStore.Get and looked up again on each read.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcUnitAssignment : EdmInstance {
	    #region Attributes
	    private EdmAggregate<IfcUnit> aggUnits;
	    public EdmAggregate<IfcUnit> Units { get { return aggUnits == null ? null : ObjectStore.Get<EdmAggregate<IfcUnit>>((IEdmInstance)aggUnits); } }
	    #endregion
	    
	    /// <summary>
	    /// There is no base.LoadValues call here, so only the Units column is read.
	    /// </summary>
	    protected override void LoadValues(DataRow row) {
	        int? e_Units = row.Field<int?>("Units");
	        // A null column leaves the field null, and Units then returns null.
	        if (e_Units.HasValue) {
	            aggUnits = ObjectStore.Get<EdmAggregate<IfcUnit>>(e_Units.Value, false);
	        }
	    }
	}
}
