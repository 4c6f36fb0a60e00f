/*
 * Dynamic data row for a product, recording which kind of source the data came from.
 */
using Domain.DynGui;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class ProductData : DynGuiData
    {
        public int ProductId { get; set; }
        public enum Source {Error = 0, ProductUnique = 1, ProductArticle = 2, OfferedArticleUnique = 3, TenderArticle = 4, OfferedArticleArticle = 5 }
        /// <summary>
        /// Set only by ProductDataMapper from the read-only source column.
        /// </summary>
        public Source DataSource { get; private set; }
        /// <summary>
        /// True for ProductUnique and OfferedArticleUnique only; every other value, including Error
        /// (0), gives false.
        /// </summary>
        public bool IsUnique => DataSource == Source.ProductUnique || DataSource == Source.OfferedArticleUnique;
    }
}
