/*
 * Exposes the measurements and measurement settings stored under the model's named object
 * "OCTAG:MeasurementRoot". Each member looks that object up again through GetModel() and then
 * reads or writes one typed attribute on it. Nothing is cached, so changes made elsewhere in the
 * model show up on the next access. When the root or the attribute is absent, getters return a
 * fixed default and setters return without changing anything. Measurements and ClearMeasurements
 * walk the root's children instead of its attributes.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace Evrevel.Enterprise.Private.Parametric
{
    class PMeasurementTool : PTool, MeasurementTool
    {
        /// <summary>
        /// Adds no fields of its own; all state passes to PTool, and every value below is read from
        /// the model at call time.
        /// </summary>
        public PMeasurementTool(IntPtr tool, EnterpriseInstance enterpriseInstance, Model model) : base(tool, enterpriseInstance, model) { }

        /// <summary>
        /// Builds a new list on each call, and a missing root yields an empty list rather than
        /// null. Each BaseObject child is rewrapped as a new PMeasurement from its
        /// EnterpriseInstance and Id. The result therefore holds fresh wrappers, not the child
        /// objects, and children of other types are skipped.
        /// </summary>
        public IList<Measurement> Measurements()
        {
            List<Measurement> measurements = new List<Measurement>();
            ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
            if (measurementRoot == null)
                return measurements;

            ParametricObject[] children = measurementRoot.Children;
            foreach (ParametricObject child in children)
            {
                BaseObject dictChild = child as BaseObject;
                if (dictChild != null)
                    measurements.Add(new PMeasurement(dictChild.EnterpriseInstance, dictChild.Id));
            }

            return measurements;
        }

        /// <summary>
        /// Detaches and disposes every BaseObject child of the root. A missing root makes this a
        /// no-op, and children of other types stay attached.
        /// </summary>
        public void ClearMeasurements()
        {
            ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
            if (measurementRoot == null)
                return;

            // The loop walks the array read here once, before any removal happens.
            ParametricObject[] children = measurementRoot.Children;
            foreach (ParametricObject child in children)
            {
                BaseObject dictChild = child as BaseObject;
                if (dictChild != null)
                {
                    // The child is removed from the root first, and only then is its wrapper
                    // disposed.
                    measurementRoot.RemoveChild(child);
                    dictChild.Dispose();
                    dictChild = null;
                }
            }
        }

        /// <summary>
        /// Backed by the int attribute "Unit", with MeasurementUnit.YARD as the default when the
        /// root or attribute is missing.
        /// </summary>
        public MeasurementUnit Unit
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return MeasurementUnit.YARD;

                // This direct cast throws InvalidCastException if "Unit" exists with another
                // attribute type. Only a missing attribute, which gives null, falls back to the
                // default. The same holds for every typed lookup in this class.
                IntAttribute unitAttribute = (IntAttribute)measurementRoot.GetAttribute("Unit");
                if (unitAttribute == null)
                    return MeasurementUnit.YARD;

                // The stored int is cast straight to the enum, so an int with no named member
                // comes back as that number typed as MeasurementUnit, with no exception.
                return (MeasurementUnit)(unitAttribute.GetValue());
            }
            // Writes the enum's underlying int. The attribute is never created here, so if it is
            // absent the value is dropped.
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;

                IntAttribute unitAttribute = (IntAttribute)measurementRoot.GetAttribute("Unit");
                if (unitAttribute != null)
                    unitAttribute.SetValue((int)value);
            }
        }
        
        /// <summary>
        /// Backed by the int attribute "UnitName", not one named after the property. It defaults to
        /// MeasurementUnitName.NONE and is cast the same way as Unit.
        /// </summary>
        public MeasurementUnitName UnitDisplayMode
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return MeasurementUnitName.NONE;

                IntAttribute unitNameAttribute = (IntAttribute)measurementRoot.GetAttribute("UnitName");
                if (unitNameAttribute == null)
                    return MeasurementUnitName.NONE;

                return (MeasurementUnitName)(unitNameAttribute.GetValue());
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                IntAttribute unitNameAttribute = (IntAttribute)measurementRoot.GetAttribute("UnitName");
                if (unitNameAttribute != null)
                    unitNameAttribute.SetValue((int)value);
            }
        }
        
        /// <summary>
        /// Bool attribute "UseHitPoint", read as false when missing. A false result therefore
        /// cannot tell a cleared flag from an absent root.
        /// </summary>
        public bool UseHitPoint
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return false;

                BoolAttribute useHitPoint = (BoolAttribute)measurementRoot.GetAttribute("UseHitPoint");
                if (useHitPoint == null)
                    return false;

                return useHitPoint.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                BoolAttribute useHitPoint = (BoolAttribute)measurementRoot.GetAttribute("UseHitPoint");
                if (useHitPoint != null )
                    useHitPoint.SetValue(value);
            }
        }

        /// <summary>
        /// Bool attribute "UseBoundVertex", with the same false default and silent setter as
        /// UseHitPoint.
        /// </summary>
        public bool UseBoundVertex
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return false;

                BoolAttribute useBoundVertex = (BoolAttribute)measurementRoot.GetAttribute("UseBoundVertex");
                if (useBoundVertex == null)
                    return false;

                return useBoundVertex.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                BoolAttribute useBoundVertex = (BoolAttribute)measurementRoot.GetAttribute("UseBoundVertex");
                if (useBoundVertex != null)
                    useBoundVertex.SetValue(value);
            }
        }
        
        /// <summary>
        /// Bool attribute "UseBoundEdge", handled the same way as the other flags.
        /// </summary>
        public bool UseBoundEdge
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return false;

                BoolAttribute useBoundEdge = (BoolAttribute)measurementRoot.GetAttribute("UseBoundEdge");
                if (useBoundEdge == null)
                    return false;

                return useBoundEdge.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                BoolAttribute useBoundEdge = (BoolAttribute)measurementRoot.GetAttribute("UseBoundEdge");
                if (useBoundEdge != null)
                    useBoundEdge.SetValue(value);
            }
        }
        
        /// <summary>
        /// Float attribute "BoundVertexAccuracy", reading 0.0f when the root or attribute is
        /// missing.
        /// </summary>
        public float BoundVertexAccuracy
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return 0.0f;

                FloatAttribute boundVertexAccuracy = (FloatAttribute)measurementRoot.GetAttribute("BoundVertexAccuracy");
                if (boundVertexAccuracy == null)
                    return 0.0f;

                return boundVertexAccuracy.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                FloatAttribute boundVertexAccuracy = (FloatAttribute)measurementRoot.GetAttribute("BoundVertexAccuracy");
                if (boundVertexAccuracy != null)
                    boundVertexAccuracy.SetValue(value);
            }
        }
        
        /// <summary>
        /// Float attribute "BoundEdgeAccuracy", with the same 0.0f fallback.
        /// </summary>
        public float BoundEdgeAccuracy
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return 0.0f;

                FloatAttribute boundEdgeAccuracy = (FloatAttribute)measurementRoot.GetAttribute("BoundEdgeAccuracy");
                if (boundEdgeAccuracy == null)
                    return 0.0f;

                return boundEdgeAccuracy.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                FloatAttribute boundEdgeAccuracy = (FloatAttribute)measurementRoot.GetAttribute("BoundEdgeAccuracy");
                if (boundEdgeAccuracy != null)
                    boundEdgeAccuracy.SetValue(value);
            }
        }
        
        /// <summary>
        /// Color attribute "LineColor", reading Color.Black when missing.
        /// </summary>
        public Color LineColor
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return Color.Black;

                ColorAttribute lineColor = (ColorAttribute)measurementRoot.GetAttribute("LineColor");
                if (lineColor == null)
                    return Color.Black;

                return lineColor.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                ColorAttribute lineColor = (ColorAttribute)measurementRoot.GetAttribute("LineColor");
                if (lineColor != null)
                    lineColor.SetValue(value);
            }
        }
        
        /// <summary>
        /// Backed by the int attribute "LineType", whose value is cast to LineStyle. The default is
        /// LineStyle.Solid, and the setter stores the enum's underlying int.
        /// </summary>
        public LineStyle LineStyle
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return LineStyle.Solid;

                // The attribute name here is "LineType" while the property is LineStyle; a rename
                // must keep the model's name.
                IntAttribute lineType = (IntAttribute)measurementRoot.GetAttribute("LineType");
                if (lineType == null)
                    return LineStyle.Solid;

                return (LineStyle)(lineType.GetValue());
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                IntAttribute lineType = (IntAttribute)measurementRoot.GetAttribute("LineType");
                if (lineType != null)
                    lineType.SetValue((int)value);
            }
        }
        
        /// <summary>
        /// Float attribute "LineWidthScaleFactor". Unlike the accuracy values, its fallback is 1.0f
        /// rather than 0.0f.
        /// </summary>
        public float LineWidthScaleFactor
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return 1.0f;

                FloatAttribute lineWidthScaleFactor = (FloatAttribute)measurementRoot.GetAttribute("LineWidthScaleFactor");
                if (lineWidthScaleFactor == null)
                    return 1.0f;

                return lineWidthScaleFactor.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                FloatAttribute lineWidthScaleFactor = (FloatAttribute)measurementRoot.GetAttribute("LineWidthScaleFactor");
                if (lineWidthScaleFactor != null)
                    lineWidthScaleFactor.SetValue(value);
            }
        }
        
        /// <summary>
        /// Color attribute "FontColor", defaulting to Color.Black like LineColor.
        /// </summary>
        public Color FontColor
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return Color.Black;

                ColorAttribute fontColor = (ColorAttribute)measurementRoot.GetAttribute("FontColor");
                if (fontColor == null)
                    return Color.Black;

                return fontColor.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                ColorAttribute fontColor = (ColorAttribute)measurementRoot.GetAttribute("FontColor");
                if (fontColor != null)
                    fontColor.SetValue(value);
            }
        }
        
        /// <summary>
        /// Float attribute "FontPointSize", with a 1.0f fallback.
        /// </summary>
        public float FontPointSize
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return 1.0f;

                FloatAttribute fontPointSize = (FloatAttribute)measurementRoot.GetAttribute("FontPointSize");
                if (fontPointSize == null)
                    return 1.0f;

                return fontPointSize.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;
                FloatAttribute fontPointSize = (FloatAttribute)measurementRoot.GetAttribute("FontPointSize");
                if (fontPointSize != null)
                    fontPointSize.SetValue(value);
            }
        }
        
        /// <summary>
        /// String attribute "FontFamily", reading string.Empty when the root or attribute is
        /// missing.
        /// </summary>
        public string FontFamily
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return string.Empty;
                StringAttribute fontFamily = (StringAttribute)measurementRoot.GetAttribute("FontFamily");
                if (fontFamily == null)
                    return string.Empty;

                return fontFamily.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;

                StringAttribute fontFamily = (StringAttribute)measurementRoot.GetAttribute("FontFamily");
                if (fontFamily != null)
                    fontFamily.SetValue(value);
            }
        }
        
        /// <summary>
        /// String attribute "FontStyle", with the same string.Empty fallback and silent setter.
        /// </summary>
        public string FontStyle
        {
            get
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return string.Empty;

                StringAttribute fontStyle = (StringAttribute)measurementRoot.GetAttribute("FontStyle");
                if (fontStyle == null)
                    return string.Empty;

                return fontStyle.GetValue();
            }
            set
            {
                ParametricObject measurementRoot = GetModel().GetNamedObject("OCTAG:MeasurementRoot");
                if (measurementRoot == null)
                    return;

                StringAttribute fontStyle = (StringAttribute)measurementRoot.GetAttribute("FontStyle");
                if (fontStyle != null)
                    fontStyle.SetValue(value);
            }
        }
    }
}
