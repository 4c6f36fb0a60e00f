/*
 * Reads water quality values from a data row after the material property values: potability as a
 * nullable Boolean and six measures converted from nullable decimal columns.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcWaterProperties : IfcMaterialProperties {
	    #region Attributes
	    /// <summary>
	    /// This is null whenever the column is null, since Field&lt;Boolean?&gt; maps DBNull to
	    /// null.
	    /// </summary>
	    public Boolean? IsPotable { get; private set; }
	    public IfcIonConcentrationMeasure Hardness { get; private set; }
	    public IfcIonConcentrationMeasure AlkalinityConcentration { get; private set; }
	    public IfcIonConcentrationMeasure AcidityConcentration { get; private set; }
	    public IfcNormalisedRatioMeasure ImpuritiesContent { get; private set; }
	    public IfcPHMeasure PHLevel { get; private set; }
	    public IfcNormalisedRatioMeasure DissolvedSolidsContent { get; private set; }
	    #endregion
	    
	    /// <summary>
	    /// Every property is assigned unconditionally, so reloading from a row overwrites all seven
	    /// earlier values.
	    /// </summary>
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        IsPotable = row.Field<Boolean?>("IsPotable");
	        Hardness = (IfcIonConcentrationMeasure)row.Field<decimal?>("Hardness");
	        AlkalinityConcentration = (IfcIonConcentrationMeasure)row.Field<decimal?>("AlkalinityConcentration");
	        AcidityConcentration = (IfcIonConcentrationMeasure)row.Field<decimal?>("AcidityConcentration");
	        // The ratio measures use the same decimal? cast as the concentration and pH values.
	        ImpuritiesContent = (IfcNormalisedRatioMeasure)row.Field<decimal?>("ImpuritiesContent");
	        PHLevel = (IfcPHMeasure)row.Field<decimal?>("PHLevel");
	        DissolvedSolidsContent = (IfcNormalisedRatioMeasure)row.Field<decimal?>("DissolvedSolidsContent");
	    }
	}
}
