/*
 * Loads window lining values from a data row: four depths and thicknesses as positive length
 * measures, four transom and mullion offsets as normalised ratio measures, and a shape aspect
 * reference. The reference comes from ObjectStore.Get at load time, is kept in a field, and is
 * passed back to ObjectStore on each ShapeAspectStyle read.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcWindowLiningProperties : IfcPropertySetDefinition {
	    #region Attributes
	    public IfcPositiveLengthMeasure LiningDepth { get; private set; }
	    public IfcPositiveLengthMeasure LiningThickness { get; private set; }
	    public IfcPositiveLengthMeasure TransomThickness { get; private set; }
	    public IfcPositiveLengthMeasure MullionThickness { get; private set; }
	    /// <summary>
	    /// The offsets use the normalised ratio measure, unlike the four length values above them.
	    /// </summary>
	    public IfcNormalisedRatioMeasure FirstTransomOffset { get; private set; }
	    public IfcNormalisedRatioMeasure SecondTransomOffset { get; private set; }
	    public IfcNormalisedRatioMeasure FirstMullionOffset { get; private set; }
	    public IfcNormalisedRatioMeasure SecondMullionOffset { get; private set; }
	    private IfcShapeAspect refShapeAspectStyle;
	    public IfcShapeAspect ShapeAspectStyle { get { return refShapeAspectStyle == null ? null : ObjectStore.Get<IfcShapeAspect>((IEdmInstance)refShapeAspectStyle); } }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        // The base values load first, so the inherited property set columns are in place
	        // before these are read.
	        base.LoadValues(row);
	        // The eight measures are assigned with no null check, so a reload overwrites every one
	        // of them.
	        LiningDepth = (IfcPositiveLengthMeasure)row.Field<decimal?>("LiningDepth");
	        LiningThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("LiningThickness");
	        TransomThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("TransomThickness");
	        MullionThickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("MullionThickness");
	        FirstTransomOffset = (IfcNormalisedRatioMeasure)row.Field<decimal?>("FirstTransomOffset");
	        SecondTransomOffset = (IfcNormalisedRatioMeasure)row.Field<decimal?>("SecondTransomOffset");
	        FirstMullionOffset = (IfcNormalisedRatioMeasure)row.Field<decimal?>("FirstMullionOffset");
	        SecondMullionOffset = (IfcNormalisedRatioMeasure)row.Field<decimal?>("SecondMullionOffset");
	        int? e_ShapeAspectStyle = row.Field<int?>("ShapeAspectStyle");
	        // A null column leaves the field null, and the getter then returns null without
	        // calling ObjectStore.
	        if (e_ShapeAspectStyle.HasValue) {
	            refShapeAspectStyle = ObjectStore.Get<IfcShapeAspect>(e_ShapeAspectStyle.Value, false);
	        }
	    }
	}
}
