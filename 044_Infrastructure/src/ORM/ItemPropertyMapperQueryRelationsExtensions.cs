/*
 * Extension methods that find the runtime mapper attached to a relation property of an item
 * mapper, and read an item's foreign key value. The lambda overloads turn the expression into a
 * PropertyInfo and pass it to a private lookup. That lookup scans
 * RelatedPropertiesMappersIncludingInternalRelations and throws OrmException when no relation is
 * bound to the property. The "extra" mappers are instead picked by type and then matched against a
 * static value, or against the single Id-typed attribute value of a given object.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.Generic;
using System.Reflection;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Attribute;
using Infrastructure.Extensions;

namespace Infrastructure.ORM
{
	public static class ItemPropertyMapperQueryRelationsExtensions
	{
		// item.Mapper.GetRelatedMapper<Item, RelatedItem>(item => item.Parent) //by reference

        public static IRuntimeItemPropertyMapper<TRelatedItem> GetRelatedMapper<TDbItem, TRelatedItem>(
		    this IItemPropertyMapper<TDbItem> fromMapper, Expression<Func<TDbItem, TRelatedItem>> sourcePropertyLambda)
            where TDbItem : DbParametricItem
            where TRelatedItem : DbParametricItem
        {
	        fromMapper.ThrowIfNull("fromMapper");

            // The lambda's text is passed on only so a failed lookup can name the expression in
            // its error message.
            var propertyInfo = ReflectionHelper.GetPropertyInfo(sourcePropertyLambda);
            return GetRelatedMapper<TRelatedItem>(fromMapper, propertyInfo, sourcePropertyLambda.ToString());
        }

		// item.Mapper.GetRelatedMapper<Item, RelatedItem>(item => item.Parent) //on-demand loaded lazy
        
        public static IRuntimeItemPropertyMapper<TRelatedItem> GetRelatedMapper<TDbItem, TRelatedItem>(
			this IItemPropertyMapper<TDbItem> fromMapper, Expression<Func<TDbItem, Lazy<TRelatedItem>>> sourcePropertyLambda)
			where TDbItem : DbParametricItem, new()
			where TRelatedItem : DbParametricItem, new()
		{
			fromMapper.ThrowIfNull("fromMapper");

			var propertyInfo = ReflectionHelper.GetPropertyInfo(sourcePropertyLambda);
			return GetRelatedMapper<TRelatedItem>(fromMapper, propertyInfo, sourcePropertyLambda.ToString());
		}

		// item.Mapper.GetExtraRelatedMapper<Item, RelatedItem>(instanceOrKeyValue)

        public static IEnumerable<IRuntimeItemPropertyMapperExtra<TRelatedItem>> GetExtraRelatedMappers<TDbItem, TRelatedItem>(
            this IItemPropertyMapper<TDbItem> fromMapper)
            where TDbItem : DbParametricItem
            where TRelatedItem : DbParametricItem
        {
            // Because this method is an iterator, the null check does not run when the method is
            // called; it runs on the first MoveNext.
            fromMapper.ThrowIfNull("fromMapper");

            foreach (var extraMappingInfo in fromMapper.RelatedPropertiesMappersIncludingInternalRelations)
            {
                // Relation mappers that are not extra mappers for TRelatedItem are skipped
                // silently through the "as" cast.
                var extraMapper = extraMappingInfo.Mapper as IRuntimeItemPropertyMapperExtra<TRelatedItem>;
                if (extraMapper != null) yield return extraMapper;
            }
        }

        public static IRuntimeItemPropertyMapperExtra<TRelatedItem> GetExtraRelatedMapper<TDbItem, TRelatedItem>(this IItemPropertyMapper<TDbItem> fromMapper, object staticValue)
            where TDbItem : DbParametricItem
            where TRelatedItem : DbParametricItem
        {
            fromMapper.ThrowIfNull("fromMapper");
            
            // SingleOrDefault returns null when no extra mapper matches staticValue and throws
            // InvalidOperationException when two or more match.
            return ItemPropertyMapperQueryRelationsExtensions.GetExtraRelatedMappers<TDbItem, TRelatedItem>(fromMapper).SingleOrDefault(m => m.IsSinglePropertyFor(staticValue));
        }

		/// <summary>
		/// Reduces the object to the value of its one Id attribute and reuses the static-value
		/// overload. For example, an item type with two Id attributes fails with "Got 2 key
		/// attributes".
		/// </summary>
		public static IRuntimeItemPropertyMapperExtra<TRelatedItem> GetExtraRelatedMapper<TDbItem, TRelatedItem>(this IItemPropertyMapper<TDbItem> fromMapper, DbParametricItem staticValueObject)
			where TDbItem : DbParametricItem, new()
			where TRelatedItem : DbParametricItem, new()
		{
			fromMapper.ThrowIfNull("fromMapper");

			var keys = DbItemMapperManager.GetInstance(staticValueObject.GetType()).ValueAttributes.Where(p => p.AttributeType.DataType == AttributeDataType.Id).ToList();
			if (keys.Count != 1) throw new ArgumentException(string.Format("Using object for static value is only allowed if a single key is defined. Got {0} key attributes.", keys.Count));

			var staticValue = staticValueObject.GetValue(keys.First());
			return GetExtraRelatedMapper<TDbItem, TRelatedItem>(fromMapper, staticValue: staticValue);
		}


		// item.GetValueOfForeignKey<Item, RelatedItem>(item => item.Parent)

		public static object GetValueOfForeignKey<TDbItem, TRelatedItem>(this TDbItem fromItem, Expression<Func<TDbItem, TRelatedItem>> relatedItemExpression)
			where TDbItem : DbParametricItem, new()
			where TRelatedItem : DbParametricItem, new()
		{
			fromItem.ThrowIfNull("fromItem");

			var relation = DbItemMapperManager.GetInstance<TDbItem>().GetRelation(relatedItemExpression);
			relation.RefreshKeyAttributes(fromItem, false);

			if (!fromItem.HasAttribute(relation.ForeignKeyDefinition)) return null;

			return fromItem.GetValue(relation.ForeignKeyDefinition);
		}

		/// <summary>
		/// Internal untyped variant of the private lookup below; its error message has no lambda
		/// text, and it returns the mapper without casting.
		/// </summary>
		internal static IRuntimeItemPropertyMapper GetRelatedMapper(
			this IItemPropertyMapper fromMapper, PropertyInfo propertyInfo)
		{
			fromMapper.ThrowIfNull("fromMapper");

			// If several relations are bound to the same property, the first one in enumeration
			// order wins.
			var existing = fromMapper.RelatedPropertiesMappersIncludingInternalRelations.FirstOrDefault(def => def.IsBoundTo(propertyInfo));
			if (existing == null) throw new OrmException(string.Format("No item property relation found for property: '{0}' on '{1}'", propertyInfo.Name, propertyInfo.DeclaringType.Name));

			return existing.Mapper;
		}

		private static IRuntimeItemPropertyMapper<TRelatedItem> GetRelatedMapper<TRelatedItem>(
            IItemPropertyMapper fromMapper, PropertyInfo propertyInfo, string sourcePropertyLambdaText)
			where TRelatedItem : DbParametricItem
		{
			var existing = fromMapper.RelatedPropertiesMappersIncludingInternalRelations.FirstOrDefault(def => def.IsBoundTo(propertyInfo));
			if (existing == null)
			{
				throw new OrmException(string.Format("No item property relation found for property: '{0}' on '{1}' (lambda: '{2}')",
					propertyInfo.Name, propertyInfo.DeclaringType.Name, sourcePropertyLambdaText));
			}

			// This is a direct cast, so it throws InvalidCastException when the bound mapper is
			// not for TRelatedItem.
			return (IRuntimeItemPropertyMapper<TRelatedItem>)existing.Mapper;
		}
	}
}
