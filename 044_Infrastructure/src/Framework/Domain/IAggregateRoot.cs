using System;

namespace Infrastructure.Framework.Domain
{
    /// <summary>
    /// An object whose changes a command context tracks.
    /// </summary>
    public interface IAggregateRoot
    {
        Guid Id { get; }
    }
}
