/*
 * Element with no attributes of its own. LoadValues passes the row straight to IfcElement's
 * loader.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcVirtualElement : IfcElement {
	    #region Attributes
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	    }
	}
}
