/*
 * Extends a native tool with zoom window frame settings, which are stored as attributes on a model
 * object named OCTAG:ZoomWindowRoot. Every get and set looks up both the object and the attribute
 * again. When either is missing, getters return defaults (black, solid, width 1) and setters do
 * nothing. The settings therefore take effect only once that object exists in the model.
 */
using System;
using System.Drawing;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PZoomWindowTool : PTool, ZoomWindowTool
    {
        #region Private Data

        private Model _model;

        #endregion

        #region ZoomWindow overrides

        public PZoomWindowTool(IntPtr tool, EnterpriseInstance enterpriseInstance, Model model)
            : base(tool, enterpriseInstance)
        {
            _model = model;
        }

        #endregion

        #region FrameColor

        public Color FrameColor
        {
            get
            {
                // No reference to the root is cached, so a root added or replaced later is picked
                // up on the next access.
                ParametricObject zoomWindowRoot = _model.GetNamedObject("OCTAG:ZoomWindowRoot");
                if (zoomWindowRoot == null) return Color.Black;

                // The attribute is cast to ColorAttribute, so an attribute of another type throws
                // InvalidCastException rather than falling back to black.
                ColorAttribute frameColorAttr = (ColorAttribute)zoomWindowRoot.GetAttribute("FrameColor");
                if (frameColorAttr == null) return Color.Black;

                return frameColorAttr.GetValue(); 
            }
            
            set
            {
                ParametricObject zoomWindowRoot = _model.GetNamedObject("OCTAG:ZoomWindowRoot");
                if (zoomWindowRoot == null) return;

                ColorAttribute frameColorAttr = (ColorAttribute)zoomWindowRoot.GetAttribute("FrameColor");
                if (frameColorAttr != null)
                {
                    frameColorAttr.SetValue(value);
                }
            }
        }

        #endregion

        #region FrameStyle

        public LineStyle FrameStyle
        {
            get
            {
                ParametricObject zoomWindowRoot = _model.GetNamedObject("OCTAG:ZoomWindowRoot");
                if (zoomWindowRoot == null) return LineStyle.Solid;

                // FrameStyle is backed by the attribute named FrameType, not FrameStyle.
                IntAttribute frameStyleAttr = (IntAttribute)zoomWindowRoot.GetAttribute("FrameType");
                if (frameStyleAttr == null) return LineStyle.Solid;

                // The stored int is cast straight to LineStyle. A number with no matching member
                // still comes back as that value rather than causing an error.
                return (LineStyle)frameStyleAttr.GetValue(); 
            }
            
            set
            {
                ParametricObject zoomWindowRoot = _model.GetNamedObject("OCTAG:ZoomWindowRoot");
                if (zoomWindowRoot == null) return;

                IntAttribute frameStyleAttr = (IntAttribute)zoomWindowRoot.GetAttribute("FrameType");
                if (frameStyleAttr != null)
                {
                    // The enum's underlying number is stored, the same mapping the getter
                    // reverses.
                    frameStyleAttr.SetValue((int)value);
                }
            }
        }

        #endregion

        #region FrameWidth

        public float FrameWidth
        {
            get
            {
                ParametricObject zoomWindowRoot = _model.GetNamedObject("OCTAG:ZoomWindowRoot");
                if (zoomWindowRoot == null) return 1;

                // FrameWidth is backed by the attribute FrameWidthScaleFactor, whose value is
                // passed through unchanged in both directions.
                FloatAttribute frameWidthAttr = (FloatAttribute)zoomWindowRoot.GetAttribute("FrameWidthScaleFactor");
                if (frameWidthAttr == null) return 1;

                return frameWidthAttr.GetValue(); 
            }
            
            set
            {
                ParametricObject zoomWindowRoot = _model.GetNamedObject("OCTAG:ZoomWindowRoot");
                if (zoomWindowRoot == null) return;

                FloatAttribute frameWidthAttr = (FloatAttribute)zoomWindowRoot.GetAttribute("FrameWidthScaleFactor");
                if (frameWidthAttr != null)
                {
                    // No range check is made, so zero or negative widths reach the attribute as
                    // given.
                    frameWidthAttr.SetValue(value);
                }
            }
        }

        #endregion
    }
}
