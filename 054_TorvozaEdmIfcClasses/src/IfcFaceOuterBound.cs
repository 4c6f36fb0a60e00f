/*
 * Adds no columns of its own; loading runs only IfcFaceBound's Orientation and Bound reads.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFaceOuterBound : IfcFaceBound
    {
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
