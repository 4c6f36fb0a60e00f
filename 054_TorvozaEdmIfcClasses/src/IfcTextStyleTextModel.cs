using System.Data;

using Torvoza.Edm.IfcClasses.EnumTypes;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// Description of elements influencing text presentation.
    /// </summary>
    /// <remarks>
    /// Based on available text presentation parameters.
    /// </remarks>
    public class IfcTextStyleTextModel : EdmInstance, IfcTextStyleSelect
    {
        /// <summary>
        /// Level of indent of the first line relative to the other text lines.
        /// </summary>
        public IfcSizeSelect TextIndent { get; private set; }

        /// <summary>
        /// Alignment of text with respect to the paragraph.
        /// </summary>
        public IfcTextAlignment TextAlign { get; private set; }

        /// <summary>
        /// Presentation decorations that have been established for a text.
        /// </summary>
        public IfcTextDecoration TextDecoration { get; private set; }

        /// <summary>
        /// Distance between letters in the text.
        /// </summary>
        public IfcSizeSelect LetterSpacing { get; private set; }

        /// <summary>
        /// Distance between words in the text.
        /// </summary>
        public IfcSizeSelect WordSpacing { get; private set; }

        /// <summary>
        /// Transformation of text to produce characters using required case.
        /// </summary>
        public IfcTextTransformation TextTransform { get; private set; }

        /// <summary>
        /// Height of each text line.
        /// </summary>
        public IfcSizeSelect LineHeight { get; private set; }

        /// <summary>
        /// No base call; all seven style values come from this row.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // The spacing and size values are read as IfcSizeSelect straight from the column.
            this.TextIndent = row.Field<IfcSizeSelect>("TextIndent");
            // Align, decoration and transform are string casts to their types, so the text is not
            // checked against fixed names.
            this.TextAlign = (IfcTextAlignment) row.Field<string>("TextAlign");
            this.TextDecoration = (IfcTextDecoration) row.Field<string>("TextDecoration");
            this.LetterSpacing = row.Field<IfcSizeSelect>("LetterSpacing");
            this.WordSpacing = row.Field<IfcSizeSelect>("WordSpacing");
            this.TextTransform = (IfcTextTransformation) row.Field<string>("TextTransform");
            this.LineHeight = row.Field<IfcSizeSelect>("LineHeight");
        }
    }
}
