using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>
    /// A text style defined by a geometric box's width, height, rotation and slant angles.
    /// </summary>
    /// <remarks>
    /// Text characters are inscribed within the defined text height, arranged according to text path. The spacing between characters
    /// is defined by the characters spacing attribute. It indicates how much space is preserved between the large boxes of the
    /// characters, expressed as a factor of smaller the height.
    /// </remarks>
    public class IfcTextStyleWithBoxCharacteristics : EdmInstance, IfcTextStyleSelect
    {
        /// <summary>
        /// Height of rectangle within which text is drawn.
        /// </summary>
        public IfcPositiveLengthMeasure BoxHeight { get; private set; }

        /// <summary>
        /// Width of rectangle within which text is drawn.
        /// </summary>
        public IfcPositiveLengthMeasure BoxWidth { get; private set; }

        /// <summary>
        /// Anti-clockwise angle of slant of the text box with respect to the vertical.
        /// </summary>
        public IfcPlaneAngleMeasure BoxSlantAngle { get; private set; }

        /// <summary>
        /// Anti-clockwise angle of rotation of the text box.
        /// </summary>
        public IfcPlaneAngleMeasure BoxRotateAngle { get; private set; }

        /// <summary>
        /// Percentage distance between characters.
        /// </summary>
        public IfcSizeSelect CharacterSpacing { get; private set; }

        /// <summary>
        /// No base call; only the box measures and spacing are loaded.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            // Height and width are positive lengths, the two angles plane angles, all read as
            // decimal? so null cells do not throw.
            this.BoxHeight = (IfcPositiveLengthMeasure) row.Field<decimal?>("BoxHeight");
            this.BoxWidth = (IfcPositiveLengthMeasure) row.Field<decimal?>("BoxWidth");
            this.BoxSlantAngle = (IfcPlaneAngleMeasure) row.Field<decimal?>("BoxSlantAngle");
            this.BoxRotateAngle = (IfcPlaneAngleMeasure) row.Field<decimal?>("BoxRotateAngle");
            // Spacing is an IfcSizeSelect read straight from the column, not a decimal like the
            // box values.
            this.CharacterSpacing = row.Field<IfcSizeSelect>("CharacterSpacing");
        }
    }
}
