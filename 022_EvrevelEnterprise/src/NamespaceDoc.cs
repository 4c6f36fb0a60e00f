/*
 * Declares an empty internal class with no members in Evrevel.Enterprise.
 */
namespace Evrevel.Enterprise
{
    internal class NamespaceDoc
    {
    }
}
