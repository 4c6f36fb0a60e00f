using Infrastructure.Framework.Execution;

namespace Infrastructure.Framework.Configuration
{
    /// <summary>
    /// Creates the application's container (Configure.DiscoverAndConfigure finds the one implementation).
    /// </summary>
    public interface ICanCreateContainer
    {
        IContainer CreateContainer();
    }
}
