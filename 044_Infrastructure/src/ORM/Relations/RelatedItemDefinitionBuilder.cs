/*
 * Builds, through a fluent interface, the definition of a relation from a database item to a
 * related item type, pairing the item's foreign-key attribute builders with key attributes taken
 * from the related item's mapper. The public setters record options such as the default result,
 * foreign key type, referenced key, bound property, read-only mode and public id. Each setter
 * calls Invalidate before it changes state, and several also push their setting straight onto
 * every foreign-key builder. DoBuild then resolves the referenced keys, derives foreign-key types
 * when none was given, builds each foreign key and wraps it all in a RelatedItemDefinition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Relations
{
    public class RelatedItemDefinitionBuilder<TDbItem, TRelatedItem>
        : AttributeDefinitionBuilderFluentBasicBase<IRelatedItemDefinition, RelatedItemDefinitionBuilder<TDbItem, TRelatedItem>>,
          IRelatedlItemDefinitionBuilder
        where TDbItem : DbParametricItem
        where TRelatedItem : DbParametricItem, new()
    {
        /// <summary>
        /// Copied into a list so that Count checks and positional indexing work: foreignKeys[i] is
        /// paired with the i-th resolved referenced key in DoBuild.
        /// </summary>
        private readonly IReadOnlyList<DbValueAttributeDefinitionBuilder<TDbItem>> foreignKeys;
        /// <summary>
        /// Read only when there is more than one foreign key; each entry is matched against the
        /// related mapper's attributes by StringId.
        /// </summary>
        private readonly IEnumerable<string>                                       referencedColumns;
        private          PropertyInfo         propertyInfo;
        /// <summary>
        /// Returns null until Default replaces it; the function is handed unchanged to the built
        /// definition.
        /// </summary>
        private          Func<TRelatedItem>   defaultResult = () => null;
        /// <summary>
        /// Stays null unless a ForeignKeyType overload runs, and that null is what tells DoBuild to
        /// derive each foreign key's type itself.
        /// </summary>
        private          AttributeType        foreignKeyType;

        private Expression<Func<TRelatedItem, string>> referencedKeyPropertyLambda;

        private bool forceAlwaysInclude;

        public RelatedItemDefinitionBuilder(IEnumerable<DbValueAttributeDefinitionBuilder<TDbItem>> foreignKeys,
                                            IEnumerable<string> referencedColumns)
        {
            this.foreignKeys      = foreignKeys.ToList();
            this.referencedColumns = referencedColumns;
        }

        public RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> Default(Func<TRelatedItem> defaultResultFunc)
        {
            Invalidate();
            defaultResult = defaultResultFunc;
            return this;
        }

        public RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> ForeignKeyType(AttributeType foreignKeyType)
        {
            Invalidate();
            this.foreignKeyType = foreignKeyType;
            // Applied to every foreign-key builder at once, so a set type takes precedence over
            // the per-key derivation in DoBuild.
            foreignKeys.ForEach(k => k.WithAttributeType(foreignKeyType));
            return this;
        }

        public RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> ForeignKeyType(AttributeDataType foreignKeyDataType) =>
            ForeignKeyType(new AttributeType(foreignKeyDataType));

        public RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> ForeignKeyType(AttributeStorageType foreignKeyStorageType)
        {
            Invalidate();
            // Only the storage type is chosen by the caller; the data type is fixed to
            // ForeignKeyId.
            ForeignKeyType(new AttributeType(foreignKeyStorageType, AttributeDataType.ForeignKeyId));
            return this;
        }

        public RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> References(
            Expression<Func<TRelatedItem, string>> referencedKeyPropertyLambda)
        {
            Invalidate();
            // A single property lambda can name only one referenced key, so composite relations
            // must rely on referencedColumns instead.
            if (foreignKeys.Count > 1)
            {
                throw new ArgumentException("References can only be set when using single keys");
            }
          
            this.referencedKeyPropertyLambda = referencedKeyPropertyLambda;

            return this;
        }

        public RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> BindTo<TProperty>(
            Expression<Func<TDbItem, TProperty>> sourcePropertyLambda)
        {
            Invalidate();
            return BindTo(sourcePropertyLambda, alwaysInclude: false);
        }
        public RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> BindAlwaysTo<TProperty>(
            Expression<Func<TDbItem, TProperty>> sourcePropertyLambda)
        {
            Invalidate();
            return BindTo(sourcePropertyLambda, alwaysInclude: true);
        }

        private RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> BindTo<TProperty>(
            Expression<Func<TDbItem, TProperty>> sourcePropertyLambda, bool alwaysInclude)
        {
            propertyInfo       = sourcePropertyLambda.GetPropertyInfo();
            // BindTo and BindAlwaysTo both write these two fields, so whichever is called last
            // decides the bound property and the include flag.
            forceAlwaysInclude = alwaysInclude;
            return this;
        }

        public RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> AsReadOnly()
        {
            Invalidate();
            // Read-only foreign keys are also marked as returning.
            foreignKeys.ForEach(k => k.AsReadOnly().AsReturning());
            return this;
        }


        public RelatedItemDefinitionBuilder<TDbItem, TRelatedItem> WithPublicId(string publicId)
        {
            Invalidate();
            if (foreignKeys.Count > 1)
            {
                throw new ArgumentException("Public id not supported for relations with more than one foreign keys for now");
            }
            foreignKeys.ForEach(k => k.WithPublicId(publicId));
            return this;
        }

        protected override IRelatedItemDefinition DoBuild()
        {
            var        relatedItemMapper = DbItemMapperManager.GetInstance<TRelatedItem>();
            var        keyDefinitions    = new List<DbAttributeDefinition>();
            List<DbValueAttributeDefinition> localKeyDefinitions;


            // One foreign key pairs with one referenced key: the key chosen by References(), or
            // else the related item's first Id attribute (a mapper with no Id-typed column is keyed
            // by its first column, as the code, name and username tables are).
            if (foreignKeys.Count == 1)
            {
                if (referencedKeyPropertyLambda != null)
                {
                    keyDefinitions.Add(relatedItemMapper.GetProperty(referencedKeyPropertyLambda));
                }
                else
                {
                    keyDefinitions.Add(relatedItemMapper.ValueAttributes.FirstOrDefault(a => a.AttributeType.DataType == AttributeDataType.Id)
                        ?? relatedItemMapper.ValueAttributes.First());
                }
            }
            else
            {
                foreach (var relatedKeyId in referencedColumns)
                {
                    // Single throws when a column id matches no attribute or more than one, so
                    // each listed referenced column must exist exactly once on the related mapper.
                    keyDefinitions.Add(relatedItemMapper.ValueAttributes.Single(a => a.StringId == relatedKeyId));
                }
            }

            if (foreignKeyType == null)
            {
                // Pairs keys by position. For example, if the related key has some storage type S
                // and the foreign key's current data type is Id, the foreign key becomes (S,
                // ForeignKeyId); any other data type gives (S, ForeignKey).
                for (var i = 0; i < keyDefinitions.Count; i++)
                {
                    var keyDef = keyDefinitions[i];
                    var fk     = foreignKeys[i];
                    var atype  = new AttributeType(keyDef.AttributeType.StorageType,
                        fk.AttributeType.DataType == AttributeDataType.Id ? AttributeDataType.ForeignKeyId : AttributeDataType.ForeignKey);
                    fk.WithAttributeType(atype);
                }

            }

            // The cast throws InvalidCastException if any resolved key, including one returned by
            // GetProperty, is not a DbValueAttributeDefinition.
            localKeyDefinitions = keyDefinitions.Cast<DbValueAttributeDefinition>().ToList();
            // The foreign keys are built only here, so the types assigned through
            // WithAttributeType above are already in place when each one is built.
            return new RelatedItemDefinition<TRelatedItem>(foreignKeys.Select(f => f.Build()).ToList(), localKeyDefinitions, relatedItemMapper, defaultResult, propertyInfo, forceAlwaysInclude);
        }

        protected override void AssertShouldBeVolatile()
        {
            if (!IsVolatile)
            {
                _ = foreignKeyType;
            }
        }
    }
}
