namespace Domain.Services.Filter
{
    /// <summary>
    /// Filters that find one system by its id.
    /// </summary>
    public interface ISystemIdentitySearchFilterFactoryFactory : IIdentitySearchFilterFactory
    {
    }

    /// <summary>
    /// Filters that find one occurrence by its id.
    /// </summary>
    public interface IOccurrenceIdentitySearchFilterFactoryFactory : IIdentitySearchFilterFactory
    {
    }
}
