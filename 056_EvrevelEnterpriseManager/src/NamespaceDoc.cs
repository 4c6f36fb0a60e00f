namespace Evrevel.Enterprise.Manager
{
    /// <summary>
    /// The namespace that contains members for converting source data into OMX.
    /// </summary>
    class NamespaceDoc
    {
    }
}
