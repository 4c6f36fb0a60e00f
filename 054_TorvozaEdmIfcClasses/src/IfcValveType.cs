/*
 * Reads a valve type row: inherited attributes load first, then the PredefinedType text becomes an
 * IfcValveTypeEnum member.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcValveType : IfcFlowControllerType {
	    #region Attributes
	    /// <summary>
	    /// Set only by LoadValues; it stays at the enum's default until a non-empty column parses.
	    /// </summary>
	    public IfcValveTypeEnum PredefinedType { get; private set; }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        string e_PredefinedType = row.Field<string>("PredefinedType");
	        if (!String.IsNullOrEmpty(e_PredefinedType)) {
	            // Empty text leaves the default member; text naming no IfcValveTypeEnum member
	            // throws.
	            PredefinedType = (IfcValveTypeEnum)Enum.Parse(typeof(IfcValveTypeEnum), e_PredefinedType);
	        }
	    }
	}
}
