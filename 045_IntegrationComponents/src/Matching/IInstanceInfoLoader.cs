/*
 * Covariant loader that enriches plain instance links into richer link types.
 */
using System.Collections.Generic;

namespace Integration.Components.Matching
{
    public interface
        IInstanceInfoLoader<out TInstanceInfo> where TInstanceInfo : IInstanceLink
    {
        IEnumerable<TInstanceInfo> ExtendWithExtraInfo(IEnumerable<IInstanceLink> instances);
    }
}
