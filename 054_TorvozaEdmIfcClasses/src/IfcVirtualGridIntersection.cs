/*
 * Loads a virtual grid intersection as two aggregate references, the intersecting axes and the
 * offset distances. Each is fetched through ObjectStore.Get from its integer column and fetched
 * again on every property read.
 */
using System.Data;
using Microsoft.SqlServer.Server;
using Acme.Edm.EdmClasses;
using Acme.Edm.IfcGuids;

namespace Torvoza.Edm.IfcClasses {
    public class IfcVirtualGridIntersection : EdmInstance {
	    #region Attributes
	    private EdmAggregate<IfcGridAxis> aggIntersectingAxes;
	    public EdmAggregate<IfcGridAxis> IntersectingAxes { get { return aggIntersectingAxes == null ? null : ObjectStore.Get<EdmAggregate<IfcGridAxis>>((IEdmInstance)aggIntersectingAxes); } }
	    private EdmAggregate<IfcLengthMeasure> aggOffsetDistances;
	    public EdmAggregate<IfcLengthMeasure> OffsetDistances { get { return aggOffsetDistances == null ? null : ObjectStore.Get<EdmAggregate<IfcLengthMeasure>>((IEdmInstance)aggOffsetDistances); } }
	    #endregion
	    
	    /// <summary>
	    /// No base.LoadValues call is made, so only these two columns are read.
	    /// </summary>
	    protected override void LoadValues(DataRow row) {
	        int? e_IntersectingAxes = row.Field<int?>("IntersectingAxes");
	        if (e_IntersectingAxes.HasValue) {
	            aggIntersectingAxes = ObjectStore.Get<EdmAggregate<IfcGridAxis>>(e_IntersectingAxes.Value, false);
	        }
	        // This aggregate holds length measures rather than instances, yet it is loaded by the
	        // same id lookup as the axes.
	        int? e_OffsetDistances = row.Field<int?>("OffsetDistances");
	        if (e_OffsetDistances.HasValue) {
	            aggOffsetDistances = ObjectStore.Get<EdmAggregate<IfcLengthMeasure>>(e_OffsetDistances.Value, false);
	        }
	    }
	}
}
