/*
 * Persister for imported entities that adds nothing to DbItemPersisterBase; the importer saves its
 * collected entities through it.
 */
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Integration.Concepts.Import
{
	public sealed class ImportPersister<TEntity> : DbItemPersisterBase<TEntity>, IImportPersister<TEntity>
		where TEntity : DbParametricItem
	{
		public ImportPersister(IDbItemMapper<TEntity> mapper, ISqlExecuter executer)
			: base(mapper, executer)
		{
		}
	}
}
