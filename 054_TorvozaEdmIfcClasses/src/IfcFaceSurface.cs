/*
 * Extends IfcFace with a SameSense flag and a surface reference. LoadValues reads these after the
 * inherited Bounds column, and the surface is resolved through ObjectStore when FaceSurface is
 * read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFaceSurface : IfcFace, IfcSurfaceOrFaceSurface
    {

        #region Attributes

        private EdmUnknown refFaceSurface;

        #endregion

        #region Properties
        
        public bool? SameSense { get; private set; }
        public IfcSurface FaceSurface => refFaceSurface == null ? null : ObjectStore.Get<IfcSurface>(refFaceSurface);

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            SameSense = row.Field<bool?>("SameSense");
            var iFaceSurface = row.Field<int?>("FaceSurface");
            // The surface is stored as an EdmUnknown id wrapper; a null column leaves FaceSurface
            // returning null.
            if (iFaceSurface.HasValue) refFaceSurface = new EdmUnknown(iFaceSurface.Value);
        }
    }
}
