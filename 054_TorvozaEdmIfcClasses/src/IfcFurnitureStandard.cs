/*
 * Adds no columns; loading delegates entirely to IfcControl.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcFurnitureStandard : IfcControl
    {
        protected override void LoadValues(System.Data.DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
