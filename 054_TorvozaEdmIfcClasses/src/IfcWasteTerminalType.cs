/*
 * Loads a waste terminal type row: inherited attributes load first, then the PredefinedType column
 * becomes an IfcWasteTerminalTypeEnum member.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcWasteTerminalType : IfcFlowTerminalType {
	    #region Attributes
	    public IfcWasteTerminalTypeEnum PredefinedType { get; private set; }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        // A DBNull value in this column comes back as null, which the check below skips.
	        string e_PredefinedType = row.Field<string>("PredefinedType");
	        if (!String.IsNullOrEmpty(e_PredefinedType)) {
	            // Empty text keeps the default member; unmatched text makes Enum.Parse throw.
	            PredefinedType = (IfcWasteTerminalTypeEnum)Enum.Parse(typeof(IfcWasteTerminalTypeEnum), e_PredefinedType);
	        }
	    }
	}
}
