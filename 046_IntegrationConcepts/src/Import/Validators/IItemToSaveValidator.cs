/*
 * Checks a DbParametricItem-derived entity before it is saved, using the import context and a
 * logger, and returns whether it passes.
 */
using Infrastructure.ORM;

namespace Integration.Concepts.Import.Validators
{
    public interface IItemToSaveValidator<TEntity> where TEntity : DbParametricItem
    {
        bool ValidateItemToSave(TEntity itemToSave, IImportDataContext dataContext, ImportLogger logger);
    }
}
