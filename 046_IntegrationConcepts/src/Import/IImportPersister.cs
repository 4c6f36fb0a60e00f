/*
 * Saves a batch of imported entities and reports success as a single bool.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Integration.Concepts.Import
{
    public interface IImportPersister<TEntity> where TEntity : DbParametricItem
    {
        bool Save(IEnumerable<TEntity> items);
    }
}
