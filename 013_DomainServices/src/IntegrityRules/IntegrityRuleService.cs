/*
 * Runs the database function check_rules_in_room2 once for each room and turns the rows it returns
 * into IntegrityRuleCheckResult objects. CheckRulesForRooms walks the rooms, and CheckRulesForRoom
 * sends one query for each room. Each row is read through LoadRuleCheckResult, and each room's
 * rows are sorted before the public method appends them. A failed or empty query adds no rows and
 * raises no error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.Data;

namespace Domain.Services.IntegrityRules
{
    public class IntegrityRuleService : IIntegrityRuleService
    {
        private readonly ISqlExecuter sqlExecuter;
        public IntegrityRuleService(ISqlExecuter sqlExecuter)
        {
            this.sqlExecuter = sqlExecuter;
        }
        public IList<IntegrityRuleCheckResult> CheckRulesForRooms(IList<Room> rooms)
        {
            IList<IntegrityRuleCheckResult> results = new List<IntegrityRuleCheckResult>();

            // Null or empty input returns an empty list rather than null.
            if (rooms.IsNullOrEmpty())
            {
                return results;
            }

            // The rooms are never sorted against each other, so the output follows the order of
            // the input rooms and is sorted only inside each room.
            rooms.ForEach(room =>
            {
                var roomResults = this.CheckRulesForRoom(room);

                if (roomResults.Any())
                {
                    roomResults.ForEach(result => results.Add(result));
                }
            });

            return results;
        }

        private IList<IntegrityRuleCheckResult> CheckRulesForRoom(Room room)
        {
            List<IntegrityRuleCheckResult> results = new List<IntegrityRuleCheckResult>();
            // This makes one database round trip per room. The room id is bound as the :room_id
            // parameter, not concatenated into the SQL text.
            ISqlQueryResult queryResult = sqlExecuter.ExecuteQuery(
                "SELECT * FROM check_rules_in_room2(:room_id) ORDER BY article_func_no",
                new ParamDictionary {{"room_id", room.Id}});

            // A failed query is handled the same way as an empty one: it returns an empty list.
            if (!queryResult.Success || queryResult.EOF)
            {
                return results;
            }

            while (!queryResult.EOF)
            {
                IntegrityRuleCheckResult ruleCheckResult = LoadRuleCheckResult(queryResult);
                results.Add(ruleCheckResult);
                // Skip(1) moves the cursor forward. Without it, EOF never becomes true and the
                // loop never ends.
                queryResult.Skip(1);
            }

            // Sorts by room function number, then by article number, ignoring case in the current
            // culture. For example, (R2,A5), (r1,B1), (R1,a3) ends up as (R1,a3), (r1,B1),
            // (R2,A5). List.Sort is unstable, so rows that tie on both keys may change order.
            results.Sort((r1, r2) =>
            {
                var compRoom = string.Compare(r1.RoomFunctionNumber, r2.RoomFunctionNumber, StringComparison.CurrentCultureIgnoreCase);

                if(compRoom!=0)
                {
                    return compRoom;
                }

                var compArtc = string.Compare(r1.ArticleNumber, r2.ArticleNumber, StringComparison.CurrentCultureIgnoreCase);

                return compArtc ;
            });

            return results;

        }

        /// <summary>
        /// Reads the current row's columns by name into a new result. The SQL column
        /// article_func_no fills ArticleNumber, and rfp_field and rfp_value fill the Rds
        /// properties.
        /// </summary>
        private IntegrityRuleCheckResult LoadRuleCheckResult(ISqlQueryResult queryResult)
        {
            return new IntegrityRuleCheckResult
            {
                RoomId = queryResult.FieldGetIntByName("room_id"),
                RoomFunctionNumber = queryResult.FieldGetStringByName("room_func_no"),
                RoomName = queryResult.FieldGetStringByName("room_name"),
                Severity = queryResult.FieldGetIntByName("severity"),
                ArticleId = queryResult.FieldGetIntByName("article_id"),
                ArticleNumber = queryResult.FieldGetStringByName("article_func_no"),
                ArticleName = queryResult.FieldGetStringByName("article_name"),
                ArticleField = queryResult.FieldGetStringByName("article_field"),
                ArticleFieldValue = queryResult.FieldGetStringByName("article_value"),
                RdsField = queryResult.FieldGetStringByName("rfp_field"),
                RdsFieldValue = queryResult.FieldGetStringByName("rfp_value")
            };
        }
    }
}
