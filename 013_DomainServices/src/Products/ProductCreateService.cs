/*
 * Creates products and links them to supplier and manufacturer firms, and finds a product by
 * several fields. Firms are matched by exact name through the firm reader, and any name that is
 * not found gets a new firm saved through the firm persister. The product persister saves the
 * product once before its firms are resolved and once after, and the product reader serves the
 * lookup.
 */
using System.Linq;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.Products
{

    public class ProductCreateService : IProductCreateService
    {

        private readonly IDbItemPersister<Product> productPersister;

        private readonly IDbItemPersister<Firm> firmPersister;

        private readonly IDbItemBuilder<Firm> firmReader;

        private readonly IDbItemBuilder<Product> productReader;

        public ProductCreateService(
            IDbItemPersister<Product> productPersister,
            IDbItemBuilder<Firm> firmReader,
            IDbItemPersister<Firm> firmPersister,
            IDbItemBuilder<Product> productReader)
        {
            this.productPersister = productPersister;
            this.firmReader = firmReader;
            this.firmPersister = firmPersister;
            this.productReader = productReader;
        }

        /// <summary>
        /// Empty or null firm names leave that reference untouched. Two equal names resolve to the
        /// same firm: if supplier and manufacturer are both "Acme" and no such firm exists, the
        /// supplier step creates it and the manufacturer step finds it.
        /// </summary>
        public Product CreateWithSupplierAndManufacturer(Product product, string supplierName, string manufacturerName)
        {
            this.productPersister.Save(product);
            if (!string.IsNullOrEmpty(supplierName))
            {
                Firm supplier = this.FindFirmByName(supplierName) ?? this.CreateFirm(supplierName);
                product.Supplier = supplier;
            }

            if (!string.IsNullOrEmpty(manufacturerName))
            {
                Firm manufacturer = this.FindFirmByName(manufacturerName) ?? this.CreateFirm(manufacturerName);
                product.Manufacturer = manufacturer;
            }

            // The second save stores the supplier and manufacturer references set above.
            this.productPersister.Save(product);

            return product;
        }

        /// <summary>
        /// All five conditions must match at once. FirstOrDefault gives null when no product
        /// matches.
        /// </summary>
        public Product FindProductBy(string name, string number, string supplier, string manufacturer, int articleId)
        {
            return this.productReader.GetItems(
                DbFilter.For<Product>(
                    f =>
                        f.Where(p => p.Name).IsEqualTo(name)
                            .And(p => p.ArticleId).IsEqualTo(articleId)
                            .And(p => p.Number).IsEqualTo(number)
                            .And(p => p.Supplier.Name).IsEqualTo(supplier)
                            .And(p => p.Manufacturer.Name).IsEqualTo(manufacturer))).FirstOrDefault();
        }

        /// <summary>
        /// The new firm carries only its name and is saved at once, so a later lookup by the same
        /// name finds it.
        /// </summary>
        private Firm CreateFirm(string name)
        {
            var newSupplier = new Firm() { Name = name };
            this.firmPersister.Save(newSupplier);
            return newSupplier;
        }

        private Firm FindFirmByName(string name)
        {
            return this.firmReader.GetItems(
                        DbFilter.For<Firm>(f => f.Where(firm => firm.Name).IsEqualTo(name))).FirstOrDefault();
        }
    }
}
