/*
 * A point structural action that adds no columns; its row loading is the base action's.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcStructuralPointAction : IfcStructuralAction
    {
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
