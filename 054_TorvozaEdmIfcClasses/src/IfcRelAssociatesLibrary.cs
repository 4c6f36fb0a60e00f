/*
 * Relies entirely on the association base class and reads no columns of its own.
 */
namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssociatesLibrary : IfcRelAssociates
    {
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
        }
    }
}
