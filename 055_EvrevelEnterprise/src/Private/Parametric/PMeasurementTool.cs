/*
 * Exposes measurement-tool settings as properties backed by attributes of the model object named
 * "OCTAG:MeasurementRoot". Every member looks that object up again on each call rather than
 * caching it. When the object or the attribute is absent, getters fall back to a fixed default and
 * setters do nothing, so the caller sees no error. Measurements builds a new wrapper for each
 * child of that object that is a BaseObject, and ClearMeasurements detaches and disposes those
 * same children. Enumerated settings are stored as ints and cast back on read with no range check.
 */
using System.Drawing;
using Evrevel.Enterprise;
using Evrevel.Enterprise.Private.Parametric;
using System.Collections.Generic;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PMeasurementTool : PTool, MeasurementTool, Tool
    {
	    /// <summary>
	    /// Model searched for the measurement root on every member access; it is set once in the
	    /// constructor and never replaced.
	    /// </summary>
	    private Model _model;

	    /// <summary>
	    /// The tool handle and instance go to the PTool base; only the model is kept here.
	    /// </summary>
	    public PMeasurementTool( nint tool, EnterpriseInstance enterpriseInstance, Model model )
            : base( tool, enterpriseInstance )
	    {
		    _model = model;
	    }

        /// <summary>
        /// Returns an empty list, not null, when the root is missing. Each BaseObject child yields
        /// a fresh PMeasurement made from its instance and id, so the list holds new wrappers
        /// rather than the children, and other children are skipped.
        /// </summary>
        public IList<Measurement> Measurements()
	    {
		    List<Measurement> measurementList = new List<Measurement>();

		    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
            if (measurementRoot == null)
            {
                return measurementList;
            }

		    foreach( ParametricObject childObject in measurementRoot.Children )
		    {
			    BaseObject theChild = childObject as BaseObject;
			    if( theChild != null )
			    {
				    measurementList.Add( (Measurement)new PMeasurement( theChild.EnterpriseInstance, theChild.Id ) );
			    }
		    }

		    return measurementList;
	    }

	    /// <summary>
	    /// Children that are not BaseObject stay under the root. Each BaseObject child is first
	    /// detached from the root and then disposed.
	    /// </summary>
	    public void ClearMeasurements()
	    {
		    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
		    if( measurementRoot == null )
		    {
			    return;
		    }

		    // The children are taken into a local array first, and the loop walks that array while
		    // children are removed from the root.
		    ParametricObject[] children = measurementRoot.Children;
		    foreach( ParametricObject childObject in children )
		    {
			    BaseObject theChild = (childObject as BaseObject);
			    if( theChild != null )
			    {
				    measurementRoot.RemoveChild( childObject );
				    theChild.Dispose();
				    theChild = null;
			    }
		    }
	    }	

	    public MeasurementUnit Unit
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
                if (measurementRoot == null)
                {
                    return MeasurementUnit.YARD;
                }

			    // The cast is explicit: a missing attribute gives null and the YARD fallback, but
			    // an attribute of another type throws InvalidCastException instead.
			    IntAttribute attribute = (IntAttribute)(measurementRoot.GetAttribute( "Unit" ));
			    if (attribute == null)
			    {
				    return MeasurementUnit.YARD;
			    }

			    // Any stored int converts to MeasurementUnit, whether or not it matches a named
			    // member.
			    return (MeasurementUnit)(attribute.GetValue());
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
                if (measurementRoot == null)
                {
                    return;
                }

			    // Setting the unit is silently ignored when the root or its Unit attribute is
			    // absent.
			    IntAttribute attribute = (IntAttribute)(measurementRoot.GetAttribute( "Unit" ));
			    if (attribute != null)
			    {
				    attribute.SetValue( (int)value );
			    }
		    }
	    }
	    /// <summary>
	    /// Follows the same lookup as Unit, but on the attribute named UnitName and with NONE as
	    /// the fallback.
	    /// </summary>
	    public MeasurementUnitName UnitDisplayMode
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return MeasurementUnitName.NONE;
			    }

			    IntAttribute attribute = (IntAttribute)(measurementRoot.GetAttribute( "UnitName" ));

			    if (attribute == null)
			    {
				    return MeasurementUnitName.NONE;
			    }

			    return (MeasurementUnitName)(attribute.GetValue());
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    IntAttribute attribute = (IntAttribute)(measurementRoot.GetAttribute( "UnitName" ));

			    if (attribute != null)
			    {
				    // The enum is written as its underlying int, the form the getter casts back.
				    attribute.SetValue( (int)value );
			    }
		    }
	    }

	    /// <summary>
	    /// Reads UseHitPoint as a BoolAttribute; a missing root or attribute gives false, which
	    /// looks the same as a stored false.
	    /// </summary>
	    public bool UseHitPoint
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return false;
			    }

			    BoolAttribute attribute = (BoolAttribute)(measurementRoot.GetAttribute( "UseHitPoint" ));
			    if (attribute == null)
			    {
				    return false;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    BoolAttribute attribute = (BoolAttribute)(measurementRoot.GetAttribute( "UseHitPoint" ));
			    if (attribute != null)
			    {
				    (attribute).SetValue( value );
			    }
		    }
	    }

	    /// <summary>
	    /// Same lookup as UseHitPoint, on UseBoundVertex; it is false when nothing is found.
	    /// </summary>
	    public bool UseBoundVertex
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return false;
			    }

			    BoolAttribute attribute = (BoolAttribute)(measurementRoot.GetAttribute( "UseBoundVertex" ));
			    if (attribute == null)
			    {
				    return false;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    BoolAttribute attribute = (BoolAttribute)(measurementRoot.GetAttribute( "UseBoundVertex" ));
			    if (attribute != null)
			    {
				    (attribute).SetValue( value );
			    }
		    }
	    }

	    /// <summary>
	    /// UseBoundEdge follows the same pattern, and false also stands for missing data.
	    /// </summary>
	    public bool UseBoundEdge
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return false;
			    }

			    BoolAttribute attribute = (BoolAttribute)(measurementRoot.GetAttribute( "UseBoundEdge" ));
			    if (attribute == null)
			    {
				    return false;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    BoolAttribute attribute = (BoolAttribute)(measurementRoot.GetAttribute( "UseBoundEdge" ));
			    if (attribute != null)
			    {
				    (attribute).SetValue( value );
			    }
		    }
	    }

	    /// <summary>
	    /// A missing root or attribute gives 0, which cannot be told apart from a stored accuracy
	    /// of 0.
	    /// </summary>
	    public float BoundVertexAccuracy
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return 0;
			    }

			    FloatAttribute attribute = (FloatAttribute)(measurementRoot.GetAttribute( "BoundVertexAccuracy" ));
			    if (attribute == null)
			    {
				    return 0;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    FloatAttribute attribute = (FloatAttribute)(measurementRoot.GetAttribute( "BoundVertexAccuracy" ));
			    if (attribute != null)
			    {
				    (attribute).SetValue( value );
			    }
		    }
	    }

	    /// <summary>
	    /// Mirrors BoundVertexAccuracy on its own attribute and also returns 0 when nothing is
	    /// found.
	    /// </summary>
	    public float BoundEdgeAccuracy
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return 0;
			    }

			    FloatAttribute attribute = (FloatAttribute)(measurementRoot.GetAttribute( "BoundEdgeAccuracy" ));
			    if (attribute == null)
			    {
				    return 0;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    FloatAttribute attribute = (FloatAttribute)(measurementRoot.GetAttribute( "BoundEdgeAccuracy" ));
			    if (attribute != null)
			    {
				    (attribute).SetValue( value );
			    }
		    }
	    }

	    /// <summary>
	    /// Reads a System.Drawing.Color; Color.Black is the fallback, so a stored black and a
	    /// missing attribute look the same.
	    /// </summary>
	    public System.Drawing.Color LineColor
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return Color.Black;
			    }

			    ColorAttribute attribute = (ColorAttribute)(measurementRoot.GetAttribute( "LineColor" ));
			    if (attribute == null)
			    {
				    return Color.Black;
			    }

			    return attribute.GetValue();
		    }
		    // Writes only when both the root and its LineColor attribute exist; otherwise the call
		    // has no effect.
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    ColorAttribute attribute = (ColorAttribute)(measurementRoot.GetAttribute( "LineColor" ));
			    if (attribute != null)
			    {
				    (attribute).SetValue( value );
			    }
		    }
	    }

	    /// <summary>
	    /// Backed by the attribute named LineType, not LineStyle. Its int is cast to LineStyle
	    /// unchecked, and Solid is the fallback.
	    /// </summary>
	    public LineStyle LineStyle
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return LineStyle.Solid;
			    }

			    IntAttribute attribute = (IntAttribute)(measurementRoot.GetAttribute( "LineType" ));

			    if (attribute == null)
			    {
				    return LineStyle.Solid;
			    }

			    return (LineStyle)(attribute.GetValue());
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    IntAttribute attribute = (IntAttribute)(measurementRoot.GetAttribute( "LineType" ));

			    if (attribute != null)
			    {
				    attribute.SetValue( (int)value );
			    }
		    }
	    }

	    /// <summary>
	    /// Falls back to 1 rather than 0, the factor that leaves a width as it is.
	    /// </summary>
	    public float LineWidthScaleFactor
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return 1;
			    }

                FloatAttribute attribute = (FloatAttribute)(measurementRoot.GetAttribute("LineWidthScaleFactor"));
			    if (attribute == null)
			    {
				    return 1;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

                FloatAttribute attribute = (FloatAttribute)(measurementRoot.GetAttribute("LineWidthScaleFactor"));
			    if (attribute != null)
			    {
				    attribute.SetValue( value );
			    }
		    }
	    }

	    /// <summary>
	    /// Works like LineColor on the FontColor attribute, with black as the fallback.
	    /// </summary>
	    public Color FontColor
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return Color.Black;
			    }

			    ColorAttribute attribute = (ColorAttribute)(measurementRoot.GetAttribute( "FontColor" ));
			    if (attribute == null)
			    {
				    return Color.Black;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    ColorAttribute attribute = (ColorAttribute)(measurementRoot.GetAttribute( "FontColor" ));
			    if (attribute != null)
			    {
				    (attribute).SetValue( value );
			    }
		    }
	    }
	    /// <summary>
	    /// Falls back to 1 when nothing is found, and the setter does no range check of its own.
	    /// </summary>
	    public float FontPointSize
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return 1;
			    }

			    FloatAttribute attribute = (FloatAttribute)(measurementRoot.GetAttribute( "FontPointSize" ));
			    if (attribute == null)
			    {
				    return 1;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    FloatAttribute attribute = (FloatAttribute)(measurementRoot.GetAttribute( "FontPointSize" ));
			    if (attribute != null)
			    {
				    attribute.SetValue( value );
			    }
		    }
	    }

	    /// <summary>
	    /// Returns string.Empty, not null, when the root or FontFamily attribute is missing.
	    /// </summary>
	    public string FontFamily
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return string.Empty;
			    }

			    StringAttribute attribute = (StringAttribute)(measurementRoot.GetAttribute( "FontFamily" ));
			    if (attribute == null)
			    {
				    return string.Empty;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    StringAttribute attribute = (StringAttribute)(measurementRoot.GetAttribute( "FontFamily" ));
			    if (attribute != null)
			    {
				    attribute.SetValue( value );
			    }
		    }
	    }

	    /// <summary>
	    /// Kept as free text in a StringAttribute and empty when not found; nothing here parses it
	    /// into a style value.
	    /// </summary>
	    public string FontStyle
	    {
		    get
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return string.Empty;
			    }

			    StringAttribute attribute = (StringAttribute)(measurementRoot.GetAttribute( "FontStyle" ));
			    if (attribute == null)
			    {
				    return string.Empty;
			    }

			    return attribute.GetValue();
		    }
		    set
		    {
			    ParametricObject measurementRoot = _model.GetNamedObject( "OCTAG:MeasurementRoot" );
			    if( measurementRoot == null )
			    {
				    return;
			    }

			    StringAttribute attribute = (StringAttribute)(measurementRoot.GetAttribute( "FontStyle" ));
			    if (attribute != null)
			    {
				    (attribute).SetValue( value );
			    }
		    }
	    }
    }
}
