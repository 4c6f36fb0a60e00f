/*
 * Configuration element that holds a settable frontend target configuration.
 */
namespace Infrastructure.Framework.Configuration
{
    public interface IFrontendConfiguration : IConfigurationElement
    {
        IFrontendTargetConfiguration Target { get; set; }
    }
}
