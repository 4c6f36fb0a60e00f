/*
 * Manifold solid brep subtype adding no members of its own.
 */
namespace Ifc.Base.IfcClasses
{
    public class IfcFacetedBrep : IfcManifoldSolidBrep
    {
    }
}
