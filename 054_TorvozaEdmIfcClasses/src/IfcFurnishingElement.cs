/*
 * Adds no columns of its own; loading delegates entirely to IfcElement.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFurnishingElement : IfcElement
    {
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
