using System;

namespace Infrastructure.Framework.Sagas
{
    /// <summary>
    /// A long-running process that commands can run within.
    /// </summary>
    public interface ISaga
    {
        Guid Id { get; }
    }
}
