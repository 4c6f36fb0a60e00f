/*
 * A parametric database item for one procurement comparison row, linked to an article, a supplier
 * firm and a product.
 */
using DbItemProcurementSpecCompare = Infrastructure.ORM.DbParametricItem;
using Domain;

namespace Desktop.Reports.CustomSources
{    
    class ProcurementSpecCompare : DbItemProcurementSpecCompare
    {
        public Article Article { get; set; }

        public Firm Supplier { get; set; }

        public Product Product { get; set; }
    }
}
