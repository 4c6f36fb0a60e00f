/*
 * Abstract base for connection relationships; it reads no columns beyond those of IfcRelationship.
 */
namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcRelConnects : IfcRelationship
    {
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
        }
    }
}
