/*
 * Group with no attributes of its own. Loading is delegated entirely to IfcGroup's LoadValues.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcZone : IfcGroup {
	    #region Attributes
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	    }
	}
}
