/*
 * Lets a subclass declare how an item type maps onto a database relation, using protected fluent
 * calls for plain columns, select-query attributes, serial ids, belongs-to relations and has-many
 * relations. Column, select and relation builders are kept in lists and built into definitions
 * each time ValueAttributes or RelatedItemDefinitions is read, while has-many definitions are
 * stored already built. Property and relation lookups take lambda expressions, walk their member
 * chain and fetch the mappers of nested types from DbItemMapperManager. HasMany and BelongsTo
 * reuse column builders that were declared earlier, so the id column has to be declared before
 * HasMany is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Linq.Expressions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM
{
    public abstract class DbItemMapper<TDbItem> : MapperFluentBase<TDbItem>, IDbItemMapper<TDbItem> where TDbItem : DbParametricItem, new()
    {
        /// <summary>
        /// The write relation; every value and select builder created here is stamped with this
        /// name.
        /// </summary>
        private readonly string relationName;
        /// <summary>
        /// Stays null when the one-argument constructor is used; ReadRelationName then falls back
        /// to RelationName.
        /// </summary>
        private readonly string readRelationName;
        /// <summary>
        /// Held as builders rather than definitions, so settings applied fluently after Value
        /// returns still show up in ValueAttributes.
        /// </summary>
        private readonly List<DbValueAttributeDefinitionBuilder<TDbItem>> attributeBuilders = new List<DbValueAttributeDefinitionBuilder<TDbItem>>();
        private readonly List<DbContextSelectAttributeDefinitionBuilder<TDbItem>> selectBuilders = new List<DbContextSelectAttributeDefinitionBuilder<TDbItem>>();
        private readonly List<IRelatedlItemDefinitionBuilder> relationBuilders = new List<IRelatedlItemDefinitionBuilder>();
        /// <summary>
        /// Unlike the lists above, these entries are stored as finished definitions.
        /// </summary>
        private readonly List<IInverseRelatedlItemDefinition> inverseRelatedItemDefinitions = new List<IInverseRelatedlItemDefinition>();
        /// <summary>
        /// Only handler types are stored here; instances are resolved later, in
        /// GetCustomAttributeHandlers.
        /// </summary>
        private readonly List<Type> customBuilders = new List<Type>();

        // ReSharper disable once IntroduceOptionalParameters.Global
        protected DbItemMapper(string relationName)
        {
            this.relationName = relationName;
        }

        /// <summary>
        /// The write name goes through the one-argument constructor, so RelationName and every
        /// builder created later use the write relation.
        /// </summary>
        protected DbItemMapper(string readRelationName, string writeRelationName)
            : this(writeRelationName)
        {
            this.readRelationName = readRelationName;
        }
        public string RelationName => this.relationName;

        public string ReadRelationName => this.readRelationName ?? RelationName;

        /// <summary>
        /// By default, reload uses the attributes whose IsKey returns true; override this to reload
        /// by other columns.
        /// </summary>
        public virtual IEnumerable<DbAttributeDefinition> GetKeyAttributesForReload()
        {
            return this.GetKeys();
        }

        /// <summary>
        /// Every read rebuilds all definitions, with value columns ahead of select attributes;
        /// Union also drops entries that compare equal.
        /// </summary>
        public IEnumerable<DbAttributeDefinition> ValueAttributes => attributeBuilders.Select(builder => builder.Build()).Cast<DbAttributeDefinition>().Union(selectBuilders.Select(b => b.Build())).ToList();
        public IEnumerable<IRelatedItemDefinition> RelatedItemDefinitions => relationBuilders.Select(builder => builder.Build()).ToList();
        public IEnumerable<IInverseRelatedlItemDefinition> InverseRelatedItemDefinitions => this.inverseRelatedItemDefinitions;

        /// <summary>
        /// Returns null unless a subclass overrides it.
        /// </summary>
        public virtual DbFilter GetDefaultFilter()
        {
            return null;
        }

        public DbAttributeDefinition GetProperty<TProperty>(Expression<Func<TDbItem, TProperty>> sourcePropertyLambda)
        {
            return GetPropertyByExpression(sourcePropertyLambda);
        }

        /// <summary>
        /// Explicit interface implementation: it returns the same definition as the public
        /// overload, typed as AttributeDefinition.
        /// </summary>
        AttributeDefinition IMapperFluent<TDbItem>.GetProperty<TProperty>(Expression<Func<TDbItem, TProperty>> sourcePropertyLambda)
        {
            return this.GetPropertyByExpression(sourcePropertyLambda);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the relation found for the property is not a
        /// RelatedItemDefinition of TRelatedItem.
        /// </summary>
        public RelatedItemDefinition<TRelatedItem> GetRelation<TRelatedItem>(Expression<Func<TDbItem, Lazy<TRelatedItem>>> sourcePropertyLambda) where TRelatedItem : DbParametricItem, new()
        {
            return (RelatedItemDefinition<TRelatedItem>)GetRelationByExpression(sourcePropertyLambda);
        }

        public RelatedItemDefinition<TRelatedItem> GetRelation<TRelatedItem>(Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda)
            where TRelatedItem : DbParametricItem, new()
        {
            return (RelatedItemDefinition<TRelatedItem>)GetRelationByExpression(sourcePropertyLambda);
        }

        public DbRelationAttributeDefinition<TRelatedItem> GetPropertyForRelation<TRelatedItem>(Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda)
            where TRelatedItem : DbParametricItem, new()
        {
            // Wraps the relation that the lambda resolves to, so that the relation can be used
            // where an attribute definition is expected.
            return new DbRelationAttributeDefinition<TRelatedItem>(GetRelation(sourcePropertyLambda));
        }

        public DbRelationAttributeDefinition<TRelatedItem> GetPropertyForRelation<TRelatedItem>(Expression<Func<TDbItem, Lazy<TRelatedItem>>> sourcePropertyLambda)
            where TRelatedItem : DbParametricItem, new()
        {
            return new DbRelationAttributeDefinition<TRelatedItem>(GetRelation(sourcePropertyLambda));
        }

        public void AddCustomAttributeHandler<TType>() where TType : IDbItemBuilderCustomAttributeHandler<TDbItem>
        {
            // Duplicates are not filtered, so a type added twice is resolved twice.
            this.customBuilders.Add(typeof (TType));
        }

        public IEnumerable<Type> GetCustomAttributeHandlerTypes()
        {
            return this.customBuilders;
        }

        /// <summary>
        /// A lazy iterator: a null factory yields nothing, and any type for which the factory
        /// returns null is skipped.
        /// </summary>
        public IEnumerable<IDbItemBuilderCustomAttributeHandler<TDbItem>> GetCustomAttributeHandlers(IDbItemBuilderCustomAttributeHandlerFactory ioc)
        {
            if (ioc != null)
                foreach (var type in this.customBuilders)
                {
                    var handler = ioc.Get<TDbItem>(type);
                    if (handler != null)
                        yield return handler;
                }
        }

        /// <summary>
        /// Gives each new value attribute this mapper's write relation name.
        /// </summary>
        protected override DbValueAttributeDefinitionBuilder<TDbItem> NewValueAttribute(string columnName)
        {
            return new DbValueAttributeDefinitionBuilder<TDbItem>(columnName, this.relationName);
        }

        /// <summary>
        /// Unlike NewValueAttribute, this registers the builder, so the column appears in
        /// ValueAttributes and can be found by HasMany and BelongsTo.
        /// </summary>
        protected DbValueAttributeDefinitionBuilder<TDbItem> Value(string columnName)
        {
            var attributeDefinitionBuilder = NewValueAttribute(columnName);
            this.attributeBuilders.Add(attributeDefinitionBuilder);
            return attributeDefinitionBuilder;
        }

        protected override DbContextSelectAttributeDefinitionBuilder<TDbItem> NewSelectAttribute(string stringId, Func<string,string> selectQueryFunc)
        {
            return new DbContextSelectAttributeDefinitionBuilder<TDbItem>(stringId, selectQueryFunc, this.relationName);
        }

        protected DbContextSelectAttributeDefinitionBuilder<TDbItem> SelectAttribute(string stringId, Func<string, string> selectQueryFunc)
        {
            var b = NewSelectAttribute(stringId, selectQueryFunc);
            this.selectBuilders.Add(b);
            return b;
        }

        /// <summary>
        /// Marks the column read-only, returned after a write, non-null and of Id type; HasMany
        /// looks for exactly this Id type.
        /// </summary>
        protected DbValueAttributeDefinitionBuilder<TDbItem> SerialId(string columnName)
        {
            return Value(columnName).AsReadOnly().AsReturning().NotNullable().WithAttributeType(new AttributeType(AttributeDataType.Id));
        }

        /// <summary>
        /// One-to-many relation. This item's key is the first Id-typed column, or the first
        /// declared column if none is Id-typed. The referencing side's foreign key is named
        /// referencingAttribute and gets the same storage type as that key.
        /// </summary>
        protected InverseRelatedlItemDefinition<TReferencing, TDbItem> HasMany<TReferencing>(Expression<Func<TDbItem, IList<TReferencing>>> sourcePropertyLambda, string referencingAttribute)
            where TReferencing : DbParametricItem, new()
        {
            var myIdBuilder = this.attributeBuilders.FirstOrDefault(def => def.AttributeType.DataType == AttributeDataType.Id) ?? this.attributeBuilders.FirstOrDefault();
            if (myIdBuilder == null)
                throw new OrmException(String.Format("Unable to get id parameter from builder {0}", this));
            // For example, with SerialId("id") declared and referencingAttribute "order_id", the
            // foreign key "order_id" is built with id's storage type, the ForeignKeyId data type
            // and the returning flag set.
            var relation = new InverseRelatedlItemDefinition<TReferencing, TDbItem>(new DbValueAttributeDefinition(Languages.Language.Empty, referencingAttribute, false, false, new AttributeType(myIdBuilder.AttributeType.StorageType, AttributeDataType.ForeignKeyId)) { IsReturningAttribute = true }, myIdBuilder.Build());
            relation.BindTo(sourcePropertyLambda);
            this.inverseRelatedItemDefinitions.Add(relation);
            return relation;
        }

        /// <summary>
        /// Many-to-many relation between this item's key and the Id attribute of TReferencing.
        /// </summary>
        protected ManyToManyRelatedItemDefinition<TReferencing, TDbItem> HasMany<TReferencing>(Expression<Func<TDbItem, IList<TReferencing>>> sourcePropertyLambda)
            where TReferencing : DbParametricItem, new()
        {
            var myIdBuilder = this.attributeBuilders.FirstOrDefault(def => def.AttributeType.DataType == AttributeDataType.Id) ?? this.attributeBuilders.FirstOrDefault();
            if (myIdBuilder == null)
                throw new OrmException(String.Format("Unable to get id parameter from builder {0}", this));
            DbAttributeDefinition referencingIdAttribute;
            // For a self-referencing relation the other side is this mapper's own Id-typed column;
            // there is no fallback to the first column here, so First throws when no column is
            // typed Id.
            if (typeof(TReferencing) == typeof(TDbItem))
                referencingIdAttribute = this.attributeBuilders.First(def => def.AttributeType.DataType == AttributeDataType.Id).Build();
            else
            {
                // The other type's mapper comes from the manager, and every definition is built
                // when its ValueAttributes is read.
                var reflection = DbItemMapperManager.GetInstance<TReferencing>();
                referencingIdAttribute = reflection.ValueAttributes.FirstOrDefault(def => def.AttributeType.DataType == AttributeDataType.Id);
                if (referencingIdAttribute == null)
                    throw new OrmException(String.Format("Unable to get id parameter from builder {0}", reflection));
            }
            var relation = new ManyToManyRelatedItemDefinition<TReferencing, TDbItem>(referencingIdAttribute, myIdBuilder.Build());
            relation.BindTo(sourcePropertyLambda);
            this.inverseRelatedItemDefinitions.Add(relation);
            return relation;
        }

        /// <summary>
        /// Reuses a column builder already declared with this StringId, or declares a new
        /// ForeignKeyId column; a null list of referenced columns is passed on.
        /// </summary>
        protected RelatedItemDefinitionBuilder<TDbItem, TParametricItem> BelongsTo<TParametricItem>(string foreignKeyColumnName)
            where TParametricItem : DbParametricItem, new()
        {
            // Reuse keeps a column that was declared with Value earlier from being registered a
            // second time.
            var builder = this.attributeBuilders.FirstOrDefault(b => b.StringId == foreignKeyColumnName) ?? Value(foreignKeyColumnName).WithAttributeType(AttributeDataType.ForeignKeyId);
            var rIdb = new RelatedItemDefinitionBuilder<TDbItem, TParametricItem>(new List<DbValueAttributeDefinitionBuilder<TDbItem>> { builder }, null);
            this.relationBuilders.Add(rIdb);
            return rIdb;
        }

        /// <summary>
        /// Composite foreign key. When referencesColumns is given, its length must equal that of
        /// foreignKeyColumns, so ["a","b"] with ["x"] throws; a null referencesColumns skips this
        /// check.
        /// </summary>
        protected RelatedItemDefinitionBuilder<TDbItem, TParametricItem> BelongsTo<TParametricItem>(IEnumerable<string> foreignKeyColumns, IEnumerable<string> referencesColumns)
            where TParametricItem : DbParametricItem, new()
        {
            if (referencesColumns != null && referencesColumns.Count() != foreignKeyColumns.Count())
                throw new OrmException("Number of foreign key columns must be equal to referenced columns");
            var builders = new List< DbValueAttributeDefinitionBuilder<TDbItem>>();
            foreach (var foreignKeyColumn in foreignKeyColumns)
            {
                // Matching builds each existing builder in order to read its StringId, and an
                // unmatched column is declared as a new ForeignKeyId value.
                var builder = this.attributeBuilders.FirstOrDefault(b => b.Build().StringId == foreignKeyColumn) ??
                              Value(foreignKeyColumn).WithAttributeType(AttributeDataType.ForeignKeyId);
                builders.Add(builder);
            }
            var rIdb = new RelatedItemDefinitionBuilder<TDbItem, TParametricItem>(builders, referencesColumns);
            this.relationBuilders.Add(rIdb);
            return rIdb;
        }


        /// <summary>
        /// Looks for the value attribute bound to the property. Otherwise, if the property's type
        /// is a DbParametricItem, it takes the relation whose property has the same name and
        /// returns that relation's only foreign-key definition. For a composite key, or a key that
        /// is not a DbValueAttributeDefinition, it returns null.
        /// </summary>
        private static DbAttributeDefinition GetPropertyByPropertyInfo(IDbItemMapper mapper, PropertyInfo propertyInfo)
        {
            var prop = mapper.ValueAttributes.FirstOrDefault(a => a.IsBoundTo(propertyInfo));
            if (prop == null)
            {
                if (!typeof(DbParametricItem).IsAssignableFrom(propertyInfo.PropertyType))
                    throw new OrmException(string.Format("No AttributeDefinition bound to property: {0} on type {1}", propertyInfo.Name, typeof(TDbItem)));
                //Assuming propertyInfo is referring to relation
                var relation = mapper.RelatedItemDefinitions.FirstOrDefault(def => def.PropertyInfo.Name == propertyInfo.Name);
                return relation.ForeignKeyDefinitions.Count != 1 ? null : relation.ForeignKeyDefinitions.First() as DbValueAttributeDefinition;
            }
            return prop;
        }

        /// <summary>
        /// Accepts x =&gt; x.Prop, or that member wrapped in a conversion. For x =&gt;
        /// x.Parent.Name the attribute is looked up on the mapper of Parent's type, and the
        /// relation path up to Parent wraps the result.
        /// </summary>
        private DbAttributeDefinition GetPropertyByExpression(LambdaExpression expression)
        {
            MemberExpression memberExpression;

            // A value-type property selected as object, for example x => (object)x.Id, compiles to
            // a Convert node around the member access.
            if (expression.Body.NodeType == ExpressionType.Convert || expression.Body.NodeType == ExpressionType.ConvertChecked)
                memberExpression = ((UnaryExpression)expression.Body).Operand as MemberExpression;
            else if (expression.Body.NodeType == ExpressionType.MemberAccess)
                memberExpression = expression.Body as MemberExpression;
            else
                throw new OrmException(String.Format("Unable to extract property from expression: {0}. Is not a member access!", expression));
            var mapper = (IDbItemMapper) this;
            // Only the type of the immediately enclosing member counts, so for x.A.B.C the mapper
            // used is that of B's type.
            if (memberExpression.Expression.NodeType == ExpressionType.MemberAccess)
                mapper = DbItemMapperManager.GetInstance(memberExpression.Expression.Type);
            var propertyInfo = memberExpression.Member as PropertyInfo;
            var attribDef = GetPropertyByPropertyInfo(mapper, propertyInfo);
            IRelatedItemDefinition relationContext = null;
            // excludeRoot skips the final member, which is the attribute itself, so only the
            // relations along the path make up the context.
            GetRelationByExpressionRecursive(memberExpression, this, ref relationContext, excludeRoot: true, root: true);
            return relationContext == null ? attribDef : relationContext.WrapAttributeDefinition(attribDef);
        }

        /// <summary>
        /// Unlike the property lookup, no conversion wrapper is allowed, and the final member must
        /// itself be a relation.
        /// </summary>
        private IRelatedItemDefinition GetRelationByExpression(LambdaExpression expression)
        {
            if (expression.Body.NodeType != ExpressionType.MemberAccess)
                throw new OrmException(String.Format("Unable to extract relation from expression: {0}. Is not a member access!", expression));
            var mExpr = expression.Body as MemberExpression;
            var mapper = (IDbItemMapper)this;
            IRelatedItemDefinition relationContext = null;
            this.GetRelationByExpressionRecursive(mExpr, mapper, ref relationContext, false);
            return relationContext;
        }

        /// <summary>
        /// Recurses to the innermost member first, so relations are resolved outward from the root
        /// item. For x =&gt; x.A.B, the inner call finds A on this mapper, giving context relA. The
        /// outer call then switches to the mapper of A's type, finds B there and sets context to
        /// relB.CloneWithParent(relA).
        /// </summary>
        private void GetRelationByExpressionRecursive(MemberExpression exp, IDbItemMapper currentMapper, ref IRelatedItemDefinition context, bool excludeRoot = false, bool root = true)
        {
            if (exp.Expression.NodeType == ExpressionType.MemberAccess)
            {
                GetRelationByExpressionRecursive((MemberExpression)exp.Expression, currentMapper, ref context, excludeRoot, false);
                currentMapper = DbItemMapperManager.GetInstance(exp.Expression.Type);
            }

            // This holds only for the outermost call, because every recursive call passes root as
            // false.
            if (root && excludeRoot)
                return;

            var propInfo = exp.Member as PropertyInfo;
            // Properties are matched by PropertyInfo equality, and RelatedItemDefinitions rebuilds
            // all relation definitions on each call.
            var relation = currentMapper.RelatedItemDefinitions.FirstOrDefault(def => def.PropertyInfo == propInfo);
            if (relation == null)
                throw new OrmException(String.Format("Unable to find relation property {0}", propInfo));
            context = context != null ? relation.CloneWithParent(context) : relation;
        }
    }
}
