/*
 * Holds a product row as loaded by ProductMapper: supplier, manufacturer, article, prices and the
 * user's permission level. It also builds file filters and decides when the product is read-only.
 */
using Infrastructure.ORM;
using Infrastructure.Data;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    public class Product : DbParametricItem, IProduct, ISupportImage, ISupportFile<ProductFile>
    {
        public int Id { get; set; }
        public Firm Supplier { get; set; }
        public Firm Manufacturer { get; set; }
        public string Make { get; set; }
        public Article Article { get; set; }
        public decimal Price { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string ModelNumber { get; set; }
        public string Currency { get; set; }
        public string Comment { get; set; }
        public int ArticleId { get; set; }
        public int? TenderId { get; set; }
        public decimal BudgetPrice { get; set; }
        public string AlternativeNumber { get; set; }
        public bool InProcurement { get; set; }
        public Responsibility Responsibility { get; set; }
        public PermissionLevel ProductUserPermission { get; set; }

        /// <summary>
        /// Number "A1" and Name "Bolt" give "A1 - Bolt"; a null or empty Number gives just Name.
        /// </summary>
        public string NumberAndName => !string.IsNullOrEmpty(Number) ? Number + " - " + Name : Name;

        protected override object ObjectId => Id;

        /// <summary>
        /// Selects the files linked to this product through offered_article_file_map, with :id
        /// bound to Id.
        /// </summary>
        public DbFilter FilesFilter => new DbFilter(
           "fileid IN (SELECT fileid from offered_article_file_map WHERE offered_article_id = :id)",
           new ParamDictionary { { "id", Id } });

        /// <summary>
        /// Reads Article.Id, so Article must be loaded before this filter is requested.
        /// </summary>
        public DbFilter ArticleFilesFilter => new DbFilter(
            "fileid IN (SELECT fileid from article_file_map WHERE article_id = :article_id)",
            new ParamDictionary { { "article_id", Article.Id } });

        public bool CanManipulateImage(IUserPermission userPermission) => 
            !IsReadOnly(userPermission);
        /// <summary>
        /// A permission above Write makes the product read-only; at or below Write it is read-only
        /// only when TenderId is set. CanManipulateImage is the negation of this.
        /// </summary>
        public virtual bool IsReadOnly(IUserPermission permission) => 
            ProductUserPermission <= PermissionLevel.Write ? TenderId != null : true;

        
        /// <summary>
        /// Filled from the currency_calculated_price select attribute in ProductMapper.
        /// </summary>
        public decimal CurrencyCalculatedPrice { get; set; }

    }
}
