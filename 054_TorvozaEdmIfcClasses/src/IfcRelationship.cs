/*
 * Abstract root of the relationship classes; it reads no columns beyond those of IfcRoot.
 */
namespace Torvoza.Edm.IfcClasses
{
    public abstract class IfcRelationship : IfcRoot
    {
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
        }
    }
}
