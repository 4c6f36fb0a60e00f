/*
 * Adds no columns of its own; loading delegates entirely to IfcDistributionFlowElement.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFlowStorageDevice : IfcDistributionFlowElement
    {
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
