using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// A mapping of a product and a file.
    /// </summary>
    public class ProductFileMap : DbParametricItem
    {
        /// <summary>
        /// The product.
        /// </summary>
        public Product Product
        {
            get;
            set;
        }

        /// <summary>
        /// The file.
        /// </summary>
        public ProductFile File
        {
            get;
            set;
        }

        /// <summary>
        /// The file's classification.
        /// </summary>
        public FileClassification Classification
        {
            // Each link carries its own classification, so one file can be classed differently for
            // each product it is attached to.
            get;
            set;
        }
    }
}
