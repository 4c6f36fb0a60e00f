namespace Domain.Services.FilterConditions {
    using Infrastructure.ORM;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// The new() constraint lets an entity be built for inspection.
    /// </summary>
    public interface IFilterConditionProvider<TEntity> where TEntity : DbParametricItem, new() {
        /// <summary>
        /// Returns the attribute Type Descriptor the string id.
        /// </summary>
        /// <returns>Filter Attribute Type Descriptor</returns>
        IEnumerable<IFilterAttributeTypeDescriptor> GetApplicableFilters(string stringId);
    }
}
