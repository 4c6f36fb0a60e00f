/*
 * Strategies for linking a product to occurrences behind IAssignProduct, each returning a success
 * flag and the ids of the occurrences changed. The two SQL strategies run an UPDATE with
 * RETURNING, read every returned occurrence_id row and then check the executor's Success flag. On
 * failure the collected ids are dropped and an empty failure result is returned. AssignToNone
 * writes nothing and reports success with no ids.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;

namespace Desktop.Common.Dialogs.Product
{
    public abstract class AssignProductImplementation : IAssignProduct
    {
        public abstract IAssignProductResult Assign(Domain.IProduct product);

        protected class ResultContainer : IAssignProductResult
        {
            public bool IsSuccessfull { get; private set; }
            public IEnumerable<int> AffectedOccurrenceIds { get; private set; } 
            public static ResultContainer Success(IEnumerable<int> occurrenceIds)
            {
                // An IList argument is stored as it is. Any other sequence is materialized once
                // with ToList, so later reads do not enumerate the source again.
                return new ResultContainer {IsSuccessfull = true, AffectedOccurrenceIds = occurrenceIds is IList<int> ? (IList<int>)occurrenceIds : occurrenceIds.ToList() };
            }

            public static ResultContainer Failure()
            {
                // A failure carries an empty id sequence rather than null, so callers can
                // enumerate it without checks.
                return new ResultContainer { IsSuccessfull = false, AffectedOccurrenceIds = Enumerable.Empty<int>() };
            }
        }
    }

    public class AssignToAllOccurrencesOfItem : AssignProductImplementation
    {
        private readonly ISqlExecuterWithParams sqlExecutor;
        private readonly Domain.Article article;
        
        public override IAssignProductResult Assign(Domain.IProduct product)
        {           
            // Placeholders bind by position: the product id, then the article id. Every occurrence
            // of the article whose occurrence_permission in purchase_occurrence_view is at most 2
            // is updated, whatever product it had before.
            var result = sqlExecutor.ExecuteQueryParams("UPDATE occurrence SET product_id = ? WHERE occurrence_id IN (SELECT v.occurrence_id FROM purchase_occurrence_view v WHERE v.occurrence_permission <= 2 AND v.article_id = ?) RETURNING occurrence_id", product.Id, article.Id);

            var list = new List<int>();
            // All rows are read up to EOF before Success is checked, and Skip(1) moves on one row.
            while (!result.EOF)
            {
               list.Add(result.FieldGetIntByName("occurrence_id"));
               result.Skip(1);
            }

            if (!result.Success)
            {
                return ResultContainer.Failure();
            }
            
            return ResultContainer.Success(list);
        }

        public AssignToAllOccurrencesOfItem(ISqlExecuterWithParams sqlExecutor, Domain.Article article)
        {
            this.sqlExecutor = sqlExecutor;
            this.article = article;
        }
    }

    public class AssignToAllWithoutProductForItem : AssignProductImplementation
    {
        private readonly ISqlExecuterWithParams sqlExecutor;
        private readonly Domain.Article article;

        public override IAssignProductResult Assign(Domain.IProduct product)
        {
            // Only occurrences of the article that have no product yet are changed, and no
            // permission filter applies, unlike AssignToAllOccurrencesOfItem.
            var result = sqlExecutor.ExecuteQueryParams("UPDATE occurrence SET product_id=? WHERE article_id = ? AND product_id IS NULL RETURNING occurrence_id", product.Id, article.Id);

            var list = new List<int>();
            while (!result.EOF)
            {
                list.Add(result.FieldGetIntByName("occurrence_id"));
                result.Skip(1);
            }

            if (!result.Success)
            {
                return ResultContainer.Failure();
            }

            return ResultContainer.Success(list);
        }

        public AssignToAllWithoutProductForItem(ISqlExecuterWithParams sqlExecutor, Domain.Article article)
        {
            this.sqlExecutor = sqlExecutor;
            this.article = article;
        }
    }

    public class AssignToNone : AssignProductImplementation
    {
        public override IAssignProductResult Assign(Domain.IProduct product)
        {
            // Reports success with no affected ids, so callers can handle "assign nothing" like
            // any other outcome.
            return ResultContainer.Success(Enumerable.Empty<int>());
        }
    }
}
