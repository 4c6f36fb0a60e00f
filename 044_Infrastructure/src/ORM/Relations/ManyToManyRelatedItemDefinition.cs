using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Data;
using Infrastructure.ORM.Attribute;
using Infrastructure.Extensions;
using Ninject;

namespace Infrastructure.ORM.Relations
{
    /// <summary>
    /// Represents a related item definition where the relation is stored in a many-to-many table. This class does not 
    /// do any processing on the relation; this class only encapsulates information about how the relation is stored.
    /// </summary>
    /// <typeparam name="TFrom">
    /// The type of the related items for this property. For example, if you have a class Project with a property 
    /// Groups, of type IReadOnlyList<Group>, then <c>TFrom</c> is <c>Group</c> in this example.
    /// </typeparam>
    /// <typeparam name="TTo">
    /// THe type of the "owning entity" that this property is defined on. For example, if you have a class Project with
    /// a property Groups, of type IReadOnlyList<Group>, then <c>TTo</c> is <c>Project</c> in this example.
    /// </typeparam>
    public class ManyToManyRelatedItemDefinition<TFrom, TTo> : InverseRelatedlItemDefinition<TFrom, TTo> 
        where TFrom : DbParametricItem, new()
        where TTo : DbParametricItem, new()
    {
        /// <summary>
        /// Instantiates a new instance of the <see cref="ManyToManyRelatedItemDefinition{TFrom, TTo}" /> class. 
        /// </summary>
        /// <param name="foreignKeyDefinition">
        /// A <see cref="DbAttributeDefinition" /> that represents the column in the table for type <c>TFrom</c>
        /// that the foreign key for the relationship points to.
        /// </param>
        /// <param name="relatedAttributeDefinition">
        /// A <see cref="DbValueAttributeDefinition" /> that represents the column in the table for type <c>TFrom</c>
        /// that actually contains the foreign key for the relationship. For example, if this is an "inverse" relation,
        /// and you have a class Group with a property called Project of type Project, and the Groups table has a column
        /// named "ProjectId", then the argument for the <c>relatedAttributeDefinition</c> parameter should be the
        /// <see cref="DbValueAttributeDefinition" /> for the Group.ProjectId property.
        /// </param>
        public ManyToManyRelatedItemDefinition(
            DbAttributeDefinition foreignKeyDefinition, 
            DbValueAttributeDefinition relatedAttributeDefinition
        ) : base(foreignKeyDefinition, relatedAttributeDefinition) { }

        /// <summary>
        /// These three values are set by the fluent Through, ParentKey and ChildKey methods, and
        /// they are read both when persisting and when filtering.
        /// </summary>
        private string ManyToManyTable { get; set; }
        private string ParentKeyColumn { get; set; }
        private string ForeignKeyColumn { get; set; }

        /// <summary>
        /// Specifies the table that the many-to-many relationship is stored in.
        /// </summary>
        /// <param name="manyToManyTable">The name of the table that stores this many-to-many relationship.</param>
        /// <returns>The current <see cref="ManyToManyRelatedItemDefinition{TFrom, TTo}" /> instance.</returns>
        public ManyToManyRelatedItemDefinition<TFrom, TTo> Through(string manyToManyTable)
        {
            ManyToManyTable = manyToManyTable;
            return this;
        }

        /// <summary>
        /// Specify the column name that stores the "parent key" in the many-to-many relationship. For example, if the
        /// many-to-many table is "ExamProjects" and stores records mapping exams and projects, then the column storing
        /// the project IDs might be named "ProjectId", and the argument passed to this method should be "ProjectId".
        /// </summary>
        /// <param name="parentKey">The name of the column that stores the parent key in the many-to-many table.</param>
        /// <returns>The current <see cref="ManyToManyRelatedItemDefinition{TFrom, TTo}" /> instance.</returns>
        public ManyToManyRelatedItemDefinition<TFrom, TTo> ParentKey(string parentKey)
        {
            ParentKeyColumn = parentKey;
            return this;
        }

        /// <summary>
        /// Specify the column name that stores the "child key" in the many-to-many relationship. For example, if the
        /// many-to-many table is "ExamProjects" and stores records mapping exams and projects, then the column storing
        /// the exam IDs might be named "ExamId", and the argument passed to this method should be "ExamId".
        /// </summary>
        /// <param name="childKey">The name of the column that stores the child key in the many-to-many table.</param>
        /// <returns>The current <see cref="ManyToManyRelatedItemDefinition{TFrom, TTo}" /> instance.</returns>
        public ManyToManyRelatedItemDefinition<TFrom, TTo> ChildKey(string childKey)
        {
            ForeignKeyColumn = childKey;
            return this;
        }

        /// <summary>
        /// Persists changes to this many-to-many relationship.
        /// </summary>
        /// <param name="owningEntity">
        /// The <see cref="DbParametricItem" /> instance that owns the <see cref="PropertyInfo" />. For example, if
        /// the related item definition is for a property of type <c>IReadOnlyList<Group></c>, and is a property of
        /// type <c>Project</c>, this argument will be the instance of <c>Project</c>.
        /// </param>
        /// <param name="executer">The SQL executer to use for persisting changes to the related item collection.</param>
        /// <returns>Whether the persist was successful or not.</returns>
        public override bool PersistRelation(object owningEntity, ISqlExecuter executer)
        {
            // This is the same object as owningEntity, cast so the parent key attribute can be
            // read from it below.
            TTo entity = owningEntity as TTo;
            var relationCollection = PropertyInfo.GetValue(owningEntity) as IEnumerable<TFrom>;
            // A null or non-enumerable property value counts as success and leaves the stored
            // links unchanged.
            if (relationCollection == null)
            {
                return true;
            }

            // A lazy list that was never loaded cannot have been changed, so its stored links are
            // left as they are.
            if(relationCollection is LazyDbParametricItemList<TFrom> lazyDbParametricItemList && !lazyDbParametricItemList.IsValueCreated)
            {
                // the value of this lazy list hasn't been created, so nothing has to be persisted
                return true;
            }

            var parentKey = DbItemMapperManager
                .GetInstance<TTo>()
                .ValueAttributes
                .SingleOrDefault(x => x.AttributeType.DataType == AttributeDataType.Id);

            var childKey = DbItemMapperManager
                .GetInstance<TFrom>()
                .ValueAttributes
                .SingleOrDefault(x => x.AttributeType.DataType == AttributeDataType.Id);

            // If either type has no Id attribute there is no key to link by, and the method
            // reports success without touching the table.
            if (parentKey == null || childKey == null)
            {
                return true;
            }

            // The table and column names are placed directly into the SQL text, so Through,
            // ParentKey and ChildKey must be called before the relation is persisted. Only key
            // values go through parameters.
            var queryText = $"SELECT {ForeignKeyColumn} FROM {ManyToManyTable} WHERE {ParentKeyColumn} = :parentKey";
            List<object> existingChildKeys = new List<object>();
            var results = executer.ExecuteQuery(queryText, new ParamDictionary
            {
                ["parentKey"] = entity.GetAttribute(parentKey).Value
            });
            // The result set is read row by row until EOF, and each row adds one stored child key.
            while (!results.EOF)
            {
                existingChildKeys.Add(results.FieldGetObjectByName(ForeignKeyColumn));
                results.Skip(1);
            }

            // This is the set of child keys the link table should hold when the method finishes,
            // in collection order.
            var toBeSavedChildKeys = relationCollection.Select(x => x.GetAttribute(childKey).Value).ToList();

            // Combining with &= lets the insert still run when the delete reports failure, and the
            // result is false if either step fails.
            var opSucceded = true;
            // The delete runs only when at least one stored link is absent from the collection.
            // Keys are compared with object equality on the values read back from the table.
            if (existingChildKeys.Any(x => !toBeSavedChildKeys.Contains(x)))
            {
                var queryParams = new ParamDictionary();
                var deleteQuery = "DELETE FROM {0} WHERE {1} = :parentKey AND {2} IN ({3})";
                queryParams.Add("parentKey", entity.GetAttribute(parentKey).Value);

                // When the collection is empty there is no NOT IN clause, so every existing link
                // for this parent is deleted.
                if (toBeSavedChildKeys.Any())
                {
                    var notInArgs = new List<string>();
                    toBeSavedChildKeys.ForEach((key, i) => {
                        queryParams.Add($"notIn{i}", key);
                        notInArgs.Add($":notIn{i}");
                    });

                    // remove all child keys that don't appear in the list of child keys that have come from the ORM
                    deleteQuery += $" AND {ForeignKeyColumn} NOT IN (" + string.Join(", ", notInArgs) + ")";
                }

                List<string> deleteArgs = new List<string>();
                existingChildKeys.ForEach((key, i) => {
                    queryParams.Add($"deleteIn{i}", key);
                    deleteArgs.Add($":deleteIn{i}");
                });

                // Fill in the placeholders only after the optional NOT IN clause has been
                // appended, so {3} is still present in the text. For example, existing keys {1, 2,
                // 3} and keys to save {2} give "... IN (:deleteIn0, :deleteIn1, :deleteIn2) AND
                // col NOT IN (:notIn0)", which removes links 1 and 3.
                deleteQuery = string.Format(deleteQuery, ManyToManyTable, ParentKeyColumn, ForeignKeyColumn, string.Join(", ", deleteArgs));

                opSucceded &= executer.ExecuteNonQuery(deleteQuery, queryParams);
            }

            // The insert runs only for keys not already stored, so links that exist are never
            // written again.
            if (toBeSavedChildKeys.Any(x => !existingChildKeys.Contains(x)))
            {
                var queryParams = new ParamDictionary();
                List<string> insertValues = new List<string>();
                // The index counts only the new keys, so parameter names start at 0 for each
                // insert. For example, existing {1, 2} and keys to save {2, 3, 4} give
                // parentKey0/childKey0 = 3 and parentKey1/childKey1 = 4.
                toBeSavedChildKeys.Where(x => !existingChildKeys.Contains(x)).ForEach((childKeyValue, index) => {
                    insertValues.Add($"(:parentKey{index}, :childKey{index})");
                    // Each row gets its own copy of the parent key value, because the row
                    // placeholders are numbered separately.
                    queryParams.Add($"parentKey{index}", entity.GetAttribute(parentKey).Value);
                    queryParams.Add($"childKey{index}", childKeyValue);
                });

                var insertQuery = $"INSERT INTO {ManyToManyTable} ({ParentKeyColumn}, {ForeignKeyColumn}) VALUES " + string.Join(", ", insertValues);
                opSucceded &= executer.ExecuteNonQuery(insertQuery, queryParams);
            }
            
            return opSucceded;
        }

        /// <summary>
        /// The filter selects the TFrom rows whose key appears in the link table for the given
        /// parent. keyVal is passed as a parameter.
        /// </summary>
        protected override DbFilter GetFilterCondition(object keyVal)
        {
            return new DbFilter($"{ForeignKeyDefinition.StringId} IN (SELECT {ForeignKeyColumn} FROM {this.ManyToManyTable} " +
                $"WHERE {this.ParentKeyColumn} = :filterParentKey)", new KeyValuePair<string, object>("filterParentKey", keyVal));
        }
    }
}
