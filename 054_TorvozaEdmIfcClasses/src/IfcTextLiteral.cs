using System;
using System.Data;
using System.Linq;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A text literal that presents the final appearance of the text.
    /// </summary>
    /// <remarks>It contains the string plus orientation and placement information.  The direction in which the text is expected to
    /// be written is indicated by the IfcTextPath. If the text path is right or left, then the ascender line is either horizontal or
    /// rotated by the Angle attribute from the Placement justification point. The text is presented in typed characters. 
    /// The IfcTextLiteral consists in principle of a planar box with an alignment and a presentation form. The general type of
    /// alignment (e.g. Left, Upright) may also implicitly determine the direction of writing (Left or Right). The IfcTextLiteral
    /// (convenience class) provides a simple text writing characteristic. Clipped text writing is indicated when using the subtype
    /// IfcTextLiteralWithExtent.</remarks>
    public class IfcTextLiteral : IfcGeometricRepresentationItem
    {
        /// <summary>
        /// Text string of any character entered at the appropriate place.
        /// </summary>
        public IfcPresentableText Literal { get; private set; }

        /// <summary>
        /// Direction in which the characters are expected to run.
        /// </summary>
        public IfcTextPath Path { get; private set; }

        /// <summary>
        /// Reads the text and its direction after the geometric item values.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);

            // The literal comes from a string column; null is passed to the IfcPresentableText
            // conversion.
            this.Literal = (IfcPresentableText) row.Field<string>("Literal");

            string Path = row.Field<string>("Path");
            // Path is set only for a non-empty name, otherwise it keeps the enum default; an
            // unknown name makes Enum.Parse throw.
            if (!String.IsNullOrEmpty(Path))
                this.Path = (IfcTextPath)Enum.Parse(typeof(IfcTextPath), Path);
        }
    }
}
