/*
 * Adds no values of its own; LoadValues only passes the row to the draughting callout relationship
 * base.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDimensionCalloutRelationship : IfcDraughtingCalloutRelationship
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }

    }
}
