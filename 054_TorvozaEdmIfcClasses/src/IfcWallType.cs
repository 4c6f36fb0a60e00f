/*
 * Loads a wall type row, filling the building element type attributes through base.LoadValues and
 * then parsing the PredefinedType text into an IfcWallTypeEnum member.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcWallType : IfcBuildingElementType {
	    #region Attributes
	    public IfcWallTypeEnum PredefinedType { get; private set; }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        // Field<string> throws if the row has no PredefinedType column at all.
	        string e_PredefinedType = row.Field<string>("PredefinedType");
	        if (!String.IsNullOrEmpty(e_PredefinedType)) {
	            // An empty column leaves the enum default; text naming no member throws.
	            PredefinedType = (IfcWallTypeEnum)Enum.Parse(typeof(IfcWallTypeEnum), e_PredefinedType);
	        }
	    }
	}
}
