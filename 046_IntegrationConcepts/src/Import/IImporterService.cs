/*
 * Imports or updates entities from a data table under a configuration, a session and a logger.
 * Imports also need a factory for creating new items. Each operation has an overload that adds a
 * save validator. Every call returns an ImportResult for the entity type.
 */
using System;
using Infrastructure.ORM;
using Integration.Concepts.Import.Data;
using Integration.Concepts.Import.Validators;

namespace Integration.Concepts.Import
{
    public interface IImporterService<TEntity> where TEntity : DbParametricItem
    {
        ImportResult<TEntity> Import(DataTable dataTable, ImportConfiguration config, IImportSession<TEntity> session, ImportLogger logger, Func<TEntity> createNewItemFunc);

        ImportResult<TEntity> Import(DataTable dataTable, ImportConfiguration config, IImportSession<TEntity> session, ImportLogger logger, Func<TEntity> createNewItemFunc, IItemToSaveValidator<TEntity> itemToSaveValidator);

        ImportResult<TEntity> Update(DataTable dataTable, UpdateConfiguration config, IImportSession<TEntity> session , ImportLogger logger);

        ImportResult<TEntity> Update(DataTable dataTable, UpdateConfiguration config, IImportSession<TEntity> session, ImportLogger logger, IItemToSaveValidator<TEntity> itemToSaveValidator);
    }
}
