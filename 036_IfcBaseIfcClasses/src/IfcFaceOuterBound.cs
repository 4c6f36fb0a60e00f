/*
 * Face bound subtype with no members beyond orientation and loop.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcFaceOuterBound : IfcFaceBound
    {
    }
}
