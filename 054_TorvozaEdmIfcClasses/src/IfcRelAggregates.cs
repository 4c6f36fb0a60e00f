/*
 * Reads no columns of its own; loading an aggregation record is left entirely to the decomposition
 * base class.
 */
namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAggregates : IfcRelDecomposes
    {
        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
        }
    }
}
