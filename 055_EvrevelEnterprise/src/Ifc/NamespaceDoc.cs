/*
 * Empty class with no members in the Evrevel.Enterprise.Ifc namespace.
 */
namespace Evrevel.Enterprise.Ifc
{
    class NamespaceDoc
    {
    }
}
