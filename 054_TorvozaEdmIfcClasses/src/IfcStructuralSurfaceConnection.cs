/*
 * A surface structural connection with no columns of its own; loading passes straight to the base.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcStructuralSurfaceConnection : IfcStructuralConnection
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
