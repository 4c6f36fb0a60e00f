/*
 * Abstract component type that adds nothing to loading; its values come from the IfcElementType
 * load.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcElementComponentType : IfcElementType
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }

    }
}
