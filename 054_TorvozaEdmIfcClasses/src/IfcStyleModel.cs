using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A style model  is a special type of a representation that collects representation items for a common styling, 
    /// e.g. for an annotation layer. It shall be self-contained (isolated); any referenced items need to be of the same style model type. 
    /// The use of mapped representations is allowed within the representation items to allow for a repetitive assignment.
    /// </summary>
    public abstract class IfcStyleModel : IfcRepresentation
    {
        /// <summary>
        /// Kept so subclasses have a load step to chain to, even though it adds nothing itself.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
