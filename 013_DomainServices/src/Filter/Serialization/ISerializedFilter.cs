namespace Domain.Services.Filter.Serialization
{
    using global::System;
    using Infrastructure.ORM.Property.Mapper;

    /// <summary>
    /// Marker interface for serialized versions of the <see cref="IFilterFactory"/>`s.
    /// </summary>
    public interface ISerializedFilter : global::System.Xml.Serialization.IXmlSerializable
    {
        /// <summary>
        /// Returns a <see cref="IFilterFactory"/>.
        /// </summary>
        /// <param name="filterEntityType">Type to convert.</param>
        /// <param name="mapperFactory"><see cref="IItemPropertyMapperFactory"/> of current try.</param>
        /// <returns>Instance of <see cref="IFilterFactory"/>.</returns>
        IFilterFactory ToFactory(Type filterEntityType, IItemPropertyMapperFactory mapperFactory);
    }
}
