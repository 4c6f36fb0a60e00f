/*
 * Abstract component that adds nothing to loading; its values come from the IfcElement load.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcElementComponent : IfcElement
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }

    }
}
