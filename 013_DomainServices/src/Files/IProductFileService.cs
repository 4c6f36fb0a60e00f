/*
 * Extends the file factory for Product and ProductFile with a query for a product's files, loading
 * only the given attribute definitions.
 */
namespace Domain.Services.Files
{
    using global::Domain;
    using global::Infrastructure.ORM.Attribute;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using Infrastructure.ORM.Attribute;

    public interface IProductFileService : IAbstractFileFactory<Product, ProductFile>
    {
        IEnumerable<File> GetFilesFor(Product product, IEnumerable<AttributeDefinition> attributesDefinitionsToLoad);
    }
}
