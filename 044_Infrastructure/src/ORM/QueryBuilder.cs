/*
 * Builds a SQL SELECT statement as separate WITH, SELECT, FROM, WHERE and ORDER BY parts, which
 * Query joins with spaces. The constructor does all the work in a fixed order. It may first build
 * a paged id subquery as a CTE. It then aliases the selected columns, adds the LEFT JOINs that the
 * selected, filter and order attributes need, and appends the filter and the ordering. Last, it
 * shortens long relation aliases across every part. Parameters from attributes, joins and the
 * filter are merged into the caller's whereParams dictionary, and the first value for each key is
 * kept. For paging, a second builder is created with limit 0, and its parts are copied into the
 * CTE after its own alias renaming.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using JetBrains.Annotations;

namespace Infrastructure.ORM
{
    /// <summary>
    /// All parts are set inside the constructor, through private setters and ReplaceAlias, and are
    /// only read afterwards through the properties.
    /// </summary>
    public class QueryBuilder
    {
        /// <summary>
        /// Upper bound on distinct LEFT JOINs after deduplication: 300 joins are still accepted,
        /// while 301 throw TooManyJoinsException.
        /// </summary>
        public const int MaximumNumberOfJoins = 300;
        /// <summary>
        /// The public constructor uses this version, and 10.0 is below
        /// VersionSupportingMaterializedCte, so queries built through it never get the MATERIALIZED
        /// keyword.
        /// </summary>
        private static readonly Version DefaultServerDbVersion = new Version(10, 0);
        /// <summary>
        /// From this server version on, the paging CTE is written AS MATERIALIZED, a keyword
        /// PostgreSQL accepts starting with version 12.
        /// </summary>
        private static readonly Version VersionSupportingMaterializedCte = new Version(12, 0);

        /// <summary>
        /// Stays null unless a limit above zero was given; Query skips null and empty parts.
        /// </summary>
        public string WithPart { get; private set; }
        public string SelectPart { get; private set; }
        public string FromPart { get; private set; }
        [NotNull]
        public string WherePart { get; private set; }
        public string OrderPart { get; private set; }
        /// <summary>
        /// Null or empty parts are dropped before joining, so a builder without a limit or ordering
        /// yields only the SELECT, FROM and WHERE text.
        /// </summary>
        public string Query { get { return string.Join(" ", new[] { WithPart, SelectPart, FromPart, WherePart, OrderPart }.Where(p => !string.IsNullOrEmpty(p))); } }
        /// <summary>
        /// Maps each distinct SelectAs name, compared ordinally, to its column alias f0, f1 and so
        /// on, in select order.
        /// </summary>
        public Dictionary<string, string> AttributeAliases { get; private set; }
        /// <summary>
        /// Every alias regex and its replacement, in the order applied, which
        /// ApplyAliasReplacements replays.
        /// </summary>
        private readonly List<KeyValuePair<string, string>> aliasReplacements = new List<KeyValuePair<string, string>>();

        public QueryBuilder(IEnumerable<DbAttributeDefinition> attributesToSelect, DbFilter filter, [CanBeNull]string fromPart, [CanBeNull]string wherePart, IDictionary<string, object> whereParams)
            : this(DefaultServerDbVersion, attributesToSelect, filter, fromPart, wherePart, null, null, 0, 0, whereParams)
        {
        }

        /// <summary>
        /// whereParams is changed in place, and the same dictionary is handed to the paging
        /// sub-builder, so both add to it.
        /// </summary>
        internal QueryBuilder(Version serverDbVersion, IEnumerable<DbAttributeDefinition> attributesToSelect, DbFilter filter, [CanBeNull]string fromPart, [CanBeNull]string wherePart, List<OrderByAttribute> orderByAttributes, List<DbAttributeDefinition> idAttributes, int limit, int offset, IDictionary<string, object> whereParams)
        {
            SelectPart = "SELECT ";
            WherePart = wherePart ?? string.Empty;
            FromPart = fromPart ?? string.Empty;
            AttributeAliases = new Dictionary<string, string>(StringComparer.Ordinal);

            List<DbAttributeDefinition> attributesToLoad = attributesToSelect.ToList();

            // For paging, LIMIT and OFFSET apply inside a CTE that only joins what the id, order
            // and filter attributes need; the outer query then joins its other attributes onto
            // those page ids.
            if (limit > 0)
            {
                if (idAttributes == null || !idAttributes.Any())
                {
                    throw new ArgumentException("When using limit you must provide some Id Attributes!");
                }
                if (orderByAttributes == null || !orderByAttributes.Any())
                {
                    throw new ArgumentException("When using limit you must provide order by attributes");
                }
                // IdAttributesJoinConditionWithoutNull casts each id to
                // IContextDbAttributeDefinition, so the type is checked here before any SQL is
                // built.
                if (!idAttributes.All(idAttribute => idAttribute is IContextDbAttributeDefinition))
                {
                    throw new ArgumentException("Not all id attributes are IContextDbAttributeDefinition - unable to build with query");
                }

                // The sub-builder loads the ids plus every order-by attribute and its dependents,
                // so its FROM holds the joins that its ORDER BY refers to.
                IEnumerable<DbAttributeDefinition> allAttributes = idAttributes.Union(DbItemBuilderHelper.GetAttributeDefinitionsIncludingDependentAttributes(orderByAttributes.Select(o => o.Definition).ToList()));
                // Passing limit 0 stops recursion. FromPart and WherePart are still the caller's
                // text here, so the sub-builder adds the filter itself, and this builder adds it
                // again to its own WHERE later.
                QueryBuilder subQueryBuilder = new QueryBuilder(serverDbVersion, allAttributes, filter, FromPart, WherePart, orderByAttributes, idAttributes, 0, 0, whereParams);

                // The sub-builder may have renamed long relation aliases, so the id expressions
                // get the same renames to match its FROM.
                string ids = subQueryBuilder.ApplyAliasReplacements(string.Join(", ", idAttributes.Select(idAttribute => idAttribute.SelectAttrib)));
                // With limit 20 and offset 40, this gives 'WITH limit_page AS MATERIALIZED (SELECT
                // <ids> <from> <where> <order> LIMIT 20 OFFSET 40) ' on version 12 or later, and
                // the same text without MATERIALIZED below that.
                string limitPart = $"WITH limit_page AS {CteOptimization(serverDbVersion)} (SELECT "
                    + $"{ids} {subQueryBuilder.FromPart} {subQueryBuilder.WherePart} "
                    + $"{subQueryBuilder.OrderPart} LIMIT {limit} OFFSET {offset}) ";

                // Each id attribute becomes one condition, ANDed with the others, comparing the
                // outer column with the same column read through limit_page.
                string limitJoin = " JOIN limit_page ON (" + string.Join(" AND ", idAttributes.Select(idAttribute => IdAttributesJoinConditionWithoutNull(idAttribute))) + ")";

                WithPart = limitPart;
                FromPart = FromPart + limitJoin;
            }

            // Select
            int i = 0;
            // A SelectAs seen before is skipped without using up a number, so aliases stay
            // contiguous: for SelectAs names a, b, a the part becomes '<a's SelectAttrib> as f0,
            // <b's SelectAttrib> as f1'.
            foreach (var definition in attributesToLoad)
            {
                var alias = $"f{i}";
                if (!AttributeAliases.ContainsKey(definition.SelectAs))
                {
                    i++;
                    if (i > 1)
                        SelectPart += ", ";
                    AttributeAliases.Add(definition.SelectAs, alias);
                    SelectPart += definition.SelectAttrib + " as " + alias;
                }
            }

            // Joins are needed for the selected attributes, and also for those the filter and the
            // order-by use, together with their dependent attributes.
            List<DbAttributeDefinition> attributesToPrepareQueryWith = attributesToLoad.ToList();

            attributesToPrepareQueryWith.AddRangeUnique(DbItemBuilderHelper.GetAttributeDefinitionsIncludingDependentAttributes(FilterAttributes(filter)));
            attributesToPrepareQueryWith.AddRangeUnique(DbItemBuilderHelper.GetAttributeDefinitionsIncludingDependentAttributes(OrderByDefinitions(orderByAttributes)));

            // From
            List<IDbExternalFromAttributeDefinition> externaldefsToJoin = attributesToPrepareQueryWith.OfType<IDbExternalFromAttributeDefinition>()
                .GroupBy(def => def.FromPart)
                .Select(grp => grp.First())
                .ToList();

            // Attribute query parameters are added before join and filter parameters, so on a key
            // clash their value is the one kept.
            foreach (var attributeWithQueryParams in attributesToPrepareQueryWith.OfType<IAttributeWithQueryParams>())
            {
                foreach (var kvp in attributeWithQueryParams.QueryParams)
                {
                    AddToDictionary(whereParams, kvp.Key, kvp.Value);
                }
            }
            
            #region So that we won't dupplicate joins
            // A join whose text is a case-insensitive prefix of one already kept is dropped, and a
            // join that extends a kept one replaces it in place. For example, once 'a ON x' is
            // kept, 'a ON x AND y' replaces it, and a later 'a ON x' is skipped.
            List<IDbExternalFromAttributeDefinition> externalDefs = new List<IDbExternalFromAttributeDefinition>();
            foreach (var externalDef in externaldefsToJoin)
            {
                var matchingAsSuperset = externalDefs.FirstOrDefault(prev => externalDef.FromPart.StartsWith(prev.FromPart, StringComparison.OrdinalIgnoreCase));
                if (externalDefs.FirstOrDefault(prev => prev.FromPart.StartsWith(externalDef.FromPart, StringComparison.OrdinalIgnoreCase)) == null)
                {
                    if (matchingAsSuperset != null)
                    {
                        externalDefs[externalDefs.IndexOf(matchingAsSuperset)] = externalDef;
                    }
                    else
                    {
                        externalDefs.Add(externalDef);
                    }
                }
            }
            #endregion

            // Counted after deduplication, so only distinct join texts count toward the limit.
            ThrowIfTooManyJoins(externalDefs);

            if (externalDefs.Any())
            {
                // Joins are appended as LEFT JOINs in first-seen order, after any limit_page join.
                FromPart = FromPart + externalDefs
                               .Select(def => " LEFT JOIN " + def.FromPart)
                               .Aggregate((a, b) => a + b);

                foreach (var externalDef in externalDefs.Where(def => def.JoinParameters != null))
                {
                    foreach (var kvp in externalDef.JoinParameters)
                    {
                        AddToDictionary(whereParams, kvp.Key, kvp.Value);
                    }
                }
            }

            // Where
            if (filter != null && !filter.IsEmpty)
            {
                // A non-empty caller wherePart is treated as a full WHERE clause, so the filter is
                // ANDed onto it in parentheses; otherwise the filter starts the clause.
                if (WherePart.Length == 0)
                    WherePart = " WHERE ";
                else
                    WherePart += " AND ";

                WherePart += ("(" + filter.Query + ")");
                foreach (var kvp in filter.Parameters)
                {
                    AddToDictionary(whereParams, kvp.Key, kvp.Value);
                }
            }

            // With no order-by attributes, OrderPart stays null, which both ReplaceAlias and Query
            // allow for.
            if (orderByAttributes != null && orderByAttributes.Any())
            {
                OrderPart = BuildOrderBy(orderByAttributes);
            }

            // Runs last so that the renaming reaches every part built above; it only inspects
            // attributesToLoad, not the filter or order attributes.
            RenameTooLongRelationAliases(attributesToLoad);
        }

        private void ThrowIfTooManyJoins(IList<IDbExternalFromAttributeDefinition> externaldefsToJoin)
        {
            if (externaldefsToJoin.Count > MaximumNumberOfJoins)
            {
                throw new TooManyJoinsException();
            }
        }

        /// <summary>
        /// Attributes without a direction are emitted as bare expressions, leaving their order to
        /// the database default; those with a direction go through FormatOrderyByClause.
        /// </summary>
        private string BuildOrderBy(List<OrderByAttribute> orderByAttributes)
        {
            return " ORDER BY " + string.Join(", ", orderByAttributes.Select(info =>
            {
                if (!info.Direction.HasValue)
                {
                    return info.Definition.SelectAttrib;
                }

                return FormatOrderyByClause(info);
            }));
        }

        private string FormatOrderyByClause(OrderByAttribute info)
        {
            // NULLIF turns the type's empty value into NULL, so empty and null values sort
            // together: first when ascending, last when descending.
            return $"NULLIF({info.Definition.SelectAttrib},{EmptyValueFor(info.Definition)}) {FormatOrderyByDirection(info.Direction.Value)}";
        }

        private string FormatOrderyByDirection(OrderByDirection direction)
        {
            switch (direction)
            {
                case OrderByDirection.Ascending: return "ASC NULLS FIRST";
                // Any direction other than Ascending falls through to descending.
                default:
                case OrderByDirection.Descending: return "DESC NULLS LAST";
            }
        }

        private string EmptyValueFor(DbAttributeDefinition attribute)
        {
            return attribute.AttributeType.GetSqlEmptyValue();
        }

        /// <summary>
        /// The first value wins: if the key is already present, the new value is ignored without
        /// error.
        /// </summary>
        private void AddToDictionary(IDictionary<string, object> dictionary, string key, object value)
        {
            if (dictionary.ContainsKey(key))
            {
                return;
            }

            dictionary.Add(key, value);
        }

        private IList<DbAttributeDefinition> OrderByDefinitions(List<OrderByAttribute> orderByAttributes)
        {
            if (orderByAttributes != null && orderByAttributes.Any(o => o.Definition != null))
            {
                return orderByAttributes.Select(a => a.Definition).ToList();
            }
            return new List<DbAttributeDefinition>();
        }

        /// <summary>
        /// A null or empty filter adds no join needs.
        /// </summary>
        private IList<DbAttributeDefinition> FilterAttributes(DbFilter filter)
        {
            if (filter != null && filter.Attributes.Any() && !filter.IsEmpty)
            {
                return filter.Attributes.Select(a => a.Definition).ToList();
            }
            return new List<DbAttributeDefinition>();
        }

        /// <summary>
        /// Relation aliases over 30 characters are shortened to rel_1, rel_2 and so on, one number
        /// per distinct alias. SELECT identifiers that begin with such an alias get further numbers
        /// from the same counter, so no two new names collide.
        /// </summary>
        private void RenameTooLongRelationAliases(IList<DbAttributeDefinition> attributesToLoad)
        {
            var aliasToShorten = attributesToLoad.OfType<WrappedDbAttributeDefinitionProxy>()
                                                 .Where(def => def.RelationAlias.Length > 30)
                                                 .ToList(); //postgres has 63 chars limit and we keep some 33 chars for safety

            var aliasShorteningMap = new Dictionary<string, string>(StringComparer.Ordinal);
            var start = 0;
            if (aliasToShorten.Any())
            {
                foreach (var def in aliasToShorten)
                {
                    if (!aliasShorteningMap.ContainsKey(def.RelationAlias))
                    {
                        start++;
                        var newAlias = $"rel_{start}";
                        aliasShorteningMap.Add(def.RelationAlias, newAlias);
                    }
                }
            }

            foreach (var entry in aliasShorteningMap)
            {
                // The \b anchors keep the pattern from matching inside longer identifiers, so
                // names that merely begin with the alias survive this pass and are handled by the
                // next loop.
                ReplaceAlias(@"\b" + entry.Key + @"\b", entry.Value);
            }

            // take care of AS clauses for same alias as on Relation
            foreach (var pair in aliasShorteningMap)
            {
                var asPrefixRegex = @"\b" + pair.Key + @"[A-Za-z0-9_]+\b";
                var matches = Regex.Matches(this.SelectPart, asPrefixRegex);
                // Renaming happens only when such longer names occur more than once in SELECT,
                // repeats included, and each distinct name gets its own rel_ number. For example,
                // with one alias already mapped to rel_1, two hits of '<alias>_x' both become
                // rel_2.
                if (matches.Count > 1)
                {
                    foreach (var oldAlias in matches.OfType<Match>().Select(x => x.Value).Distinct())
                    {
                        start++;
                        var newAlias = $"rel_{start}";
                        ReplaceAlias(@"\b" + oldAlias + @"\b", newAlias);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the alias in every part and records the replacement, so a parent builder can
        /// apply the same renaming to text it builds from this one.
        /// </summary>
        private void ReplaceAlias(string aliasPattern, string newAlias)
        {
            aliasReplacements.Add(new KeyValuePair<string, string>(aliasPattern, newAlias));
            this.SelectPart = Regex.Replace(this.SelectPart, aliasPattern, newAlias);
            this.FromPart = Regex.Replace(this.FromPart, aliasPattern, newAlias);
            this.WherePart = Regex.Replace(this.WherePart, aliasPattern, newAlias);
            if (OrderPart != null)
            {
                this.OrderPart = Regex.Replace(this.OrderPart, aliasPattern, newAlias);
            }
        }

        /// <summary>
        /// Replays the recorded renames in their original order. The order matters because the
        /// prefix renames were found in text already changed by the earlier ones.
        /// </summary>
        private string ApplyAliasReplacements(string text)
        {
            foreach (var replacement in aliasReplacements)
            {
                text = Regex.Replace(text, replacement.Key, replacement.Value);
            }
            return text;
        }

        /// <summary>
        /// Key attributes get a plain equality. Other ids also match when both sides are NULL,
        /// because NULL = NULL is not true in SQL and those rows would otherwise drop out of the
        /// join.
        /// </summary>
        internal static string IdAttributesJoinConditionWithoutNull(DbAttributeDefinition idAttribute)
        {
            var joinCondition = idAttribute.SelectAttrib + " = " +
                                ((IContextDbAttributeDefinition)idAttribute).GetSelectAttrib("limit_page");
            if (idAttribute.IsKey())
            {
                return joinCondition;
            }
            var notNullCondition = idAttribute.SelectAttrib + " IS NULL AND " +
                                   ((IContextDbAttributeDefinition)idAttribute).GetSelectAttrib("limit_page") + " IS NULL";
            return "((" + notNullCondition + ") OR (" + joinCondition + "))";
        }

        private string CteOptimization(Version serverDbVersion)
        {
            if (serverDbVersion >= VersionSupportingMaterializedCte)
            {
                return "MATERIALIZED";
            }
            return string.Empty;
        }
    }

    [Serializable]
    public class TooManyAttributesException : OrmException
    {
        public TooManyAttributesException(string message)
            : base(message)
        {
        }
    }

    [Serializable]
    public class TooManyJoinsException : OrmException
    {
        /// <summary>
        /// Thrown by ThrowIfTooManyJoins with a fixed message.
        /// </summary>
        public TooManyJoinsException() 
            : base("Too many joins specified")
        {
        }
    }
}
