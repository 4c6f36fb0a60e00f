using System;

namespace Infrastructure.Framework.LifeCycle
{
    /// <summary>
    /// Work that is committed or rolled back as one.
    /// </summary>
    public interface ITransaction : IDisposable
    {
        void Commit();
        void Rollback();
    }
}
