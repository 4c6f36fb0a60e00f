namespace Domain.Services.Filter
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    /// <summary>
    /// The interface for FilterFactoryBuilder. Contains methods that create a <see cref="DbFilterFactory"/>.
    /// </summary>
    public interface IFilterFactoryBuilder
    {
        /// <summary>
        /// Creates a <see cref="DbFilterFactory"/>.
        /// </summary>
        /// <typeparam name="TEntityType">Entity type of <see cref="DbFilterFactory"/>.</typeparam>
        /// <param name="attributeDefinition">Definition to use for <see cref="DbFilterFactory"/>.</param>
        /// <param name="searchText">Filter string for filtering.</param>
        /// <returns>Instance of <see cref="DbFilterFactory"/>.</returns>
        DbFilterFactory CreateDbFilterFactory<TEntityType>(AttributeDefinition attributeDefinition, string searchText)
            where TEntityType : DbParametricItem;

        /// <summary>
        /// Creates a <see cref="DbFilterFactory"/> for properties of type int.
        /// </summary>
        /// <typeparam name="TEntityType">Entity type of <see cref="DbFilterFactory"/>.</typeparam>
        /// <param name="attributeDefinition">Definition to use for <see cref="DbFilterFactory"/>.</param>
        /// <param name="searchId">Id number for filtering.</param>
        /// <returns>Instance of <see cref="DbFilterFactory"/>.</returns>
        DbFilterFactory CreateDbFilterFactoryForIntProperty<TEntityType>(AttributeDefinition attributeDefinition, int searchId)
            where TEntityType : DbParametricItem;
    }
}
