/*
 * Chaining helpers for mapper infos. Each helper changes the info it is given and returns that
 * same instance. AsValueOptionsAttribute casts the info's mapper to the runtime mapper of TItem,
 * which throws when the mapper belongs to another item type.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Infrastructure.Extensions;

namespace Infrastructure.ORM.Property.Mapper
{
	public static class PropertyMapperInfoExtensions
	{
		public static IPropertyMapperInfo WithAttributeGroupConstant( this IPropertyMapperInfo me, string attributeGroupConstant )
		{
			me.ThrowIfNull( "me" );
			// The constant is turned into a group format through Languages.Language.Get, then set
			// with WithAttributeGroup.
			return me.WithAttributeGroup( Languages.Language.Get( attributeGroupConstant ) );
		}

		/// <summary>
		/// Shows the related mapper as one attribute choosing among fixed options.
		/// </summary>
		public static IPropertyMapperInfo AsValueOptionsAttribute<TItem, TProperty>( this IPropertyMapperInfo me, FormattableString labelFormat, FormattableString groupFormat,
			bool includeEmptyValueChoice, IList<TItem> options, Expression<Func<TItem, TProperty>> displayPropertyLambda ) where TItem : DbParametricItem
		{
			( (IRuntimeItemPropertyMapper<TItem>)me.Mapper ).AsValueOptionsAttribute( labelFormat, groupFormat, includeEmptyValueChoice, options, displayPropertyLambda );
			return me;
		}
	}
}
