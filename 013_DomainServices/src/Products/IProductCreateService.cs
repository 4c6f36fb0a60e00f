/*
 * Declares finding a Product by name, number, supplier, manufacturer and article id, and creating
 * one together with a named supplier and manufacturer.
 */
namespace Domain.Services.Products
{
    using global::System.Collections.Generic;

    public interface IProductCreateService
    {
        Product FindProductBy(
            string name,
            string number,
            string supplier,
            string manufacturer,
            int articleId);

        Product CreateWithSupplierAndManufacturer(Product product, string supplierName, string manufacturerName);
    }
}
