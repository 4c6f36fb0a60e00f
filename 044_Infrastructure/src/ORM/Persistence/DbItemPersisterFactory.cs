/*
 * Builds a persister for any item type. Each call creates a new DbItemPersisterBase that pairs
 * that type's mapper from the mapper factory with the shared SQL executer.
 */
namespace Infrastructure.ORM.Persistence
{
	public class DbItemPersisterFactory : IDbItemPersisterFactory
	{
		private readonly Data.ISqlExecuter sqlExecuter;
		private readonly IDbItemMapperFactory mapperBuilder;

		public DbItemPersisterFactory(Data.ISqlExecuter sqlExecuter, IDbItemMapperFactory mapperBuilder)
		{
			this.sqlExecuter = sqlExecuter;
			this.mapperBuilder = mapperBuilder;
		}

		public IDbItemPersister<TItem> Get<TItem>() where TItem : DbParametricItem
		{
			return new DbItemPersisterBase<TItem>(mapperBuilder.Get<TItem>(), sqlExecuter);
		}
	}
}
