/*
 * Vertex type with no attributes of its own. LoadValues only forwards the row to its topological
 * base.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcVertex : IfcTopologicalRepresentationItem {
	    #region Attributes
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	    }
	}
}
