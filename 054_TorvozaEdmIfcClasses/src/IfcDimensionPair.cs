/*
 * Pair relationship with no values of its own; all loading is inherited.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDimensionPair : IfcDraughtingCalloutRelationship
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
