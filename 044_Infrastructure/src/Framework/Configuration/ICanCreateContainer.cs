using Infrastructure.Framework.Execution;

namespace Infrastructure.Framework.Configuration
{
    /// <summary>
    /// Creates the container binding used for configuration.
    /// </summary>
    public interface ICanCreateContainer
    {
        IContainerBinding CreateContainer();
    }
}
