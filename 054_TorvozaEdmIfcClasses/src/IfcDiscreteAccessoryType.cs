/*
 * Discrete accessory type with no values of its own; loading passes straight to
 * IfcElementComponentType.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcDiscreteAccessoryType : IfcElementComponentType
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }

    }
}
