/*
 * One row returned by the room rule check. It pairs a room and an article and sets an article
 * field and its value beside an Rds field and its value, with a severity number.
 */
using Infrastructure.ORM;

namespace Domain.Services.IntegrityRules
{
    public class IntegrityRuleCheckResult : DbParametricItem
    {

        public IntegrityRuleCheckResult()
        {
            // Instances start flagged as not new. The service only builds them from rows it reads
            // from a query, and it never fills Id, so Id stays 0.
            IsNew = false;
        }
        public int Id { get; set; }

        public int RoomId { get; set; }

        public string RoomFunctionNumber { get; set; }

        public string RoomName { get; set; }

        public int Severity { get; set; }

        public int ArticleId { get; set; }

        public string ArticleNumber { get; set; }

        public string ArticleName { get; set; }

        public string ArticleField { get; set; }

        public string ArticleFieldValue { get; set; }

        public string RdsField { get; set; }

        public string RdsFieldValue { get; set; }
    }
}
