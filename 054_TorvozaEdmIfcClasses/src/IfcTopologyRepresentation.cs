using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// The shape representation of a topology structure.
    /// </summary>
    /// <remarks>
    /// Representation of the items as they are expressed in the underlying geometric representation context.
    /// A new shape representation is created each time a shape is represented in a different geometric
    /// representation context, therefore there is exactly one IfcTopologyRepresentation in a given geometric
    /// representation context, as indicated by the ContextOfItems attribute of IfcRepresentation.
    /// </remarks>
    public class IfcTopologyRepresentation : IfcShapeModel
    {
        /// <summary>
        /// Adds no fields; only the IfcShapeModel values are loaded.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
