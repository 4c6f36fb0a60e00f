/*
 * Adapts the static DbItemMapperManager to the IDbItemMapperFactory interface; both Get methods
 * delegate to it, and Instance is a shared instance.
 */
using System;

namespace Infrastructure.ORM
{
    public class DbItemMapperFactory : IDbItemMapperFactory
    {
        IDbItemMapper<TDbItem> IDbItemMapperFactory.Get<TDbItem>()
        {
            return DbItemMapperManager.GetInstance<TDbItem>();
        }

        IDbItemMapper IDbItemMapperFactory.Get(Type forType)
        {
            return DbItemMapperManager.GetInstance(forType);
        }

        public static IDbItemMapperFactory Instance { get; } = new DbItemMapperFactory();
    }
}
