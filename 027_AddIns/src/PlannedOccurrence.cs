/*
 * Read-only record of a gross quantity planned for one article id; merging groups occurrences by
 * ArticleId and sums GrossQuantity.
 */
namespace AddIns
{
    public class PlannedOccurrence
    {
        public PlannedOccurrence(int articleId, int grossQuantity)
        {
            ArticleId = articleId;
            GrossQuantity = grossQuantity;
        }
        
        public int ArticleId { get; private set; }

        public int GrossQuantity { get; private set; }
    }
}
