// WARNING: This code is machine generated.
namespace Ifc.Base.IfcClasses
{
    /// <summary>
    /// Adds no members. Everything it exposes comes from IfcGroup.
    /// </summary>
    public class IfcZone : IfcGroup
    {
    } // class IfcZone
} // namespace
