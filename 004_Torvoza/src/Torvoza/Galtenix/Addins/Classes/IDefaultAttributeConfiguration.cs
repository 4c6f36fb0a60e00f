/*
 * Exposes the default flag of a built-in configuration; DefaultAttributeConfiguration implements
 * it.
 */
namespace Torvoza.Galtenix.Addins.Classes
{
    public interface IDefaultAttributeConfiguration
    {
        bool IsDefault { get; set; }
    }
}
