namespace Domain.Services.Filter
{
    using global::Infrastructure.ORM;
    using Serialization;
    using global::System;

    /// <summary>
    /// Interface used to build a <see cref="DbFilter"/> for a specific <see cref="Type"/>.
    /// </summary>
    public interface IFilterFactory
    {
        /// <summary>
        /// Gets a value indicating whether the filter is a complex db filter.
        /// </summary>
        bool IsComplexFilter { get; }

        /// <summary>
        /// Gets a value indicating if the filter is valid.
        /// </summary>
        bool IsValid { get; }

        /// <summary>
        /// Builds a <see cref="DbFilter"/>.
        /// </summary>
        /// <param name="entityType">Type to build the filter for.</param>
        /// <returns>Instance of <see cref="DbFilter"/>.</returns>
        DbFilter GetFilterFor(Type entityType);

        /// <summary>
        /// Method used to create a serializable version of the filter <see cref="ISerializedFilter"/>.
        /// </summary>
        /// <returns>Serialized from the <see cref="FilterFactory"/>.</returns>
        ISerializedFilter GetSerializedFilter();

        /// <summary>
        /// Copies the factory, so changes to the copy leave the source untouched.
        /// </summary>
        IFilterFactory Copy();
    }
}
