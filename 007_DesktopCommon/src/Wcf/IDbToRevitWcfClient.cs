namespace Desktop.Common.Wcf
{
    /// <summary>
    /// The client that talks to the Revit add-in (DbToRevitWcfClient).
    /// </summary>
    public interface IDbToRevitWcfClient : IDbToModelWcfClient
    {
    }
}
