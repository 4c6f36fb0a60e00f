using Ifc.Base.IfcClasses;

namespace Ifc.Base.IfcClasses {
    /// <summary>
    /// EXPRESS specification:
    /// <code>
    /// ENTITY IfcCrewResource
    ///  SUBTYPE OF (IfcConstructionResource);
    /// END_ENTITY; -- IfcCrewResource
    /// </code>
    /// </summary>
    public class IfcCrewResource : IfcConstructionResource {
	}
}
