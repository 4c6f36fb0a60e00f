/*
 * Hands out batch persisters for any item type, pairing the mapper obtained from the mapper
 * factory with the one SQL executer given at construction.
 */
using Infrastructure.Data;

namespace Infrastructure.ORM.Persistence
{
    public class MultiDbItemPersisterFactory : IMultiDbItemPersisterFactory
    {
        private readonly ISqlExecuter sqlExecuter;
        private readonly IDbItemMapperFactory mapperBuilder;

        public MultiDbItemPersisterFactory(ISqlExecuter sqlExecuter, IDbItemMapperFactory mapperBuilder)
        {
            this.sqlExecuter = sqlExecuter;
            this.mapperBuilder = mapperBuilder;
        }

        public IMultiDbItemPersister<TItem> Get<TItem>()
            where TItem : DbParametricItem, new()
        {
            var mapper = mapperBuilder.Get<TItem>();

            // A new persister is created on every call, and only the executer is shared between
            // them.
            return new MultiDbItemPersister<TItem>(mapper, sqlExecuter);
        }
    }
}
