/*
 * Saves or deletes whole attribute configurations. Save accepts the concrete class or its
 * interface, while Delete accepts only the concrete class.
 */
namespace Integration.Concepts.Configurations
{
    public interface IAttributeConfigurationPersister
    {
        bool Delete(AttributeConfiguration configuration);

        bool Save(AttributeConfiguration configuration);

        bool Save(IAttributeConfiguration configuration);
    }
}
