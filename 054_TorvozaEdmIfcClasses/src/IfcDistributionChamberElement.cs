/*
 * Chamber element that adds nothing to loading; its values come from the
 * IfcDistributionFlowElement load.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDistributionChamberElement : IfcDistributionFlowElement
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }

    }
}
