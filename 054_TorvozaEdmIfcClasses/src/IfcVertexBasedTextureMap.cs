/*
 * Loads a vertex-based texture map as two aggregate references, the texture vertices and the
 * texture points. Each is resolved through ObjectStore.Get from its integer column and resolved
 * again on every property read.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcVertexBasedTextureMap : EdmInstance {
	    #region Attributes
	    private EdmAggregate<IfcTextureVertex> aggTextureVertices;
	    public EdmAggregate<IfcTextureVertex> TextureVertices { get { return aggTextureVertices == null ? null : ObjectStore.Get<EdmAggregate<IfcTextureVertex>>((IEdmInstance)aggTextureVertices); } }
	    private EdmAggregate<IfcCartesianPoint> aggTexturePoints;
	    public EdmAggregate<IfcCartesianPoint> TexturePoints { get { return aggTexturePoints == null ? null : ObjectStore.Get<EdmAggregate<IfcCartesianPoint>>((IEdmInstance)aggTexturePoints); } }
	    #endregion
	    
	    /// <summary>
	    /// Only these two columns are read, because no base.LoadValues call is made.
	    /// </summary>
	    protected override void LoadValues(DataRow row) {
	        int? e_TextureVertices = row.Field<int?>("TextureVertices");
	        // The columns are handled independently, so one aggregate can be null while the other
	        // is set. A null column makes its property return null without calling ObjectStore.
	        if (e_TextureVertices.HasValue) {
	            aggTextureVertices = ObjectStore.Get<EdmAggregate<IfcTextureVertex>>(e_TextureVertices.Value, false);
	        }
	        int? e_TexturePoints = row.Field<int?>("TexturePoints");
	        if (e_TexturePoints.HasValue) {
	            aggTexturePoints = ObjectStore.Get<EdmAggregate<IfcCartesianPoint>>(e_TexturePoints.Value, false);
	        }
	    }
	}
}
