/*
 * Keeps the loop's vertex as an EdmUnknown that wraps the row's integer. ObjectStore is asked for
 * an IfcVertex only when LoopVertex is read.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcVertexLoop : IfcLoop {
	    #region Attributes
	    private EdmUnknown refLoopVertex;
	    public IfcVertex LoopVertex { get { return refLoopVertex == null ? null : ObjectStore.Get<IfcVertex>(refLoopVertex); } }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        base.LoadValues(row);
	        int? e_LoopVertex = row.Field<int?>("LoopVertex");
	        // A null column leaves the field null, so LoopVertex returns null.
	        if (e_LoopVertex.HasValue) {
	            refLoopVertex = new EdmUnknown(e_LoopVertex.Value);
	        }
	    }
	}
}
