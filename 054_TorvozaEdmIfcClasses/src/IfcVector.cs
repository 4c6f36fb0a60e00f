/*
 * Loads a vector's magnitude and its direction. The direction object from ObjectStore.Get is kept
 * in a field and looked up again through ObjectStore each time Orientation is read.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcVector : IfcGeometricRepresentationItem, IfcVectorOrDirection {
	    #region Attributes
	    public IfcLengthMeasure Magnitude { get; private set; }
	    private IfcDirection refOrientation;
	    public IfcDirection Orientation { get { return refOrientation == null ? null : ObjectStore.Get<IfcDirection>((IEdmInstance)refOrientation); } }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        // Magnitude is assigned even when the column is null, through IfcLengthMeasure's
	        // conversion from decimal?.
	        Magnitude = (IfcLengthMeasure)row.Field<decimal?>("Magnitude");
	        int? e_Orientation = row.Field<int?>("Orientation");
	        // Without a value the field stays null, so Orientation returns null.
	        if (e_Orientation.HasValue) {
	            refOrientation = ObjectStore.Get<IfcDirection>(e_Orientation.Value, false);
	        }
	    }
	}
}
