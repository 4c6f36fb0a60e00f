/*
 * A vertex that is also an IfcPointOrVertexPoint. It stores its geometry as an EdmUnknown id and
 * resolves it to an IfcPoint through ObjectStore on each VertexGeometry read.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcVertexPoint : IfcVertex, IfcPointOrVertexPoint {
	    #region Attributes
	    private EdmUnknown refVertexGeometry;
	    public IfcPoint VertexGeometry { get { return refVertexGeometry == null ? null : ObjectStore.Get<IfcPoint>(refVertexGeometry); } }
	    #endregion
	    
	    protected override void LoadValues(DataRow row) {
	        // The base vertex values load first, then only the raw geometry id is kept.
	        base.LoadValues(row);
	        int? e_VertexGeometry = row.Field<int?>("VertexGeometry");
	        if (e_VertexGeometry.HasValue) {
	            refVertexGeometry = new EdmUnknown(e_VertexGeometry.Value);
	        }
	    }
	}
}
