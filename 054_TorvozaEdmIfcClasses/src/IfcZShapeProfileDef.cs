/*
 * Loads a Z-shaped profile from a data row: the parameterized profile attributes come from the
 * base type, then six length columns are each cast to IfcPositiveLengthMeasure and stored in
 * properties that only this class can set.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcZShapeProfileDef : IfcParameterizedProfileDef {
	    #region Attributes
	    /// <summary>
	    /// The setters are private, so LoadValues is the only place in this class that assigns
	    /// these dimensions.
	    /// </summary>
	    public IfcPositiveLengthMeasure Depth { get; private set; }
	    public IfcPositiveLengthMeasure FlangeWidth { get; private set; }
	    public IfcPositiveLengthMeasure WebThickness { get; private set; }
	    public IfcPositiveLengthMeasure FlangeThickness { get; private set; }
	    public IfcPositiveLengthMeasure FilletRadius { get; private set; }
	    public IfcPositiveLengthMeasure EdgeRadius { get; private set; }
	    #endregion
	    
	    /// <summary>
	    /// Runs base.LoadValues first; each dimension is cast from a nullable decimal, so a null
	    /// column does not throw here.
	    /// </summary>
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        // Columns are read in declaration order; a missing column makes Field throw and leaves
	        // the dimensions after it unassigned.
	        Depth = (IfcPositiveLengthMeasure)row.Field<decimal?>("Depth");
	        FlangeWidth = (IfcPositiveLengthMeasure)row.Field<decimal?>("FlangeWidth");
	        WebThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("WebThickness");
	        FlangeThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("FlangeThickness");
	        FilletRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("FilletRadius");
	        EdgeRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("EdgeRadius");
	    }
	}
}
