/*
 * Maintains the occurrence_guid table, which links occurrences to IFC GUID strings. StoreInDb
 * replaces an occurrence's links: it deletes that occurrence's rows, deletes every row holding one
 * of the given GUIDs, then inserts the new pairs. Each step yields query containers, and
 * ExecuteQueries joins their SQL with semicolons into one command with a single parameter
 * dictionary. An empty GUID list produces no GUID delete and no insert.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.Syntax;

namespace Domain.Services.Occurrences
{
    public class OccurrenceIfcGuidPersister : IOccurrenceIfcGuidPersister
    {
        private readonly ISqlExecuter executor;
        
        public OccurrenceIfcGuidPersister(ISqlExecuter executor)
        {
            this.executor = executor;
        }
        
        public void StoreInDb(int occurrenceId, IEnumerable<string> ifcGuids)
        {
            if (ifcGuids == null) throw new ArgumentNullException("ifcGuids");
            // The list is built once so that both the delete and the insert builders enumerate the
            // same items.
            ifcGuids = ifcGuids as IList<string> ?? ifcGuids.ToList();
            
            // Order matters: the GUID delete runs before the insert, otherwise it would remove the
            // rows just added.
            ExecuteQueries(
                DeleteQueries(occurrenceId)
                .Concat(DeleteQueries(ifcGuids))
                .Concat(InsertQueries(occurrenceId, ifcGuids))
                );
        }

        public void RemoveFromDb(int occurrenceId)
        {
            ExecuteQueries(DeleteQueries(occurrenceId));
        }

        public void RemoveFromDb(IEnumerable<string> ifcGuids)
        {
            if (ifcGuids == null) throw new ArgumentNullException("ifcGuids");
            ExecuteQueries(DeleteQueries(ifcGuids));
        }

        private static IEnumerable<QueryContainer> DeleteQueries(int ocrnId)
        {
            yield return new QueryContainer(@"DELETE FROM occurrence_guid WHERE occurrence_id = :occurrenceId",
                                            new Dictionary<string,object> { { "occurrenceId", ocrnId } });
        }

        private static IEnumerable<QueryContainer> DeleteQueries(IEnumerable<string> ifcGuids)
        {
            // This is an iterator method, so the check runs only when the sequence is first
            // enumerated, not when the method is called.
            if (ifcGuids == null) throw new ArgumentNullException("ifcGuids");
            ifcGuids = ifcGuids as IList<string> ?? ifcGuids.ToList();
            
            if (ifcGuids.Any())
            {
                // Aliases follow the item index; for the list a, b the SQL becomes IN (:guid_0,
                // :guid_1) with guid_0 set to a and guid_1 set to b.
                var aAliases = ifcGuids.Select((x, i) => new { Alias = string.Format("guid_{0}", i), Value = (object)x }).ToList();
                yield return new QueryContainer(
                    string.Format(@"DELETE FROM occurrence_guid WHERE ifc_guid IN ({0})",
                                  aAliases.Select(x => string.Format(":{0}", x.Alias)).Aggregate((res, next) => string.Format("{0}, {1}", res, next))),
                    aAliases.ToDictionary(x => x.Alias, x => x.Value)
                );
            }
        }

        private static IEnumerable<QueryContainer> InsertQueries(int ocrnId, IEnumerable<string> ifcGuids)
        {
            if (ifcGuids == null) throw new ArgumentNullException("ifcGuids");
            ifcGuids = ifcGuids as IList<string> ?? ifcGuids.ToList();
            
            if (ifcGuids.Any())
            {
                // The insert reuses the delete's alias names and values; for occurrence 7 with a,
                // b it gives VALUES (:occurrenceId, :guid_0), (:occurrenceId, :guid_1) with
                // occurrenceId set to 7.
                var aAliases = ifcGuids.Select((x, i) => new { Alias = string.Format("guid_{0}", i), Value = (object)x }).ToList();
                yield return new QueryContainer(
                    string.Format(@"INSERT INTO occurrence_guid(occurrence_id, ifc_guid) VALUES {0}",
                                  aAliases.Select(x => string.Format("(:occurrenceId, :{0})", x.Alias))
                                      .Aggregate((res, next) => string.Format("{0}, {1}", res, next))),
                    new { Alias = "occurrenceId", Value = (object)ocrnId }.Yield().Concat(aAliases).ToDictionary(x => x.Alias, x => x.Value)
                );
            }
        }

        private bool ExecuteQueries(IEnumerable<QueryContainer> queries)
        {
            if (queries == null) throw new ArgumentNullException("queries");
            queries = queries as IList<QueryContainer> ?? queries.ToList();
            
            // DistinctBy keeps the first value for each parameter name; the names shared by the
            // deletes and the insert carry the same values, so merging them loses nothing.
            if (queries.Any())
                return executor.ExecuteNoneQuery(queries.Select(x => x.Query).Aggregate((res, next) => string.Format("{0};\n{1}", res, next)),
                                                 queries
                                                     .SelectMany(x => x.Parameters)
                                                     .DistinctBy(x => x.Key)
                                                     .ToDictionary(x => x.Key, x => x.Value));
            // With nothing to run, no database call is made and success is reported.
            return true;
        }

        /// <summary>
        /// Pairs one SQL statement with its named parameters; the constructor copies the parameters
        /// into a list so they are enumerated only once.
        /// </summary>
        private class QueryContainer
        {
            public QueryContainer(string query, IEnumerable<KeyValuePair<string, object>> parameters)
            {
                Query = query;
                Parameters = parameters.ToList();
            }

            public string Query { get; private set; }
            public IEnumerable<KeyValuePair<string, object>> Parameters { get; private set; }
        }
    }
}
