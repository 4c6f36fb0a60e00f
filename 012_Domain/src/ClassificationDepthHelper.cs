/*
 * Reports how many levels deep the entry tree of each classification type goes. One recursive SQL
 * query computes the depths for all types on first use, and the helper keeps that result for its
 * whole lifetime.
 */
using Infrastructure.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Domain
{
    public class ClassificationDepthHelper : IClassificationDepthHelper
    {
        private readonly Lazy<IReadOnlyDictionary<int, int>> depthValuesProvider;

        public ClassificationDepthHelper(ISqlExecuter executer)
        {
            // Lazy defers the query until the first GetMaxDepth call and runs it once, so this
            // instance does not see later changes to classification_entry.
            depthValuesProvider = new Lazy<IReadOnlyDictionary<int, int>>(() => DoGetMaxDepths(executer));
        }

        public int GetMaxDepth(int forTypeId)
        {
            if (!depthValuesProvider.Value.TryGetValue(forTypeId, out int result))
            {
                // A type id that has no entries gets depth 0.
                return 0;
            }

            return result;
        }

        private IReadOnlyDictionary<int, int> DoGetMaxDepths(ISqlExecuter executer)
        {
            // Roots get depth 1 and each child gets its parent's depth plus one. For example, a
            // type whose roots have children that have children yields 3.
            return executer.Query(
@"
WITH RECURSIVE classification_type_depth AS (
   SELECT ce.id, ce.type_id, 1 AS depth
   FROM classification_entry ce 
   WHERE ce.parent_id IS NULL
   UNION ALL
   SELECT ce.id, ce.type_id, p.depth + 1
   FROM classification_entry ce
   JOIN classification_type_depth p ON ce.parent_id = p.id
)
SELECT MAX(depth) AS max_depth, type_id FROM classification_type_depth GROUP BY type_id")
                .Read<(int max_depth, int type_id)>()
                .ToDictionary(key => key.type_id, value => value.max_depth);
        }
    }
}
