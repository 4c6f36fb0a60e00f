/*
 * Loads a surface model whose faces are an aggregate of connected face sets. LoadValues stores the
 * aggregate handle, and FbsmFaces resolves it through ObjectStore on each read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFaceBasedSurfaceModel : IfcGeometricRepresentationItem, IfcSurfaceOrFaceSurface
    {

        #region Attributes

        private EdmAggregate<IfcConnectedFaceSet> aggFbsmFaces;

        #endregion

        #region Properties
        
        public EdmAggregate<IfcConnectedFaceSet> FbsmFaces => aggFbsmFaces == null ? null : ObjectStore.Get<EdmAggregate<IfcConnectedFaceSet>>(aggFbsmFaces);

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iFbsmFaces = row.Field<int?>("FbsmFaces");
            // This runs after base.LoadValues, so the inherited columns are set first. If the
            // FbsmFaces column is null, the field is never assigned and FbsmFaces returns null.
            if (iFbsmFaces.HasValue) aggFbsmFaces = ObjectStore.Get<EdmAggregate<IfcConnectedFaceSet>>(iFbsmFaces.Value, false);
        }
    }
}
