using System;

namespace Torvoza.Edm.IfcClasses
{
    /// <summary>A SELECT type whose members are entity classes only.</summary>
    public interface ISelectClass { }

    /// <summary>A SELECT type whose members are value types (defined types) only.</summary>
    public interface ISelectValueType { }

    /// <summary>A SELECT type that holds entity classes as well as value types.</summary>
    public interface ISelectBoth { }

    /// <summary>IfcValue branch of the measures with an SI base dimension.</summary>
    public interface IfcMeasureValue : IfcValue, ISelectValueType { }

    /// <summary>IfcValue branch of the measures derived from base measures.</summary>
    public interface IfcDerivedMeasureValue : IfcValue, ISelectValueType { }

    /// <summary>IfcValue branch of the plain values (text, label, integer, boolean...).</summary>
    public interface IfcSimpleValue : IfcValue, ISelectValueType { }

    // The SELECT types of the schema; each class or value struct names the selects it belongs to.
    public interface IfcActorSelect { }
    public interface IfcAppliedValueSelect { }
    public interface IfcAxis2Placement { }
    public interface IfcBooleanOperand { }
    public interface IfcCharacterStyleSelect { }
    public interface IfcClassificationNotationSelect { }
    public interface IfcColour { }
    public interface IfcColourOrFactor { }
    public interface IfcConditionCriterionSelect { }
    public interface IfcCsgSelect { }
    public interface IfcCurveFontOrScaledCurveFontSelect { }
    public interface IfcCurveOrEdgeCurve { }
    public interface IfcCurveStyleFontSelect { }
    public interface IfcDateTimeSelect { }
    public interface IfcDefinedSymbolSelect { }
    public interface IfcDocumentSelect { }
    public interface IfcDraughtingCalloutElement { }
    public interface IfcFillAreaStyleTileShapeSelect { }
    public interface IfcFillStyleSelect { }
    public interface IfcGeometricSetSelect { }
    public interface IfcHatchLineDistanceSelect { }
    public interface IfcLayeredItem { }
    public interface IfcLibrarySelect { }
    public interface IfcLightDistributionDataSourceSelect { }
    public interface IfcMaterialSelect { }
    public interface IfcMetricValueSelect { }
    public interface IfcObjectReferenceSelect { }
    public interface IfcOrientationSelect { }
    public interface IfcPointOrVertexPoint { }
    public interface IfcPresentationStyleSelect { }
    public interface IfcShell { }
    public interface IfcSizeSelect { }
    public interface IfcSpecularHighlightSelect { }
    public interface IfcStructuralActivityAssignmentSelect { }
    public interface IfcSurfaceOrFaceSurface { }
    public interface IfcSurfaceStyleElementSelect { }
    public interface IfcTextFontSelect { }
    public interface IfcTextStyleSelect { }
    public interface IfcTrimmingSelect { }
    public interface IfcUnit { }
    public interface IfcVectorOrDirection { }

    /// <summary>The SELECT of every value type: measures, derived measures and simple values.</summary>
    public interface IfcValue { }

    /// <summary>Marks a hand-written member of a value struct that the class generator must leave alone.</summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, Inherited = false)]
    public sealed class BuildGeneratorIgnoreAttribute : Attribute { }
}

// Namespaces that the generated entity files import; the types they need live in Torvoza.Edm and
// Torvoza.Edm.IfcClasses.
namespace Torvoza.Edm.IfcClasses.EnumTypes { }
namespace Torvoza.Edm.Exceptions { }
namespace Acme.Edm.EdmClasses { }
namespace Acme.Edm.IfcGuids { }
