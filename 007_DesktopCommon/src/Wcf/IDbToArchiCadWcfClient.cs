namespace Desktop.Common.Wcf
{
    /// <summary>
    /// The client that talks to the ArchiCAD add-in (DbToArchiCadWcfClient).
    /// </summary>
    public interface IDbToArchiCadWcfClient : IDbToModelWcfClient
    {
    }
}
