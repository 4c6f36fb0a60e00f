using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A styled representation  is a special type of a representation that collects representation items for a common styling.
    /// All style attributes are added directly and independent of any external context. 
    /// </summary>
    public class IfcStyledRepresentation : IfcStyleModel
    {
        /// <summary>
        /// Adds no attributes; all representation data comes from the base loader.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
