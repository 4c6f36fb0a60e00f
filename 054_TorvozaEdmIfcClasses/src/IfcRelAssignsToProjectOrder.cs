/*
 * Keeps the relating control and assigned objects of its base classes and reads no further
 * columns.
 */
namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssignsToProjectOrder : IfcRelAssignsToControl
    {
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
        }
    }
}
