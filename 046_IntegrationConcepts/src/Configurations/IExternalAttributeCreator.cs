using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Configurations
{
    /// <summary>
    /// Creates the external attribute for a Galtenix attribute in the configuration with id
    /// configId.
    /// </summary>
    public interface IExternalAttributeCreator
    {
        string Description { get; }

        IAttributeConfigurationElement CreateExternalAttribute(IAttributeDescriptor galtenixAttribute, int configId);
    }
}
