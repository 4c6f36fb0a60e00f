/*
 * Deletion flag; IAttributeConfigurationPersisted includes this interface.
 */
namespace Torvoza.Galtenix.Addins
{
    public interface ICanBeDeleted
    {
        bool IsDeleted { get; set; }
    }
}
