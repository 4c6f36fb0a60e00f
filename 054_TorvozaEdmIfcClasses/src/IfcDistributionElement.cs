/*
 * Distribution element that adds no values; loading goes straight to IfcElement.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDistributionElement : IfcElement
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }

    }
}
