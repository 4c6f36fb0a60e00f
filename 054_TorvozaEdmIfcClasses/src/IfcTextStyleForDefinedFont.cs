using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A text style definition of the text color.
    /// </summary>
    /// <remarks>It is used if the font is present as an explicitly defined drawing item of a character oriented font representation. In this case attributes of
    /// the text style like text height (used to scale the defined text) and text slant angle need to be considered during
    /// presentation. An example is the presentation of a predefined stroke font (using the IfcPreDefinedStrokeFont) or when it uses
    /// characters described as a composite curve of lines and arcs.</remarks>
    public class IfcTextStyleForDefinedFont : EdmInstance, IfcCharacterStyleSelect
    {
        /// <summary>
        /// Reads nothing from the row and does not call a base loader, so instances carry no loaded
        /// values.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // Intentionally left blank.
        }
    }
}
