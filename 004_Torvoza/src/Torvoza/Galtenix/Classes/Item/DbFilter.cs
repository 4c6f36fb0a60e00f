/*
 * Builds a SQL WHERE-clause fragment and the named parameters that go with it. Each attribute
 * condition is written as "column operator :filterN", and the attributes list and
 * attributeParameters dictionary are kept in step so that N matches the attribute's position in
 * the list. Combining conditions with AND or OR wraps both sides in parentheses, and merging
 * another filter renumbers its placeholders so that names stay unique. A raw SQL constructor can
 * also supply its own text and parameters, which Parameters merges with the attribute parameters.
 * Instances are mutable: the instance And and Or methods change this filter and return it, while
 * the static factories build new filters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Torvoza.Galtenix.Classes.Item
{
    /// <summary>
    /// Provides a filter taht can be appied to the search in a <see cref="DbRecordHandler"/> that also supports server-side filtering
    /// </summary>
    public class DbFilter
    {
        /// <summary>
        /// Stores the <see cref="DbFilterAttribute"/>s defining the filter
        /// </summary>
        private readonly List<DbFilterAttribute> attributes;
        /// <summary>
        /// Stores the parameters to use with the <see cref="DbFilterAttribute"/>s defining the filter
        /// </summary>
        private readonly Dictionary<string, object> attributeParameters;
        /// <summary>
        /// Stores the query defining the galtenix-internal logic of the filter, which is build from the provided
        /// <see cref="DbFilterAttribute"/>s
        /// </summary>
        private string query;
        /// <summary>
        /// Stores the parameters to use with the internal query
        /// </summary>
        private Dictionary<string, object> queryParameters;

        /// <summary>
        /// Initializes a new instance of the <see cref="DbFilter"/> class.
        /// </summary>
        /// <param name="attribute">The <see cref="DbFilterAttribute"/> defining this filter</param>
        public DbFilter(DbFilterAttribute attribute)
            : this()
        {
            // With an empty list and no query, AddCondition takes its first-condition branch, so
            // the empty logical operator is never written into the query.
            this.AddCondition(string.Empty, attribute);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbFilter"/> class.
        /// </summary>
        /// <param name="query">The basic SQL segment defining hte filter</param>
        public DbFilter(string query)
            : this()
        {
            // Attribute conditions added later are named from filter0 upward, whatever names this
            // text already uses.
            this.query = query;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbFilter"/> class.
        /// </summary>
        /// <param name="query">The basic SQL segment defining the filter</param>
        /// <param name="parameters">The parameters to be used by the colon-prefixed entities within the <paramref name="query"/> value</param>
        public DbFilter(string query, Dictionary<string, object> parameters)
            : this()
        {
            // The dictionary is stored by reference, not copied, so later changes made through it
            // show up in Parameters.
            this.query = query;
            this.queryParameters = parameters;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DbFilter"/> class.
        /// </summary>
        private DbFilter()
        {
            // Both stores start empty while query and queryParameters stay null, and Parameters
            // and AddCondition test for those nulls.
            this.attributeParameters = new Dictionary<string, object>();
            this.attributes = new List<DbFilterAttribute>();
        }

        /// <summary>
        /// Gets the SQL segment of this DbFilter.
        /// </summary>
        /// <value>The SQL segment of this DbFilter.</value>
        public string Query
        {
            get
            {
                return this.query;
            }
        }

        /// <summary>
        /// Gets the SQL parameter attahced to this DbFilter.
        /// </summary>
        /// <value>The SQL parameters of this DbFilter.</value>
        public IEnumerable<KeyValuePair<string, object>> Parameters
        {
            get
            {
                // Without raw-SQL parameters, the live attribute dictionary is returned as it is.
                // Otherwise Union yields the query parameters first, then the attribute pairs not
                // already present. It compares whole key/value pairs, so the same key with two
                // different values appears twice.
                if (this.queryParameters == null)
                    return attributeParameters;
                else
                    return queryParameters.Union(attributeParameters);
            }
        }

        /// <summary>
        /// Gets the <see cref="DbFilterAttribute"/>s defining this filter.
        /// </summary>
        /// <value>The <see cref="DbFilterAttribute"/>s defining this filter.</value>
        public IEnumerable<DbFilterAttribute> Attributes
        {
            get
            {
                // List order matches the filterN numbering: the attribute at index N has its value
                // under filterN. The exception is an attribute added singly with a null Value,
                // which gets no parameter.
                return this.attributes;
            }
        }
        
        /// <summary>
        /// Create an Ilike filter;
        /// If the filter contains wildcards (*) the do a direct search otherwise advance by adding % signs before and after search term
        /// </summary>
        /// <param name="attributeDefinition">Attribute definition to search</param>
        /// <param name="searchedValue">Value to search for</param>
        /// <returns>Ilike filter with appopriate search term</returns>
        public static DbFilter Ilike(DbAttributeDefinition attributeDefinition, string searchedValue)
        {
            // Returns null rather than an empty filter, and the static And and Or skip null
            // arguments, so a blank search term drops out of a combined filter.
            if (attributeDefinition == null || string.IsNullOrEmpty(searchedValue))
                return null;

            var findAttribute = new DbFilterAttribute(attributeDefinition) { Operator = "ILIKE" };
            // Example: "ab*c" becomes "ab%c" and is matched as written, while "abc" becomes
            // "%abc%", a substring match. Backslashes are doubled in both branches because
            // backslash is the default LIKE escape character, so a typed "\" is matched literally.
            // The "*" is replaced before the doubling, so the inserted "%" is never affected.
            if (searchedValue.Contains("*"))
            {
                findAttribute.Value = searchedValue.Trim().Replace("*", "%").Replace("\\", "\\\\");
            }
            else
            {
                findAttribute.Value = "%" + searchedValue.Trim().Replace("\\", "\\\\") + "%";
            }

            return new DbFilter(findAttribute);
        }

        /// <summary>
        /// Creates a multi-criteria AND ilter
        /// </summary>
        /// <param name="attributes">The attributes to be and-conditioned</param>
        /// <returns>A multi-criteria AND filter</returns>
        public static DbFilter And(IEnumerable<DbFilterAttribute> attributes)
        {
            // Conditions are joined flat, without parentheses. For example, attributes a = 1 and b
            // > 2 give "a = :filter0 AND b > :filter1". An empty sequence leaves Query null.
            var retVal = new DbFilter();
            retVal.AddConditions("AND", attributes);
            return retVal;
        }

        /// <summary>
        /// Creates a multi-criteria AND ilter
        /// </summary>
        /// <param name="filter1">Filter 1 to apply</param>
        /// <param name="filter2">Filter 2 to apply</param>
        /// <returns>A multi-criteria AND filter</returns>
        public static DbFilter And(DbFilter filter1, DbFilter filter2)
        {
            // Null inputs are skipped, and null is returned only when both are null. The inputs
            // are not changed: their attributes and parameters are added into the new filter under
            // renumbered names.
            if (filter1 == null && filter2 == null)
                return null;

            var resultFilter = new DbFilter();

            if (filter1 != null)
                resultFilter.And(filter1);

            // The second filter's placeholders are shifted by the first filter's attribute count.
            // For example, if each filter has one condition on :filter0, the result is "(…
            // :filter0) AND (… :filter1)".
            if (filter2 != null)
                resultFilter.And(filter2);

            return resultFilter;
        }

        /// <summary>
        /// Creates a multi-criteria OR ilter
        /// </summary>
        /// <param name="attributes">The attributes to be or-conditioned</param>
        /// <returns>A multi-criteria OR filter</returns>
        public static DbFilter Or(IEnumerable<DbFilterAttribute> attributes)
        {
            var retVal = new DbFilter();
            // Works like the AND factory but with OR. Combining this filter later wraps its whole
            // flat list in parentheses, so the list keeps its grouping.
            retVal.AddConditions("OR", attributes);
            return retVal;
        }

        /// <summary>
        /// Creates a multi-criteria OR ilter
        /// </summary>
        /// <param name="filter1">Filter 1 to apply</param>
        /// <param name="filter2">Filter 2 to apply</param>
        /// <returns>A multi-criteria OR filter</returns>
        public static DbFilter Or(DbFilter filter1, DbFilter filter2)
        {
            // Same null handling as the AND overload: a single non-null filter yields a new filter
            // with that filter's query text and parameters.
            if (filter1 == null && filter2 == null)
                return null;

            var resultFilter = new DbFilter();

            if (filter1 != null)
                resultFilter.Or(filter1);

            if (filter2 != null)
                resultFilter.Or(filter2);

            return resultFilter;
        }

        /// <summary>
        /// Creates an In-List filter
        /// </summary>
        /// <param name="def">The <see cref="DbAttributeDefinition"/> to be compared</param>
        /// <param name="values">The values to be compared</param>
        /// <returns>An In-List <see cref="DbFilter"/></returns>
        public static DbFilter In(DbAttributeDefinition def, IEnumerable values)
        {
            // Each value gets an attribute and a parameter with the same index, so merging this
            // filter into another renames its placeholders consistently.
            var retVal = new DbFilter();
            var i = 0;

            foreach (var val in values)
            {
                retVal.attributes.Add(new DbFilterAttribute(def, val));
                retVal.attributeParameters.Add("filter{0}".FormatWith(i++), val);
            }

            // Example: SelectAttrib "id" with values 3 and 7 gives "id IN (:filter0, :filter1)".
            // With no values the query becomes "1 = 0", which is false for every row, so an empty
            // list matches nothing rather than everything.
            retVal.query = retVal.attributeParameters.Count == 0 ? "1 = 0" : "{0} IN ({1})".FormatWith(def.SelectAttrib, string.Join(", ", retVal.attributeParameters.Select(p => ":" + p.Key)));
            return retVal;
        }

        /// <summary>
        /// Adds the specified <see cref="DbFilterAttribute"/> in an OR - condition to this <see cref="DbFilter"/>
        /// </summary>
        /// <param name="attribute">The <see cref="DbFilterAttribute"/> to add</param>
        /// <returns>This filter</returns>
        public DbFilter Or(DbFilterAttribute attribute)
        {
            this.AddCondition("OR", attribute);
            return this;
        }

        /// <summary>
        /// Adds the specified <see cref="DbFilter"/> in an OR - condition to this <see cref="DbFilter"/>
        /// </summary>
        /// <param name="filter">The <see cref="DbFilter"/> to add</param>
        /// <returns>This filter</returns>
        public DbFilter Or(DbFilter filter)
        {
            // The other filter's conditions are appended to this one under new parameter names,
            // and the other filter itself is left as it was.
            this.AddCondition("OR", filter);
            return this;
        }

        /// <summary>
        /// Adds the specified <see cref="DbFilterAttribute"/> in an AND - condition to this <see cref="DbFilter"/>
        /// </summary>
        /// <param name="attribute">The <see cref="DbFilterAttribute"/> to add</param>
        /// <returns>This filter</returns>
        public DbFilter And(DbFilterAttribute attribute)
        {
            this.AddCondition("AND", attribute);
            return this;
        }

        /// <summary>
        /// Adds the specified <see cref="DbFilter"/> in an AND - condition to this <see cref="DbFilter"/>
        /// </summary>
        /// <param name="filter">The <see cref="DbFilter"/> to add</param>
        /// <returns>This filter</returns>
        public DbFilter And(DbFilter filter)
        {
            // Each call returns this, so calls chain: f.And(a).Or(b) gives "((f) AND (a)) OR (b)".
            this.AddCondition("AND", filter);
            return this;
        }

        /// <summary>
        /// Adds the specified attribute with the specified logical operator as prefix
        /// </summary>
        /// <param name="logicalOperator">The operator to use as prefix</param>
        /// <param name="attribute">The <see cref="DbFilterAttribute"/> to add</param>
        private void AddCondition(string logicalOperator, DbFilterAttribute attribute)
        {
            string condition;
            // A null Value produces "column operator NULL" with no parameter; for example, the
            // operator IS gives "col IS NULL". The attribute is still appended below, so the next
            // parameter index skips one number.
            if (attribute.Value == null)
            {
                condition = "{0} {1} NULL"
                    .FormatWith(attribute.Definition.SelectAttrib, attribute.Operator);
            }
            else
            {
                // The index is the attribute count before this attribute is added. For example,
                // the third attribute gets filter2, matching its list position.
                var paramName = "filter{0}".FormatWith(this.attributes.Count);
                condition = "{0} {1} :{2}"
                    .FormatWith(attribute.Definition.SelectAttrib, attribute.Operator, paramName);

                this.attributeParameters.Add(paramName, attribute.Value);
            }

            // The first condition on an empty filter becomes the whole query. Otherwise, including
            // when only raw SQL is present, both sides are parenthesised, e.g. "(a = :filter0) OR
            // (b = :filter1)", so earlier groupings keep their precedence.
            if (this.attributes.Count == 0 && string.IsNullOrEmpty(this.query))
            {
                this.query = condition;
            }
            else
            {
                this.query = "({0}) {1} ({2})"
                    .FormatWith(this.query, logicalOperator, condition);
            }

            // The attribute is added last, so the Count used for the parameter name above was the
            // old count.
            this.attributes.Add(attribute);
        }
        
        /// <summary>
        /// Adds the specified attributes with the specified logical operator as prefix
        /// </summary>
        /// <param name="logicalOperator">The operator to use as prefix</param>
        /// <param name="conditionAttributes">The <see cref="DbFilterAttribute"/>s to add</param>
        private void AddConditions(string logicalOperator, IEnumerable<DbFilterAttribute> conditionAttributes)
        {
            // Only allowed on a filter without attributes, because the first condition overwrites
            // query and numbering starts at zero. The static factories call this method only on
            // fresh filters.
            if (this.attributes.Count > 0)
                throw new InvalidOperationException("Could not add mutiple attributes to a filter that alrady has attributes");

            var queryParamIdx = this.attributes.Count();
            var isFirstCondition = true;
            // The sequence is materialised once, so it is not enumerated twice (once by the loop
            // and once by AddRange).
            var conditionArray = conditionAttributes as DbFilterAttribute[] ?? conditionAttributes.ToArray();
            foreach (var attrib in conditionArray)
            {
                var paramName = "filter{0}".FormatWith(queryParamIdx++);
                var condition = attrib.Definition.SelectAttrib + " " + attrib.Operator + " :" + paramName;
                if (isFirstCondition)
                {
                    this.query = "{0}".FormatWith(condition);
                    isFirstCondition = false;
                }
                else
                {
                    this.query += " {0} {1}".FormatWith(logicalOperator, condition);
                }

                // Unlike the single-attribute path, a null Value still gets a ":filterN"
                // placeholder and a parameter whose value is null.
                this.attributeParameters.Add(paramName, attrib.Value);
            }

            this.attributes.AddRange(conditionArray);
        }

        /// <summary>
        /// Adds the specified filter with the specified logical operator as prefix
        /// </summary>
        /// <param name="logicalOperator">The operator to use as prefix</param>
        /// <param name="filter">The <see cref="DbFilter"/> to add</param>
        private void AddCondition(string logicalOperator, DbFilter filter)
        {
            var attribCount = this.attributes.Count;
            // This is a local copy of the text, so renaming below never changes the other filter's
            // query.
            var addedQueryOriginal = filter.query;
            // Runs from the highest index down so that a renamed placeholder is never renamed
            // again. With two existing attributes, :filter1 becomes :filter3 before :filter0
            // becomes :filter2; counting upward would turn :filter0 into :filter2 and then
            // :filter2 into :filter4. The \b boundary keeps :filter1 from matching inside
            // :filter10.
            for (var i = filter.attributes.Count - 1; i >= 0; i--)
            {
                var attrib = filter.attributes[i];
                var paramName = "filter{0}".FormatWith(attribCount + i);
                addedQueryOriginal = Regex.Replace(addedQueryOriginal, ":filter{0}\\b".FormatWith(i), ":" + paramName);
                this.attributeParameters.Add(paramName, attrib.Value);
                // Inserting at the same position while going backwards leaves the added attributes
                // in their original order at the end of the list, at the indexes their new names
                // carry.
                this.attributes.Insert(attribCount, attrib);
            }

            // Raw-SQL parameters are not renumbered, so they keep their names.
            if (filter.queryParameters != null)
            {
                if (this.queryParameters == null)
                    this.queryParameters = new Dictionary<string, object>();

                this.queryParameters.AddRangeUnique(filter.queryParameters);
            }

            // An empty own query, as on a fresh filter from the static And or Or, simply takes the
            // renamed text; otherwise both parts are parenthesised and joined.
            this.query = string.IsNullOrEmpty(this.query) ? addedQueryOriginal : "({0}) {1} ({2})".FormatWith(this.query, logicalOperator, addedQueryOriginal);
        }
    }
}
