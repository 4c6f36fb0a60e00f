/*
 * Extends the manifold solid with an aggregate of void shells. The inherited Outer shell is loaded
 * first, then the Voids handle, which the property resolves through ObjectStore on each read.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFacetedBrepWithVoids : IfcManifoldSolidBrep
    {

        #region Attributes

        private EdmAggregate<IfcClosedShell> aggVoids;
        
        #endregion

        #region Properties

        public EdmAggregate<IfcClosedShell> Voids => aggVoids == null ? null : ObjectStore.Get<EdmAggregate<IfcClosedShell>>(aggVoids);

        #endregion

        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
            var iVoids = row.Field<int?>("Voids");
            // A null Voids column leaves aggVoids null, so Voids returns null.
            if (iVoids.HasValue) aggVoids = ObjectStore.Get<EdmAggregate<IfcClosedShell>>(iVoids.Value, false);
        }
    }
}
