/*
 * Builds a read-only attribute whose value comes from a select expression instead of a single
 * column, aliased under the given id. Every constructor funnels into the last one. It stores the
 * query text and alias and excludes the attribute from default loading. It also renames each query
 * parameter with the attribute's StringId as prefix and rewrites the matching ":key" placeholders
 * in the query. SelectAttrib and SelectAs then expose the rewritten query and alias, and
 * QueryParams the renamed values.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Data;
using Languages;

namespace Infrastructure.ORM.Attribute
{
    /// <summary>
    ///     <para>
    ///         A database select forms an attribute whose database definition is a complex select statement, rather than an
    ///         individual database column.
    ///     </para>
    ///     <para>
    ///         It is the constructed based up on a <see cref="DbSelectAttributeDefinitionBuilder{TItem}" />.
    ///     </para>
    /// </summary>
    public class DbSelectAttributeDefinition : DbAttributeDefinition, IAttributeWithQueryParams
    {
        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="DbSelectAttributeDefinition" /> class.
        /// </summary>
        /// <param name="labelFormat">The attribute label.</param>
        /// <param name="selectQuery"></param>
        internal DbSelectAttributeDefinition(FormattableString labelFormat, string selectQuery, string selectAsId,
                                             AttributeType attributeType)
            : this(labelFormat, Language.Empty, selectQuery, selectAsId, attributeType, null)
        {
        }

        /// <summary>
        /// Passes null parameters, so the query text is kept unchanged and QueryParams ends up
        /// empty.
        /// </summary>
        internal DbSelectAttributeDefinition(FormattableString labelFormat, FormattableString labelDescriptionFormat,
                                             string selectQuery, string selectAsId, AttributeType attributeType)
            : this(labelFormat, labelDescriptionFormat, selectQuery, selectAsId, attributeType, null)
        {
        }

        internal DbSelectAttributeDefinition(FormattableString labelFormat, FormattableString labelDescriptionFormat,
                                             string selectQuery, string selectAsId, AttributeType attributeType,
                                             IReadOnlyDictionary<string, object> queryParams)
            : base(selectAsId)
        {
            LabelFormat = labelFormat;
            LabelDescriptionFormat = labelDescriptionFormat;
            IsReadOnly = true;
            AttributeType = attributeType;
            // Unlike DbValueAttributeDefinition, which defaults to true, a select attribute is
            // left out of default loads.
            IsDefaultIncludedInLoad = false;
            selectAttribPart = selectQuery;
            selectAsNamePart = selectAsId;

            if (queryParams != null && queryParams.Count > 0)
            {
                var newParams = new ParamDictionary();
                foreach (var param in queryParams)
                {
                    // Example: with StringId "total" and key "from", the new name is "total_from".
                    var newParam = StringId + "_" + param.Key;
                    // Plain text replacement, so ":from" in the query becomes ":total_from" to
                    // match the renamed entry added next.
                    selectAttribPart = selectAttribPart.Replace(":" + param.Key, ":" + newParam);
                    newParams.Add(newParam, param.Value);
                }
                QueryParams = newParams;
            }
            else
            {
                // A null or empty dictionary both lead here, leaving the query text untouched.
                QueryParams = ParamDictionary.Empty;
            }
        }

        #endregion

        #region DbAttributeDefinition overrides

        readonly string selectAttribPart;
        readonly string selectAsNamePart;

        /// <inheritdoc />
        public override string SelectAttrib => selectAttribPart;

        /// <inheritdoc />
        public override string SelectAs => selectAsNamePart;
        #endregion

        /// <inheritdoc />
        public IReadOnlyDictionary<string, object> QueryParams { get; }
    }
}
