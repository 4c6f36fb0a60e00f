/*
 * Narrows the purchase cache manager to purchase flags whose placement begins with "consignation",
 * ignoring case. It does this by overwriting the four queries after the base constructor has set
 * them.
 */
namespace Torvoza.Galtenix.Classes
{
    public class ConsignationOnlyCacheManager : PurchaseCommonCacheManager
    {
        /// <summary>
        /// The base is always built with an empty argument list, so the values passed in a are not
        /// forwarded.
        /// </summary>
        public ConsignationOnlyCacheManager(params Vulcan.__Usual[] a) : base(new Vulcan.__Usual[0])
        {
            // Override queries:
            cQueryFlag              = "SELECT *, TRUE AS enable FROM purchase_flag WHERE placement ILIKE 'consignation%' ORDER BY flag_no";
            // ILIKE 'consignation%' is a case-insensitive prefix match. For example, 'Consignation
            // stock' matches, but 'pre-consignation' does not.
            cQueryGroup             = "SELECT * FROM purchase_group JOIN purchase_flag flag USING (flag_no) WHERE flag.placement ILIKE 'consignation%' ORDER BY flag_no, group_no";
            cQueryGroupElement      = "SELECT * FROM purchase_group_element JOIN purchase_flag flag USING (flag_no) WHERE flag.placement ILIKE 'consignation%' ORDER BY flag_no, group_no, group_element_no";

            // The base's column list in cQueryFieldSelectPart is reused, so only the join and
            // filter differ.
            cQueryField             = cQueryFieldSelectPart + " " +
                                      "FROM purchase_field " +
                                      "JOIN purchase_flag flag USING (flag_no) " +
                                      "WHERE flag.placement ILIKE 'consignation%' " +
                                      "ORDER BY flag_no, group_no, group_element_no, field_no";
        }
    }
}
