/*
 * Loads a tube bundle type from a data row: the base values first, then the PredefinedType text,
 * parsed into IfcTubeBundleTypeEnum.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcTubeBundleType : IfcEnergyConversionDeviceType {
	    #region Attributes
	    public IfcTubeBundleTypeEnum PredefinedType { get; private set; }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        string e_PredefinedType = row.Field<string>("PredefinedType");
	        // A null or empty column skips parsing, so PredefinedType keeps its earlier value,
	        // which is the enum's zero member on a new instance. An unknown name makes Enum.Parse
	        // throw.
	        if (!String.IsNullOrEmpty(e_PredefinedType)) {
	            PredefinedType = (IfcTubeBundleTypeEnum)Enum.Parse(typeof(IfcTubeBundleTypeEnum), e_PredefinedType);
	        }
	    }
	}
}
