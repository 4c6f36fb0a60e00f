/*
 * Loads a window's overall height and width as positive length measures, after IfcBuildingElement
 * has read its own columns.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcWindow : IfcBuildingElement {
	    #region Attributes
	    public IfcPositiveLengthMeasure OverallHeight { get; private set; }
	    public IfcPositiveLengthMeasure OverallWidth { get; private set; }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        // Both are assigned with no null check, through the measure type's decimal?
	        // conversion.
	        OverallHeight = (IfcPositiveLengthMeasure)row.Field<decimal?>("OverallHeight");
	        OverallWidth = (IfcPositiveLengthMeasure)row.Field<decimal?>("OverallWidth");
	    }
	}
}
