namespace Domain.Services.Products
{
    using Domain;
    using global::System.Collections.Generic;
    using global::System.Linq;

    /// <summary>
    /// The ProductService interface.
    /// </summary>
    public interface IProductService
    {
        /// <summary>
        /// The copy product to article.
        /// </summary>
        /// <param name="productId">The product id.</param>
        /// <param name="articleIdToCopyTo">The article id to copy to.</param>
        /// <returns>The <see cref="Product"/>.</returns>
        Product CopyProductToArticle(int productId, int articleIdToCopyTo);

        /// <summary>
        /// The get product alternatives for.
        /// </summary>
        /// <param name="selectedOccurrences">The selected occurrences.</param>
        /// <returns>The <see cref="IEnumerable"/>.</returns>
        IEnumerable<Product> GetProductAlternativesFor(IEnumerable<Occurrence> selectedOccurrences);
    }
}
