/*
 * Saves and deletes single configuration elements, with overloads for the concrete
 * AttributeConfigurationElement and for its interface; each call returns a bool.
 */
namespace Integration.Concepts.Configurations
{
    public interface IAttributeConfigurationElementPersister
    {
        bool Delete(AttributeConfigurationElement element);

        bool Delete(IAttributeConfigurationElement element);

        bool Save(AttributeConfigurationElement element);

        bool Save(IAttributeConfigurationElement element);
    }
}
