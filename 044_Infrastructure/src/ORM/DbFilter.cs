/*
 * Builds a SQL condition string together with its named bind parameters, combining single
 * conditions and whole filters with AND or OR. Conditions built from attributes bind their values
 * as :filterN, where N is the condition's index in the attribute list. Raw parameters passed with
 * a query string are kept in a separate dictionary and may be renamed to qf_NNNN. When another
 * filter is merged in, its filterN and qf names are renumbered to continue this filter's
 * numbering, and its query text is rewritten with regex replacements to match. Instance And/Or
 * change this filter and return it, while the static factories create new filters.
 */
namespace Infrastructure.ORM
{
    using Infrastructure.Data;
    using Infrastructure.ORM.Attribute;
    using Infrastructure.ORM.Filter;
    using Infrastructure.Extensions;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    public class DbFilter
    {
        /// <summary>
        /// A condition that is always false, returned by NoMatch; IsNoMatch recognises a filter
        /// only while its query is exactly this text, so combining it with anything clears the
        /// flag.
        /// </summary>
        private const string NoMatchQuery = "(1 = 0)";

        /// <summary>
        /// Conditions in insertion order; a non-null QueryParamName is always "filter" plus the
        /// entry's index, which AddCondition(string, DbFilter) relies on when it renumbers merged
        /// entries.
        /// </summary>
        private readonly List<FilterAttributeValue> attributes;

        /// <summary>
        /// Null until the first condition is added; Query maps null to an empty string.
        /// </summary>
        private string query;

        /// <summary>
        /// Raw parameters from a query-string constructor or from merged filters; stays null for
        /// filters built purely from attributes.
        /// </summary>
        private IDictionary<string, object> queryParameters;

        public DbFilter(DbFilterAttribute attribute)
            : this()
        {
            // The empty operator is never rendered, because with no attributes and no query the
            // condition becomes the whole query.
            this.AddCondition(string.Empty, attribute);
        }

        public DbFilter(string query) : this()
        {
            this.query = query;
        }

        public DbFilter(string query, params KeyValuePair<string, object>[] parameters)
            : this(query, (IEnumerable<KeyValuePair<string, object>>)parameters)
        {
        }

        public DbFilter(string query, IEnumerable<KeyValuePair<string, object>> parameters)
            : this()
        {
            this.query = query;
            // Counts every parameter, so numbering is positional: for (name, filter0), filter0
            // becomes qf_0002, not qf_0001.
            int paramCount = 0;
            this.queryParameters = new ParamDictionary();

            foreach (var parameter in parameters)
            {
                paramCount++;
                string key;

                // Keys starting with "filter" could clash with attribute parameter names, so they
                // are renamed and their placeholders rewritten; \b keeps :filter1 from matching
                // inside :filter10.
                if (parameter.Key.StartsWith("filter", StringComparison.Ordinal))
                {
                    key = $"qf_{paramCount:0000}";
                    this.query = Regex.Replace(this.query, $@":{parameter.Key}\b", ":" + key);
                }
                else
                {
                    key = parameter.Key;
                }

                this.queryParameters.Add(key, parameter.Value);
            } 
        }

        public DbFilter()
        {
            this.attributes = new List<FilterAttributeValue>();
        }

        /// <summary>
        /// Each access returns a new instance because filters are changed in place by And/Or.
        /// </summary>
        public static DbFilter Empty => new DbFilter();

        public static DbFilter NoMatch => new DbFilter(NoMatchQuery);

        public string Query => this.query ?? string.Empty;

        public bool IsEmpty => string.IsNullOrEmpty(this.query);

        public bool IsNoMatch => !string.IsNullOrEmpty(this.query) && this.query.TechnicalEquals(NoMatchQuery);

        /// <summary>
        /// Raw parameters come first, then attribute parameters; conditions rendered with NULL
        /// contribute none.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> Parameters => this.queryParameters == null ? this.AttributeParameters : this.queryParameters.Union(this.AttributeParameters);

        public IEnumerable<DbFilterAttribute> Attributes => this.attributes.Select(a => a.FilterAttribute);

        private IEnumerable<KeyValuePair<string, object>> AttributeParameters =>
            this.attributes.Where(a => a.QueryParamName != null)
                .Select(a => new KeyValuePair<string, object>(a.QueryParamName, a.FilterAttribute.Value));

        /// <summary>
        /// Returns null for a missing definition or empty text. A value containing * uses it as the
        /// wildcard ("ab*" becomes "ab%"), otherwise it is trimmed and wrapped (" x " becomes
        /// "%x%"); backslashes are doubled for LIKE escaping.
        /// </summary>
        public static DbFilter Ilike(DbAttributeDefinition attributeDefinition, string searchedValue)
        {
            if (attributeDefinition == null || string.IsNullOrEmpty(searchedValue))
            {
                return null;
            }

            string val;

            if (searchedValue.Contains("*", StringComparison.Ordinal))
            {
                val = searchedValue.Trim().Replace("*", "%").Replace(@"\", @"\\");
            }
            else
            {
                val = "%" + searchedValue.Trim().Replace(@"\", @"\\") + "%";
            }

            return new DbFilter(new DbFilterAttribute(attributeDefinition, "ILIKE", val));
        }

        public static DbFilter And(IEnumerable<DbFilterAttribute> attributes)
        {
            var filter = new DbFilter();
            filter.AddConditions("AND", attributes);

            return filter;
        }

        /// <summary>
        /// When only one input is non-null, that same instance is returned, so later instance
        /// And/Or calls on the result also change the caller's filter.
        /// </summary>
        public static DbFilter And(DbFilter filter1, DbFilter filter2)
        {
            if (filter1 == null && filter2 == null) return null;
            if (filter1 != null && filter2 == null) return filter1;
            if (filter1 == null) return filter2;

            // Starting from a fresh filter leaves both inputs unchanged; they are merged in with
            // the usual renumbering.
            var filter = new DbFilter();

            return filter.And(filter1).And(filter2);
        }

        public static DbFilter Or(IEnumerable<DbFilterAttribute> attributes)
        {
            var filter = new DbFilter();
            filter.AddConditions("OR", attributes);

            return filter;
        }

        /// <summary>
        /// Null and empty filters are skipped; if all are skipped the result is an empty filter,
        /// not null.
        /// </summary>
        public static DbFilter Or(params DbFilter[] additionalFilters)
        {
            var filter = new DbFilter();

            foreach (DbFilter add in additionalFilters)
            {
                if (add != null && !add.IsEmpty)
                {
                    filter = filter.Or(add);
                }
            }

            return filter;
        }

        /// <summary>
        /// Each value becomes one parameter: values 5 and 7 give "col IN (:filter0, :filter1)".
        /// With no values the query stays null, so the filter is empty and matches everything
        /// rather than nothing.
        /// </summary>
        public static DbFilter In(DbAttributeDefinition def, IEnumerable values)
        {
            var filter = new DbFilter();
            int i = 0;
            foreach (var value in values)
            {
                filter.attributes.Add(
                    new FilterAttributeValue(
                        new DbFilterAttribute(def, value), $"filter{i++}"));
            }

            if (i > 0)
            {
                filter.query = def.SelectAttrib + " IN (" + string.Join(", ", filter.AttributeParameters.Select(p => ":" + p.Key)) + ")";
            }

            return filter;
        }

        public static DbFilter InCaseInsensitive(DbAttributeDefinition def, IEnumerable values)
        {
            var filter = new DbFilter();
            int i = 0;
            foreach (var value in values)
            {
                filter.attributes.Add(
                    new FilterAttributeValue(
                        new DbFilterAttribute(def, value), $"filter{i++}"));
            }

            if (i > 0)
            {
                // Both the column and each parameter are cast to text and lowered, using
                // PostgreSQL ::text casts, so the comparison ignores case.
                filter.query = $"lower({def.SelectAttrib}::text) IN ({string.Join(", ", filter.AttributeParameters.Select(p => "lower(:" + p.Key + "::text)"))})";
            }

            return filter;
        }

        public static DbFilter NotIn(DbAttributeDefinition def, IEnumerable values)
        {
            var filter = new DbFilter();

            int i = 0;
            foreach (var value in values)
            {
                filter.attributes.Add(
                    new FilterAttributeValue(
                        new DbFilterAttribute(def, value), $"filter{i++}"));
            }

            if (i > 0)
            {
                // As with In, no values leaves the filter empty, which imposes no restriction.
                filter.query = $"{def.SelectAttrib} NOT IN ({string.Join(", ", filter.AttributeParameters.Select(p => ":" + p.Key))})";
            }

            return filter;
        }

        /// <summary>
        /// True if the both given arrays overlap, that means if the arrays have at least one common entry. 
        /// </summary>
        /// <param name="def">
        /// The def.
        /// </param>
        /// <param name="values">
        /// The values.
        /// </param>
        /// <returns>
        /// The <see cref="DbFilter"/>.
        /// </returns>
        public static DbFilter ArrayOverlap(DbAttributeDefinition def, IEnumerable values)
        {
            // The whole collection is bound as one parameter, always filter0 on a new filter, for
            // the && array-overlap operator.
            var filter = new DbFilter();
            string key = $"filter{filter.attributes.Count}";

            var a = new FilterAttributeValue(
                    new DbFilterAttribute(def, values),
                    key);

            filter.attributes.Add(a);

            filter.query = def.SelectAttrib + " && (:" + a.QueryParamName + ")";
            return filter;
        }

        public static DbFilter For<TDbItem>(Func<DbFilterBuilder<TDbItem>, DbFilterBuilder<TDbItem>> filterFunc)
            where TDbItem : DbParametricItem, new()
        {
            // The function receives a new builder and must return the builder whose filter is
            // wanted.
            var b = filterFunc(new DbFilterBuilder<TDbItem>());
            return b.GetFilter();
        }

        public DbFilter Or(DbFilterAttribute attribute)
        {
            this.AddCondition("OR", attribute);

            return this;
        }

        public DbFilter Or(DbFilter filter)
        {
            // A null or empty argument leaves this filter unchanged.
            if (filter == null || filter.IsEmpty)
            {
                return this;
            }

            this.AddCondition("OR", filter);

            return this;
        }

        public DbFilter And(DbFilterAttribute attribute)
        {
            this.AddCondition("AND", attribute);

            return this;
        }

        public DbFilter And(DbFilter filter)
        {
            if (filter == null || filter.IsEmpty)
            {
                return this;
            }
             
            this.AddCondition("AND", filter);

            return this;
        }

        #region Condition Helpers

        private void AddCondition(string logicalOperator, DbFilterAttribute attribute)
        {
            string cond;

            string paramName = null;
            // A null value is rendered literally with the operator and gets no parameter name, but
            // its entry still takes a list slot so the next name stays aligned with the index.
            if (attribute.Value == null)
            {
                cond = $"{attribute.FilterSelectAttrib} {attribute.Operator} NULL";
            }
            else
            {
                paramName = $"filter{this.attributes.Count}";
                cond = $"{attribute.FilterSelectAttrib} {attribute.Operator} :{paramName}";
            }

            // The first condition stands alone; later ones wrap both sides in parentheses, e.g. "a
            // = :filter0" then OR b gives "(a = :filter0) OR (b = :filter1)".
            if (this.attributes.Count == 0 && string.IsNullOrEmpty(this.query))
            {
                this.query = cond;
            }
            else
            {
                this.query = $"({this.query}) {logicalOperator} ({cond})";
            }

            this.attributes.Add(new FilterAttributeValue(attribute, paramName));
        }

        private void AddConditions(string logicalOperator, IEnumerable<DbFilterAttribute> conditionAttributes)
        {
            // Only allowed on a filter with no attributes, which keeps the generated filterN names
            // starting at 0.
            if (this.attributes.Count > 0)
            {
                throw new InvalidOperationException("Could not add mutiple attributes to a filter that alrady has attributes");
            }

            int i = this.attributes.Count;
            bool first = true;
            foreach (var a in conditionAttributes.AsList()) 
            {
                var paramName = $"filter{i++}";
                string cond = a.FilterSelectAttrib + " " + a.Operator;

                if (a.Value == null)
                {
                    cond += " NULL";
                    this.attributes.Add(new FilterAttributeValue(a, null));
                }
                else
                {
                    cond += " :" + paramName;
                    this.attributes.Add(new FilterAttributeValue(a, paramName));
                }

                if (first)
                {
                    this.query = $"{cond}";
                    first = false;
                }
                else
                {
                    // Conditions are joined flat without parentheses, so the list shares one
                    // operator.
                    this.query += string.Format(" {0} {1}", logicalOperator, cond);
                }
            }
        }

        private void AddCondition(string logicalOperator, DbFilter filter)
        {
            // Entries of the other filter are renamed from filterj to filter(i+j), shifting them
            // past this filter's own entries.
            int i = this.attributes.Count;
            string filterQuery = filter.query;
            var filterValueList = new Stack<FilterAttributeValue>();
            // Walks backward so renamed placeholders are never hit again: with i = 1, filter2
            // becomes filter3 before filter1 becomes filter2; going forward, filter0 would become
            // filter1 and then be renamed once more.
            for (int j = filter.attributes.Count - 1; j >= 0; j--)
            {                
                var a = filter.attributes[j];
                string newName;
                string oldName = a.QueryParamName;
                if (oldName != null)
                {
                    newName = $"filter{i + j}";
                    if (oldName != newName)
                    {
                        filterQuery = Regex.Replace(filterQuery, $@":{oldName}\b", ":" + newName);
                    }
                }
                else
                {
                    newName = null;
                }

                filterValueList.Push(new FilterAttributeValue(a.FilterAttribute, newName));
            }

            // The stack restores the original order, keeping each index equal to its name's
            // number.
            while (filterValueList.Count > 0)
            {
                var f = filterValueList.Pop();
                this.attributes.Add(f);
            }

            if (filter.queryParameters != null)
            {
                if (this.queryParameters == null)
                {
                    this.queryParameters = new ParamDictionary();
                }

                int paramCount = this.queryParameters.Count;

                var replaceParameters = new List<(string newName, KeyValuePair<string, object> param)>();
                // Each raw parameter, in key order, gets the next qf name after this filter's
                // count. If that name is still an old key in the other filter, renaming now would
                // merge two placeholders, so the entry is deferred.
                foreach (var p in filter.queryParameters.OrderBy(p => p.Key))
                {
                    paramCount++;
                    var newName = $"qf_{paramCount:0000}";
                    // Example: this filter has one parameter and the other has qf_0001 and
                    // qf_0002. qf_0001 wants qf_0002, which still exists, so it is deferred;
                    // qf_0002 becomes qf_0003 at once.
                    if (filter.queryParameters.ContainsKey(newName) && newName != p.Key)
                    {
                        replaceParameters.Add((newName, p));
                    }
                    else
                    {
                        if (newName != p.Key)
                        {
                            // Keys may be stored with or without a leading colon.
                            string oldName = p.Key.StartsWith(":", StringComparison.Ordinal) ? p.Key : (":" + p.Key);
                            filterQuery = Regex.Replace(filterQuery, $@"{oldName}\b", ":" + newName);
                        }

                        this.queryParameters.Add(newName, p.Value);
                    }
                }

                int k = 0;
                
                while (true)
                {
                    k++;
                    var replaceParas = replaceParameters.ToList();
                    if (replaceParas.Count == 0)
                    {
                        break;
                    }

                    // Stops an endless loop if deferred renames depend on each other in a cycle.
                    if (k > 100)
                    {
                        throw new OrmException("Unable to handle filter merge");
                    }

                    foreach (var replacePara in replaceParas.OrderByDescending(para => para.param.Key))
                    {
                        string newName = replacePara.newName;
                        // A deferred rename runs only once no pending entry still uses its target
                        // as an old key; in the example, qf_0001 becomes qf_0002 on the first
                        // pass.
                        if (!replaceParameters.Any(r => r.param.Key == newName))
                        {
                            replaceParameters.Remove(replacePara);
                            var p = replacePara.param;
                            string oldName = p.Key.StartsWith(":", StringComparison.Ordinal) ? p.Key : (":" + p.Key);
                            filterQuery = Regex.Replace(filterQuery, $@"{oldName}\b", ":" + newName);
                            this.queryParameters.Add(newName, p.Value);
                        }
                    }
                }
            }

            // The merged text is parenthesised like single conditions unless this filter was
            // empty.
            this.query = string.IsNullOrEmpty(this.query) ?
                filterQuery :
                string.Format("({0}) {1} ({2})", this.query, logicalOperator, filterQuery);
        }

        /// <summary>
        /// Pairs a condition with its bind parameter name, or null when the condition was rendered
        /// with NULL.
        /// </summary>
        private class FilterAttributeValue
        {
            public FilterAttributeValue(DbFilterAttribute filterAttribute, string queryParamName)
            {
                this.FilterAttribute = filterAttribute;
                this.QueryParamName = queryParamName;
            }

            public DbFilterAttribute FilterAttribute { get; }

            public string QueryParamName { get; }
        }

        #endregion
    }
}
