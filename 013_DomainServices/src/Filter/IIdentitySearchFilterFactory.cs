namespace Domain.Services.Filter
{
    /// <summary>
    /// Interface for factory that creates filter factories that filter by Id.
    /// </summary>
    public interface IIdentitySearchFilterFactory
    {
        /// <summary>
        /// Method used to get a filter factory that filters on Id.
        /// </summary>
        /// <param name="id">The entity filter.</param>
        /// <returns>Returns a <see cref="IFilterFactory"/> that filters by Id.</returns>
        IFilterFactory GetFilterFactoryFor(int id);
    }
}
