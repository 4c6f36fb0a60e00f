/*
 * Loads a window style after the type product values: construction and operation types parsed from
 * text columns with Enum.Parse, and two nullable Boolean flags.
 */
using System;
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcWindowStyle : IfcTypeProduct {
	    #region Attributes
	    public IfcWindowStyleConstructionEnum ConstructionType { get; private set; }
	    public IfcWindowStyleOperationEnum OperationType { get; private set; }
	    public Boolean? ParameterTakesPrecedence { get; private set; }
	    public Boolean? Sizeable { get; private set; }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        string e_ConstructionType = row.Field<string>("ConstructionType");
	        // Empty or null text leaves ConstructionType at its earlier value, which is the enum's
	        // zero member on a new instance.
	        if (!String.IsNullOrEmpty(e_ConstructionType)) {
	            ConstructionType = (IfcWindowStyleConstructionEnum)Enum.Parse(typeof(IfcWindowStyleConstructionEnum), e_ConstructionType);
	        }
	        string e_OperationType = row.Field<string>("OperationType");
	        // This is parsed the same way, and a bad name throws from Enum.Parse.
	        if (!String.IsNullOrEmpty(e_OperationType)) {
	            OperationType = (IfcWindowStyleOperationEnum)Enum.Parse(typeof(IfcWindowStyleOperationEnum), e_OperationType);
	        }
	        // Both flags are null whenever their column is null. No default is substituted.
	        ParameterTakesPrecedence = row.Field<Boolean?>("ParameterTakesPrecedence");
	        Sizeable = row.Field<Boolean?>("Sizeable");
	    }
	}
}
