namespace Evrevel.Enterprise.Math
{
    /// <summary>
    /// The Evrevel.Enterprise.Math namespace contains basic math classes used for working with 3D data.
    /// </summary>
    internal class NamespaceDoc
    {
    }
}
