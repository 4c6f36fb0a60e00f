using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// The IfcSymbolStyle determines the high-level style of a symbol.
    /// HISTORY: New entity in IFC Release 2x2.
    /// </summary>
    public class IfcSymbolStyle : IfcPresentationStyle, IfcPresentationStyleSelect
    {
        /// <summary>
        /// Adds no attributes; the override only forwards to the base loader.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
