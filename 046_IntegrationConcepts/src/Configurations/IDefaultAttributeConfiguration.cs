/*
 * Exposes a settable flag that marks a configuration as the default.
 */
namespace Integration.Concepts.Configurations
{
    public interface IDefaultAttributeConfiguration
    {
        bool IsDefault { get; set; }
    }
}
