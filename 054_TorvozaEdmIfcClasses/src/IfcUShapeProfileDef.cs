/*
 * Reads the eight U-shape profile dimensions from a data row after the base profile values,
 * converting each nullable decimal column to its measure type through an explicit cast.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcUShapeProfileDef : IfcParameterizedProfileDef {
	    #region Attributes
	    public IfcPositiveLengthMeasure Depth { get; private set; }
	    public IfcPositiveLengthMeasure FlangeWidth { get; private set; }
	    public IfcPositiveLengthMeasure WebThickness { get; private set; }
	    public IfcPositiveLengthMeasure FlangeThickness { get; private set; }
	    public IfcPositiveLengthMeasure FilletRadius { get; private set; }
	    public IfcPositiveLengthMeasure EdgeRadius { get; private set; }
	    /// <summary>
	    /// This is the only member typed as a plane angle. The seven others are positive length
	    /// measures.
	    /// </summary>
	    public IfcPlaneAngleMeasure FlangeSlope { get; private set; }
	    public IfcPositiveLengthMeasure CentreOfGravityInX { get; private set; }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        // The base call runs first, so the inherited profile attributes are set before these
	        // columns are read. Each Field call throws if its column is missing from the row's
	        // table.
	        base.LoadValues(row);
	        Depth = (IfcPositiveLengthMeasure)row.Field<decimal?>("Depth");
	        FlangeWidth = (IfcPositiveLengthMeasure)row.Field<decimal?>("FlangeWidth");
	        WebThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("WebThickness");
	        FlangeThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("FlangeThickness");
	        FilletRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("FilletRadius");
	        EdgeRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("EdgeRadius");
	        FlangeSlope = (IfcPlaneAngleMeasure)row.Field<decimal?>("FlangeSlope");
	        // Every assignment has no null check, so reloading from a row overwrites all eight
	        // values.
	        CentreOfGravityInX = (IfcPositiveLengthMeasure)row.Field<decimal?>("CentreOfGravityInX");
	    }
	}
}
