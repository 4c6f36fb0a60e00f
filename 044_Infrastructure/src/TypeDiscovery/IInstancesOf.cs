using System.Collections.Generic;

namespace Infrastructure.TypeDiscovery
{
    /// <summary>
    /// One instance, from the container, of each discovered type that implements T.
    /// </summary>
    public interface IInstancesOf<out T> : IEnumerable<T> where T : class
    {
    }
}
