using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCurve
    ///  ABSTRACT SUPERTYPE OF (ONEOF (IfcBoundedCurve, IfcConic, IfcLine, IfcOffsetCurve2D, IfcOffsetCurve3D, IfcPCurve))
    ///  SUBTYPE OF (IfcGeometricRepresentationItem);
    /// END_ENTITY; -- IfcCurve
    /// </code>
    /// </summary>
    public abstract class IfcCurve : IfcGeometricRepresentationItem, IfcGeometricSetSelect {
	}
}
