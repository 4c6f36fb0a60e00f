/*
 * Adds no columns of its own; loading delegates entirely to IfcElementComponent.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class IfcFastener : IfcElementComponent
    {
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
