/*
 * Discrete accessory with no values of its own; loading passes straight to IfcElementComponent.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDiscreteAccessory : IfcElementComponent
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }

    }
}
