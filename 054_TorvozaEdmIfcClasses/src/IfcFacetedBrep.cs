/*
 * Adds no columns; loading reads only the inherited Outer shell reference from
 * IfcManifoldSolidBrep.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFacetedBrep : IfcManifoldSolidBrep
    {
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
