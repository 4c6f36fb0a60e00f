namespace Domain.Services.Filter
{
    /// <summary>
    /// Interface for quick search with added properties for Id and Name.
    /// </summary>
    public interface IQuickSearch
    {
        /// <summary>
        /// Gets the search Id.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Gets the search name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Method to convert a quick search into a <see cref="IFilterFactory"/>.
        /// </summary>
        /// <returns>Instance of <see cref="IFilterFactory"/> with the same search conditions as the quick search.</returns>
        IFilterFactory ConvertFromQuickSearch();
    }
}
