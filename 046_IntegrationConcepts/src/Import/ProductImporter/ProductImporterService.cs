/*
 * Runs the generic ImporterService for Product and saves each resulting product through the
 * persister. The first failed save throws an ImportException, in which case no result is returned.
 * Import supplies a factory for new Product instances, while Update keeps only products marked
 * modified. Both return the saved products together with the errors collected by the logger.
 */
using System.Linq;
using Domain;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Concepts.Import.Data;

namespace Integration.Concepts.Import.ProductImporter
{
    public class ProductImporterService 
    {
        private readonly DbItemPersisterBase<Product> persister;

        /// <summary>
        /// Builds a persister from the registered Product mapper and the given SQL executer.
        /// </summary>
        public ProductImporterService(ISqlExecuter sqlExecuter)
            : this(new DbItemPersisterBase<Product>(DbItemMapperManager.GetInstance<Product>(), sqlExecuter))
        {
        }

        public ProductImporterService(DbItemPersisterBase<Product> persister)
        {
            this.persister = persister;
        }


        public ImportResult<Product> Import(DataTable dataTable, ImportConfiguration config)
        {
            var importer = new ImporterService<Product>(new ProductPermissionRightsValidator());
            var logger = new ImportLogger();
            // ToList runs the import completely before any save starts.
            var imported = importer.Import(dataTable, config, logger, () => new Product()).ToList();
            imported.ForEach(p =>
            {
                // A false result throws at once, so later products are not saved and logged errors
                // are not returned.
                var success = this.persister.Save(p);
                if (!success)
                {
                    throw new ImportException(Torvoza.Galtenix.Language.Language.GetLang("LANG_FAILED_TO_SAVE"));
                }
            });
            return new ImportResult<Product>(imported, logger.Errors);
        }

        public ImportResult<Product> Update(DataTable dataTable, UpdateConfiguration config)
        {
            var importer = new ImporterService<Product>(new ProductPermissionRightsValidator());
            var logger = new ImportLogger();
            // Unmodified products are filtered out, so they are neither saved nor included in the
            // result.
            var imported = importer.Update(dataTable, config, logger).Where(p => p.IsModified).ToList();
            imported.ForEach(p =>
            {
                var success = this.persister.Save(p);
                if (!success)
                {
                    throw new ImportException(Torvoza.Galtenix.Language.Language.GetLang("LANG_FAILED_TO_SAVE"));
                }
            });
            return new ImportResult<Product>(imported, logger.Errors);
        }
    }
}
