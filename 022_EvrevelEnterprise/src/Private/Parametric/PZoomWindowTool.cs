/*
 * Exposes the zoom window frame's color, line style and width as properties whose values live in
 * the model, not in this object. Every accessor looks up the named root object afresh on each
 * call, then reads or writes one typed attribute on it. When the root or the attribute is absent,
 * getters fall back to black, solid and 1.0, and setters return without storing anything, so a
 * value just set may not be read back.
 */
using Evrevel.Enterprise;
using Evrevel.Enterprise.Math;
using System;
using System.Drawing;


namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PZoomWindowTool : PTool, ZoomWindowTool
    {
        public PZoomWindowTool(IntPtr tool, EnterpriseInstance enterpriseInstance, Model model)
            : base(tool, enterpriseInstance, model)
        { }


        public Color FrameColor
        {
            get
            {
                ParametricObject zoomWindowRoot = GetModel().GetNamedObject("OCTAG:ZoomWindowRoot");

                if (zoomWindowRoot == null) return Color.Black;

                // The direct cast throws InvalidCastException if an attribute named FrameColor
                // exists with another attribute type; a missing attribute gives null, which passes
                // the cast and leads to the default.
                ColorAttribute colorAttribute = (ColorAttribute)zoomWindowRoot.GetAttribute("FrameColor");

                if (colorAttribute == null) return Color.Black;

                return colorAttribute.GetValue();
            }
            set
            {
                ParametricObject zoomWindowRoot = GetModel().GetNamedObject("OCTAG:ZoomWindowRoot");

                if (zoomWindowRoot == null) return;

                ColorAttribute colorAttribute = (ColorAttribute)zoomWindowRoot.GetAttribute("FrameColor");

                if (colorAttribute != null) colorAttribute.SetValue(value);
            }
        }


        public LineStyle FrameStyle
        {
            get
            {
                ParametricObject zoomWindowRoot = GetModel().GetNamedObject("OCTAG:ZoomWindowRoot");

                if (zoomWindowRoot == null) return LineStyle.Solid;

                IntAttribute intAttribute = (IntAttribute)zoomWindowRoot.GetAttribute("FrameType");

                if (intAttribute == null) return LineStyle.Solid;

                // The stored integer is converted to the enum without any range check, so a value
                // outside the defined members comes back as an undefined LineStyle.
                return (LineStyle)(intAttribute.GetValue());
            }
            set
            {
                ParametricObject zoomWindowRoot = GetModel().GetNamedObject("OCTAG:ZoomWindowRoot");

                if (zoomWindowRoot == null) return;

                IntAttribute intAttribute = (IntAttribute)zoomWindowRoot.GetAttribute("FrameType");

                // Stores the enum's underlying integer, the same form the getter converts back.
                if (intAttribute != null) intAttribute.SetValue((int)value);
            }
        }

        public float FrameWidth
        {
            get
            {
                ParametricObject zoomWindowRoot = GetModel().GetNamedObject("OCTAG:ZoomWindowRoot");

                if (zoomWindowRoot == null) return 1.0f;

                // The width is kept under the attribute name FrameWidthScaleFactor, not
                // FrameWidth.
                FloatAttribute floatAttribute = (FloatAttribute)zoomWindowRoot.GetAttribute("FrameWidthScaleFactor");

                if (floatAttribute == null) return 1.0f;

                return floatAttribute.GetValue();
            }
            set
            {
                ParametricObject zoomWindowRoot = GetModel().GetNamedObject("OCTAG:ZoomWindowRoot");

                if (zoomWindowRoot == null) return;

                FloatAttribute floatAttribute = (FloatAttribute)zoomWindowRoot.GetAttribute("FrameWidthScaleFactor");

                if (floatAttribute != null) floatAttribute.SetValue(value);
            }
        }
    } // class PZoomWindowTool
} // namespace Evrevel.Enterprise.Private.Parametric
