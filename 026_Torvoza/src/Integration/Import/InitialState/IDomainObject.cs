namespace Integration.Import.InitialState
{
    /// <summary>
    /// An item of the model being imported, for which the request providers register requests.
    /// </summary>
    public interface IDomainObject
    {
    }
}
