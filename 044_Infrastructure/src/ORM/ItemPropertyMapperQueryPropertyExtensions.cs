/*
 * Extension methods that resolve attribute definitions from an item property mapper by lambda
 * expression, dotted property path or string id. Lookups by string id check the mapper's own
 * properties first, then descend depth-first into related mappers whose context says it can hold
 * the id, and only then fall back to relation attributes built from those related contexts.
 * Expression lookups walk the member-access chain through related mappers and then match the final
 * PropertyInfo against property groups and relations. The context-description variant fills one
 * shared result object with the chain of related mappers it passes through, and rewinds that chain
 * whenever a branch fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.ORM {
    public static class ItemPropertyMapperQueryPropertyExtensions {
        public static DbAttributeDefinition GetDbProperty<TDbItem, TProperty>(this IItemPropertyMapper<TDbItem> fromMapper,
            Expression<Func<TDbItem, TProperty>> sourcePropertyLambda)
            where TDbItem : DbParametricItem, new() {
            // The `as` cast yields null when the resolved property is not a DbAttributeDefinition,
            // so callers get null both for "not found" and for "found but of another kind".
            return fromMapper.GetProperty(sourcePropertyLambda) as DbAttributeDefinition;
        }


        public static DbRelationAttributeDefinition<TRelatedItem> GetPropertyForRelation<TDbItem, TRelatedItem>(
            this IItemPropertyMapper<TDbItem> fromMapper, Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda)
            where TDbItem : DbParametricItem, new()
            where TRelatedItem : DbParametricItem, new() {
            // Null when nothing matches, or when the match is not a relation definition for
            // exactly TRelatedItem (for example an ExposeAsAttribute of another type).
            return GetPropertyByExpression(fromMapper, sourcePropertyLambda) as DbRelationAttributeDefinition<TRelatedItem>;
        }

        public static DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TDbItem,TRelatedItem>(this IItemPropertyMapper<TDbItem> fromMapper, DbParametricItem staticValueObject)
            where TDbItem : DbParametricItem, new()
            where TRelatedItem : DbParametricItem, new() {
                // Null when no extra related mapper exists for this value object; otherwise a new
                // relation definition is built from that mapper's context, ignoring any
                // ExposeAsAttribute.
                var mapper = fromMapper.GetExtraRelatedMapper<TDbItem, TRelatedItem>(staticValueObject);
                if (mapper == null) {
                    return null;
                }         
                return new DbRelationAttributeDefinition<TRelatedItem>(mapper.Context);
        }
        
        /// <summary>
        /// Same lookup as the overload above, keyed by an arbitrary static value instead of an
        /// item.
        /// </summary>
        public static DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TDbItem,TRelatedItem>(this IItemPropertyMapper<TDbItem> fromMapper, object staticValue)
            where TDbItem : DbParametricItem, new()
            where TRelatedItem : DbParametricItem, new() {
            var mapper = fromMapper.GetExtraRelatedMapper<TDbItem, TRelatedItem>(staticValue);
            if (mapper == null) {
                return null;
            }         
            return new DbRelationAttributeDefinition<TRelatedItem>(mapper.Context);
        }


        public static IEnumerable<AttributeDefinition> GetExtraRelatedPropertyDefinitions<TRelatedItem>(this IItemPropertyMapper fromMapper)
            where TRelatedItem : DbParametricItem, new() {
            // Unlike GetExtraRelatedPropertyDefinition, this prefers the mapper's
            // ExposeAsAttribute and only builds a relation definition when none is set; the list
            // is materialised so the mapper sequence is read once.
            return fromMapper.RelatedPropertiesMappersIncludingInternalRelations.Select(rel => rel.Mapper)
                    .OfType<IRuntimeItemPropertyMapperExtra<TRelatedItem>>()
                    .Where(mapper => mapper != null)
                    .Select(mapper => mapper.ExposeAsAttribute ?? new DbRelationAttributeDefinition<TRelatedItem>(mapper.Context))
                    .ToList();
        }

        public static AttributeDefinition GetPropertyByPath(this IItemPropertyMapper fromMapper, string path
        ) {
            // Example: "Owner.Address.City" gives three parts; the first two move target and
            // targetType along related mappers, and only "City" is turned into a definition
            // against the last mapper.
            var parts = path.Split('.');
            var targetType = fromMapper.TargetType;
            var target = fromMapper;
            AttributeDefinition result = null;
            for (var i = 0; i < parts.Length; i++) {
                var propertyName = parts[i];
                // Reflection on the CLR type, so each part must match a public property name
                // exactly, with case.
                var prop = targetType.GetProperty(propertyName);
                if (prop == null) {
                    throw new OrmException($"Unable to find property with path: {path} on {targetType}");
                }
                if (i == parts.Length - 1) {
                    // Can still be null when the property exists on the type but no group
                    // attribute or relation in this mapper is bound to it.
                    result = GetAttributeDefinitionFromPropertyInfo(target, prop);
                } else {
                    target = target.GetRelatedMapper(prop);
                    targetType = target.TargetType;
                }
            }
            return result;
        }

        public static AttributeDefinition GetPropertyRecursiveById(this IItemPropertyMapper fromMapper
            , string stringId
        ) {
            // Throwing wrapper over TryGetPropertyRecursiveById for callers that treat a missing
            // id as an error.
            if (!fromMapper.TryGetPropertyRecursiveById(stringId, out var property)) {
                throw new OrmException($"Unable to find property by id with id: {stringId} on {fromMapper}");
            }

            return property;
        }

        public static AttributeDefinition GetPropertyRecursiveByIdOrNull(this IItemPropertyMapper fromMapper
            , string stringId) {
            // Non-throwing variant: null stands for "not found".
            return fromMapper.TryGetPropertyRecursiveById(stringId, out var property) ? property : null;
        }

        public static AttributeDefinition GetPropertyRecursiveById<TDbItem, TRelatedItem>(
            this IItemPropertyMapper<TDbItem> fromMapper
            , string stringId
            , Expression<Func<TDbItem, TRelatedItem>> throughRelation)
            where TDbItem : DbParametricItem
            where TRelatedItem : DbParametricItem {
            // Ids reached through a relation carry the relation alias as a prefix: alias "Owner"
            // and id "Name" give "Owner_Name", which is then searched from the root mapper, not
            // the related one.
            var rel = fromMapper.GetRelatedMapper(throughRelation);
            return fromMapper.GetPropertyRecursiveById(rel.Context.RelationAlias + "_" + stringId);
        }

        public static bool TryGetPropertyRecursiveById(this IItemPropertyMapper fromMapper
            , string stringId
            , out AttributeDefinition result) {
            // A null or empty id skips every search and returns false.
            if (!string.IsNullOrEmpty(stringId)) {
                // Direct properties win over anything reachable through relations; among
                // duplicates the first one returned by GetAllProperties is taken.
                var defDir = fromMapper.GetAllProperties().FirstOrDefault(d => d.StringId == stringId);
                if (defDir != null) {
                    result = defDir;
                    return true;
                }

                // The context predicate prunes related mappers up front; survivors are tried in
                // order and the first successful recursive match wins.
                var innerSearch = fromMapper.RelatedPropertiesMappersIncludingInternalRelations
                    .Where(info => info.Mapper.Context.CanContainAttributeByStringId(stringId)).ToList();

                if (innerSearch.Any()) {
                    foreach (var propertyMapperInfoInDbItem in innerSearch) {
                        if (propertyMapperInfoInDbItem.Mapper.TryGetPropertyRecursiveById(stringId, out result)) {
                            return true;
                        }
                    }
                }

                // Relation attributes are considered only after no plain attribute matched here or
                // below.
                if (fromMapper.TryGetRelationPropertyById(stringId, out result)) {
                    return true;
                }
            }

            result = null;
            return false;
        }

        public static bool TryGetRelationPropertyById(this IItemPropertyMapper fromMapper
            , string stringId
            , out AttributeDefinition result) {
            var innerSearch = fromMapper.RelatedPropertiesMappersIncludingInternalRelations
                .Where(info => info.Mapper.Context.CanContainRelationByStringId(stringId)).ToList();

            if (innerSearch.Any()) {
                foreach (var propertyMapperInfoInDbItem in innerSearch) {
                    // A fresh definition is created for every candidate just to compare its
                    // StringId; nothing is cached between calls.
                    var relationAttr = DbRelationAttributeDefinition.Create(propertyMapperInfoInDbItem.Mapper.Context);
                    if (relationAttr.StringId == stringId) {
                        result = relationAttr;
                        return true;
                    }
                }
            }

            result = null;
            return false;
        }

        /// <summary>
        /// Might throw if mapper context is not generic or not related item has different mapper than in context
        /// </summary>
        public static bool CanGetPropertyRecursiveByIdForRelatedRelation<TDbItem, TRelatedItem>(this IItemPropertyMapper<TDbItem> fromMapper
            , string stringId
            , Expression<Func<TDbItem, TRelatedItem>> throughRelation)
            where TDbItem : DbParametricItem, new()
            where TRelatedItem : DbParametricItem, new() {

            // Only the context's prefix test is applied; true does not prove the attribute
            // actually exists in the related mapper.
            var rel = fromMapper.GetRelatedMapper(throughRelation);
            if (!rel.Context.CanContainAttributeByStringId(stringId)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Throws if mapper context is not generic or not related item has different mapper than in context
        /// </summary>
        public static AttributeDefinition GetPropertyRecursiveByIdForRelatedRelation<TDbItem, TRelatedItem>(this IItemPropertyMapper<TDbItem> fromMapper
            , string stringId
            , Expression<Func<TDbItem, TRelatedItem>> unwrapRelation)
            where TDbItem : DbParametricItem, new()
            where TRelatedItem : DbParametricItem, new() {

            var rel = fromMapper.GetRelatedMapper(unwrapRelation);
            // Requires the related mapper to be a context wrapper for exactly TRelatedItem; any
            // other mapper kind, or an id outside this relation, throws.
            if (!(rel is ItemPropertyMapperInContext<TRelatedItem> related) || !related.Context.CanContainAttributeByStringId(stringId)) {
                throw new OrmException($"Unable to get attribute: '{stringId}' throught relation: {unwrapRelation}");
            }
            // Strips the alias and its one-character separator: alias "Owner" (length 5) and
            // "Owner_Name" give Substring(6) = "Name", which is then searched without the relation
            // context.
            var relatedItemStringId = stringId.Substring(related.Context.RelationAlias.Length + 1);
            return related.PropertyMapperWithoutContext.GetPropertyRecursiveById(relatedItemStringId);
        }

        public static AttributeDefinitionWithContextInfo GetPropertyWithContextDescriptionRecursiveById(
            this IItemPropertyMapper fromMapper
            , string stringId) {
            if (!fromMapper.TryGetPropertyWithContextDescriptionRecursiveById(stringId, out var result)) {
                throw new OrmException($"Unable to find property by id with id: {stringId} on {fromMapper}");
            }

            return result;
        }

        public static ICollection<DbAttributeDefinition> GetAllDbProperties(
            this IItemPropertyMapper fromMapper) {
            // Keeps only database-backed definitions; other attribute kinds are dropped.
            return fromMapper.GetAllProperties().OfType<DbAttributeDefinition>().ToList();
        }

        public static bool TryGetPropertyWithContextDescriptionRecursiveById(
            this IItemPropertyMapper fromMapper
            , string stringId
            , out AttributeDefinitionWithContextInfo result) {
            // The result object is created before the search because the internal method fills it
            // in place; on failure it is replaced by null so callers never see a partly built
            // chain.
            result = new AttributeDefinitionWithContextInfo();
            if (!fromMapper.DoTryGetPropertyWithContextDescriptionRecursiveById(stringId, result)) {
                result = null;
                return false;
            }
            return true;
        }
    

        /// <summary>
        /// Can return null if there is no relation and no property between
        /// </summary>
        public static AttributeDefinition GetPropertyByExpression<TDbItem>(
            this IItemPropertyMapper<TDbItem> fromMapper
            , LambdaExpression expression) where TDbItem : DbParametricItem, new() {
            MemberExpression exp;

            // Convert nodes show up when the lambda converts the property, e.g. boxing a value
            // type to object, so the member access sits inside the unary operand.
            if (expression.Body.NodeType == ExpressionType.ConvertChecked ||
                expression.Body.NodeType == ExpressionType.Convert) {
                exp = ((UnaryExpression) expression.Body).Operand as MemberExpression;
            }
            else if (expression.Body.NodeType == ExpressionType.MemberAccess) {
                exp = expression.Body as MemberExpression;
            }
            else {
                throw new ArgumentException(
                    $"Unable to extract property from expression from PropertyMapper: {expression}. Is not a member access!");
            }

            // navigate to relation, if any
            IItemPropertyMapper rootMapper = fromMapper;
            // For x => x.Owner.Name the accessed member is Name and its parent x.Owner is a member
            // access, so resolution moves to Owner's mapper; for x => x.Name the parent is the
            // parameter and the root mapper is kept.
            if (exp.Expression.NodeType == ExpressionType.MemberAccess) {
                rootMapper = GetRelationByExpressionRecursive(exp, fromMapper);
            }

            // Only properties are matched; a field access gives a null PropertyInfo here.
            var propertyInfo = exp.Member as PropertyInfo;
            return GetAttributeDefinitionFromPropertyInfo(rootMapper, propertyInfo);
        }

        /* INTERNALS FOR LOCATION/INSERTION EXTENSIONS */

        internal static bool DoTryGetPropertyWithContextDescriptionRecursiveById(this IItemPropertyMapper fromMapper
            , string stringId
            , AttributeDefinitionWithContextInfo result) {
            // All matches are collected, not just the first, so duplicates can be detected.
            var defs = fromMapper.GetAllProperties().Where(d => d.StringId == stringId).AsList();
            var attributeDef = defs.InformativeFirstOrDefault();
            if (attributeDef != null) {
                // The group is the one whose attributes contain the definition, or null if it
                // belongs to no group.
                result.SetAttributeDefinition(attributeDef, fromMapper.PropertyGroups.FirstOrDefault(g => g.Attributes.Contains(attributeDef)));
                return true;
            }

            var innerSearch = fromMapper.RelatedPropertiesMappersIncludingInternalRelations
                .Where(info => info.Mapper.Context.CanContainAttributeByStringId(stringId)).ToList();

            if (innerSearch.Any()) {
                // Snapshot of the chain before any candidate; each candidate starts again from
                // this snapshot plus itself, so entries added by a failed branch are discarded.
                var oldContexts = result.Contexts.ToList();
                foreach (var propertyMapperInfoInDbItem in innerSearch) {
                    result.SetContexts(oldContexts);
                    result.Contexts.Add(propertyMapperInfoInDbItem);
                    if (propertyMapperInfoInDbItem.Mapper.DoTryGetPropertyWithContextDescriptionRecursiveById(stringId, result)) {
                        return true;
                    }
                }
                // All candidates failed: the chain goes back to what it was before them.
                result.SetContexts(oldContexts);
            }

            if (fromMapper.TryGetRelationPropertyById(stringId, out var relationAttr)) {
                // Relation attributes belong to no real group, so a new group is made just for
                // this result.
                result.SetAttributeDefinition(relationAttr, new PropertyGroup($"KE"));
                return true;
            }

            return false;
        }

        internal static AttributeDefinition GetAttributeDefinitionFromPropertyInfo(
            IItemPropertyMapper mapper, PropertyInfo propertyInfo) {
            // Group attributes are checked first, and only those that implement ICanBindProperty
            // can match.
            foreach (var group in mapper.PropertyGroups) {
                foreach (var definition in group.Attributes) {
                    if (definition is ICanBindProperty binding && binding.IsBoundTo(propertyInfo)) {
                        return definition;
                    }
                }
            }

            // Uses RelatedPropertiesMappers here, whereas expression navigation and id lookups use
            // the set including internal relations.
            var def = mapper.RelatedPropertiesMappers.FirstOrDefault(d => d.IsBoundTo(propertyInfo));
            if (def != null) {
                if (def.Mapper.ExposeAsAttribute != null) {
                    return def.Mapper.ExposeAsAttribute;
                }

                // The generic argument is known only at runtime from the property type, so the
                // relation definition is built by reflection; its label is replaced with the
                // relation's prefix.
                var attrDef = (AttributeDefinition)Activator.CreateInstance(typeof(DbRelationAttributeDefinition<>).MakeGenericType(propertyInfo.PropertyType), def.Mapper.Context);
                attrDef.OverrideLabel(def.Prefix);
                return attrDef;
            }

            return null;
        }

        private static IItemPropertyMapper GetRelationByExpressionRecursive(MemberExpression exp
            , IItemPropertyMapper fromMapper) {

            // Walks from the accessed member outwards to the lambda parameter, pushing each
            // parent, so the top of the stack is the member nearest the parameter.
            var stack = new Stack<MemberExpression>();
            var parent = exp;
            while (parent.Expression.NodeType == ExpressionType.MemberAccess) {
                parent = (MemberExpression)parent.Expression;
                // A Lazy<> parent means the member pushed before it was its Value, which is
                // popped: x.Owner.Value.Name navigates through Owner only.
                if (parent.Type.IsGenericType && parent.Type.GetGenericTypeDefinition() == typeof(Lazy<>)) {
                    stack.Pop();
                }
                stack.Push(parent);
            }
            // Enumerating a stack is top-first, so this list runs from the root relation down to
            // the innermost one.
            var stackSnapshot = stack.ToList();

            var relation = fromMapper;
            foreach (var parameter in stackSnapshot) {
                var propInfo = parameter.Member as PropertyInfo;
                // Each step must be bound to a relation of the current mapper, otherwise the whole
                // lookup fails with the offending property and lambda in the message.
                var rel = relation.RelatedPropertiesMappersIncludingInternalRelations.FirstOrDefault(def => def.IsBoundTo(propInfo));
                if (rel == null) {
                    throw new OrmException(
                        $"No item property relation found for property: '{propInfo.Name}' on '{propInfo.DeclaringType.Name}' (lambda: '{parameter}')");
                }

                relation = rel.Mapper;
            }

            return relation;
        }


        private static AttributeDefinition InformativeFirstOrDefault(this IList<AttributeDefinition> list) {
            // In debug builds a duplicate StringId throws; in other builds the first match is
            // silently used.
            if (GaltenixInfo.DebugBuild() && list.Count > 1)
            {
                throw new ArgumentException("Found multiple attribute AttributeDefinitions with key: " + list.First().StringId);
            }

            return list.FirstOrDefault();
        }
    }
}
