/*
 * Pairs a text pattern on a named attribute with a color, and has XML serialization store the
 * color as one signed ARGB integer in an element named Color instead of as a Color structure.
 */
using System;
using System.Xml.Serialization;
namespace Evrevel.Enterprise.Manager.Common
{
    public class ColorPattern
    {
        private System.Drawing.Color colorValue;
        private string attributeName;
        private AttributeType attributeType;
        private string pattern;

        public ColorPattern(AttributeType type, string attributeName, string pattern, System.Drawing.Color colorValue)
        {
            this.attributeName = attributeName;
            this.pattern = pattern;
            this.colorValue = colorValue;
            this.attributeType = type;
        }

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; this one sets empty strings, the
        /// Attribute type and black.
        /// </summary>
        public ColorPattern()
        {
            attributeName = "";
            attributeType = AttributeType.Attribute;
            pattern = "";
            colorValue = System.Drawing.Color.Black;
        }

        public string AttributeName
        {
            get { return attributeName; }
            set { attributeName = value; }
        }

        public AttributeType AttributeType
        {
            get { return attributeType; }
            set { attributeType = value; }
        }

        public string Pattern
        {
            get { return pattern; }
            set { pattern = value; }
        }

        /// <summary>
        /// attributeType is not kept in step with attributeName by the setters; this overwrites it
        /// with whatever AttributeProperty.TypeFromName returns for the current name.
        /// </summary>
        public void SetAttributeTypeFromName()
        {
            attributeType = AttributeProperty.TypeFromName(attributeName);
        }

        [XmlIgnore()]
        public System.Drawing.Color ColorValue
        {
            get { return colorValue; }
            set { colorValue = value; }
        }

        /// <summary>
        /// Opaque red is ARGB 0xFFFF0000, which ToArgb returns as the Int32 -65536; on reading,
        /// FromArgb(-65536) rebuilds the same alpha, red, green and blue.
        /// </summary>
        [XmlElement(ElementName = "Color")]
        public Int32 ColorIntValue
        {
            get { return colorValue.ToArgb(); }
            set { colorValue = System.Drawing.Color.FromArgb(value); }
        }
    }
}
