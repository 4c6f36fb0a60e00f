/*
 * Holds one article view filter row: a filter name plus the flag, group and group element numbers
 * that the row lets through.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class ArticleViewFilterElement : DbParametricItem, IViewFilterElement
    {
        public string FilterName { get; set; }
        public string FlagNumber { get; set; }
        public string GroupNumber { get; set; }
        public string GroupElementNumber { get; set; }

        /// <summary>
        /// Null gives false. FilterName is not compared, so rows from different filters match when
        /// their three numbers match.
        /// </summary>
        public bool EqualsViewFilter(IViewFilterElement element)
        {
            return element != null
                && FlagNumber == element.FlagNumber
                && GroupNumber == element.GroupNumber
                && GroupElementNumber == element.GroupElementNumber;
        }
    }
}
