using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Defines the presentation style used for pieces of literal text.
    /// </summary>
    /// <remarks>
    /// The IfcTextStyle is a convenience container class that allows for all the attributes that are specific to text.
    /// </remarks>
    public class IfcTextStyle : IfcPresentationStyle, IfcPresentationStyleSelect
    {
        /// <summary>
        /// Adds no fields; loads only the presentation style values of the base.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
        }
    }
}
