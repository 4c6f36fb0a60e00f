/*
 * Work control with no attributes of its own. Loading is delegated entirely to IfcWorkControl.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcWorkPlan : IfcWorkControl {
	    #region Attributes
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	    }
	}
}
