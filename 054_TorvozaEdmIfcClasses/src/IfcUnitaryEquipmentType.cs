/*
 * Loads one unitary equipment type from a data row: inherited attributes are filled by the base
 * type's LoadValues, then the PredefinedType text column is parsed into its enum member.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcUnitaryEquipmentType : IfcEnergyConversionDeviceType {
	    #region Attributes
	    public IfcUnitaryEquipmentTypeEnum PredefinedType { get; private set; }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        string e_PredefinedType = row.Field<string>("PredefinedType");
	        // Whitespace-only text passes this check and then fails in Enum.Parse.
	        if (!String.IsNullOrEmpty(e_PredefinedType)) {
	            // An empty column keeps the enum default; unknown or differently cased text makes
	            // Enum.Parse throw.
	            PredefinedType = (IfcUnitaryEquipmentTypeEnum)Enum.Parse(typeof(IfcUnitaryEquipmentTypeEnum), e_PredefinedType);
	        }
	    }
	}
}
