using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A callout that displays parameterized product geometry which follow their rules.
    /// </summary>
    public class IfcStructuredDimensionCallout : IfcDraughtingCallout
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
