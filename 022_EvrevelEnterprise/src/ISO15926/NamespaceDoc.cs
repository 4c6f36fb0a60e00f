namespace Evrevel.Enterprise.ISO15926
{
    /// <summary>
    /// The ISO 15926 sub namespace. This namespace contains a managed implementation
    /// of the ISO 15926 specification.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
