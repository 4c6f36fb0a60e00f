/*
 * Views the registered mapper of TItem through one relation context. Attributes are passed through
 * Context.WrapAttributeDefinition, and related mappers are cloned with that context as their
 * parent. The base mapper is fetched anew through propertyMapperFunc on each access. The related
 * mappers are built once per instance, on first use, and cached. Clones share the function but get
 * a new context and their own cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Internal;
using Infrastructure.ORM.Relations;
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.Property.Mapper
{
	public class ItemPropertyMapperInContext<TItem> : IRuntimeItemPropertyMapperExtra<TItem> where TItem : DbParametricItem, new()
	{
		/// <summary>
		/// The public constructor's function casts the factory result to the concrete
		/// ItemPropertyMapper, so a registered mapper of another class throws on first use.
		/// </summary>
		private readonly Func<ItemPropertyMapper<TItem>> propertyMapperFunc;
		private readonly Lazy<List<MapperInfoHolder>> mapperInfoInContextCache;

		public ItemPropertyMapperInContext( IItemPropertyMapperFactory factory, IRelatedItemDefinition relatedContext ) : this( () => (ItemPropertyMapper<TItem>) factory.Get( typeof( TItem ) ), relatedContext )
		{
		}

		private ItemPropertyMapperInContext( Func<ItemPropertyMapper<TItem>> propertyMapperFunc, IRelatedItemDefinition relatedContext )
		{
			this.propertyMapperFunc = propertyMapperFunc;
			Context = relatedContext;

			// Built lazily so that constructing or cloning an instance does not walk the related
			// mappers at once. Once built, the list stays fixed even if the factory cache is
			// cleared later.
			mapperInfoInContextCache = new Lazy<List<MapperInfoHolder>>( () => BuildRelatedPropertiesMappers() );
		}

		public Type TargetType
		{
			get { return typeof( TItem ); }
		}

		public IEnumerable<IPropertyGroup> PropertyGroups
		{
			get
			{
				// Each access builds new PropertyGroup objects. Attributes the context maps to
				// null are dropped, so a group can come back with fewer attributes than the base
				// mapper has.
				return PropertyMapper.PropertyGroups.Select(
					g => new PropertyGroup( g.GroupNameFormat, WrapInContext( g.Attributes ).ToList() )
				).ToList();
			}
		}


		/// <summary>
		/// Of the three views below, this one drops internal mappers. The next one also drops
		/// mappers whose source reported that it cannot be cloned under this context, and the last
		/// one keeps all of them.
		/// </summary>
		public IEnumerable<IPropertyMapperInfo> RelatedPropertiesMappers
		{
			get { return GetRelatedPropertiesMappers( includeInternalMappers: false, checkForRecursive: false ); }
		}


		public IEnumerable<IPropertyMapperInfo> RelatedPropertiesMappersNoneReqursive
		{
			get { return GetRelatedPropertiesMappers( includeInternalMappers: false, checkForRecursive: true ); }
		}

		public IEnumerable<IPropertyMapperInfo> RelatedPropertiesMappersIncludingInternalRelations
		{
			get { return GetRelatedPropertiesMappers( includeInternalMappers: true, checkForRecursive: false ); }
		}

		public IItemPropertyMapperGroupsOrderer AttributeAndGroupsOrderer
		{
			get { return PropertyMapper.AttributeAndGroupsOrderer; }
		}

		/// <summary>
		/// Set by the AsValueOptionsAttribute methods; a later call replaces an earlier value.
		/// GetAllProperties reads it from related mappers to expose such a mapper as one attribute.
		/// </summary>
		public AttributeDefinition ExposeAsAttribute { get; private set; }

		public IRelatedItemDefinition Context { get; }


		internal IItemPropertyMapper<TItem> PropertyMapperWithoutContext
		{
			get { return PropertyMapper; }
		}

		private IItemPropertyMapper<TItem> PropertyMapper
		{
			get { return propertyMapperFunc.Invoke(); }
		}

		public bool CanCloneWithParentContext( IRelatedItemDefinition contextToApply )
		{
			// Returns false when the parent chain holds a relation that IsSameRelationAs this
			// Context.
			return !contextToApply.RecursiveEvaluateContext( context => Context.IsSameRelationAs( context ) );
		}

		public IRuntimeItemPropertyMapper CloneWithParentContext( IRelatedItemDefinition context )
		{
			// Keeps the same mapper function, so the clone reads the same registered mapper. Its
			// related mappers are rebuilt under the new context chain.
			return new ItemPropertyMapperInContext<TItem>( propertyMapperFunc, Context.CloneWithParent( context ) );
		}

		public bool IsSinglePropertyFor( object staticValue )
		{
			// Any context that is not a RelatedItemDefinition of TItem gives false.
			var def = Context as RelatedItemDefinition<TItem>;
			return def != null && def.IsSinglePropertyFor( staticValue );
		}

		public void AsValueOptionsAttribute<TSource, TProperty>( FormattableString labelFormat, FormattableString groupFormat, bool includeEmptyValueChoice, IList<TItem> options, Expression<Func<TItem, TProperty>> displayPropertyLambda ) where TSource : DbParametricItem
		{
			// The name of the property picked by displayPropertyLambda becomes the display member
			// of the combo box.
			var propInfo = ReflectionHelper.GetPropertyInfo( displayPropertyLambda );

			var result = new DbRelationOptionsAttributeDefinition<TSource, TItem>( Context, labelFormat, groupFormat )
			{
				IncludeEmptyValueChoice = includeEmptyValueChoice,
				Options = options,
				LabelFormat = labelFormat,
				AttributeGroupFormat = groupFormat
			};

			result.OverrideControlType( ControlType.ComboBox );
			result.OverrideDisplayMemberPath( propInfo.Name );

			ExposeAsAttribute = result;
		}

		/// <summary>
		/// Passes DbParametricItem as the source type.
		/// </summary>
		public void AsValueOptionsAttribute<TProperty>( FormattableString labelFormat, FormattableString groupFormat, bool includeEmptyValueChoice, IList<TItem> options, Expression<Func<TItem, TProperty>> displayPropertyLambda ) =>
			AsValueOptionsAttribute<DbParametricItem, TProperty>( labelFormat, groupFormat, includeEmptyValueChoice, options, displayPropertyLambda );

		public void AsDynamicValueOptionsAttribute<TSource, TProperty>( FormattableString labelFormat, FormattableString groupFormat, Func<IEnumerable<TSource>, IList<TItem>> optionsFunc, Expression<Func<TItem, TProperty>> displayPropertyLambda, bool includeEmptyValueOption = true ) where TSource : DbParametricItem
		{
			var propInfo = ReflectionHelper.GetPropertyInfo( displayPropertyLambda );
			// Unlike the fixed-list variant, options are computed by optionsFunc from the source
			// items, and the empty choice is on by default.
			var result = new DbRelationOptionsAttributeDefinition<TSource, TItem>( Context )
			{
				OptionsFunc = optionsFunc,
				LabelFormat = labelFormat,
				AttributeGroupFormat = groupFormat,
				IncludeEmptyValueChoice = includeEmptyValueOption
			};

			result.OverrideControlType( ControlType.ComboBox );
			result.OverrideDisplayMemberPath( propInfo.Name );

			ExposeAsAttribute = result;
		}

		public bool IsBoundTo( PropertyInfo propertyInfo )
		{
			// Compares only property names, so a same-named property of another type also matches.
			// A context without a PropertyInfo is never bound.
			return ( Context.PropertyInfo != null ) && ( Context.PropertyInfo.Name == propertyInfo.Name );
		}

		public IEnumerable<AttributeDefinition> GetAllProperties()
		{
			// Own attributes are wrapped in the context. The exposed attribute of each related
			// mapper, internal ones included, is added after them, and Union drops duplicates.
			var orgAttributes = WrapInContext( PropertyMapper.GetAllProperties() );
			var relatedMappers = RelatedPropertiesMappersIncludingInternalRelations.Where( mapper => ( mapper.Mapper.ExposeAsAttribute != null ) );
			var relatedMappersAsAttributes = relatedMappers.Select( mapper => mapper.Mapper.ExposeAsAttribute );
			return orgAttributes.Union( relatedMappersAsAttributes );
		}

		public IEnumerable<AttributeDefinition> GetBaseProperties()
		{
			return WrapInContext( PropertyMapper.GetBaseProperties() );
		}

		public DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TRelatedItem>( object staticValue ) where TRelatedItem : DbParametricItem, new()
		{
			// Unlike GetAllProperties, the Extra definition getters hand back the base mapper's
			// definitions without wrapping them in this context.
			return PropertyMapper.GetExtraRelatedPropertyDefinition<TRelatedItem>( staticValue );
		}

		public IRuntimeItemPropertyMapper<TRelatedItem> GetRelatedMapper<TRelatedItem>( Expression<Func<TItem, TRelatedItem>> sourcePropertyLambda ) where TRelatedItem : DbParametricItem
		{
			return ItemPropertyMapperQueryRelationsExtensions.GetRelatedMapper( this, sourcePropertyLambda );
		}

		public DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TRelatedItem>() where TRelatedItem : DbParametricItem, new()
		{
			return PropertyMapper.GetExtraRelatedPropertyDefinition<TRelatedItem>();
		}

		public DbRelationAttributeDefinition<TRelatedItem> GetExtraRelatedPropertyDefinition<TRelatedItem>( DbParametricItem staticValue ) where TRelatedItem : DbParametricItem, new()
		{
			return PropertyMapper.GetExtraRelatedPropertyDefinition<TRelatedItem>( staticValue );
		}

		public IRuntimeItemPropertyMapperExtra<TRelatedItem> GetExtraRelatedMapper<TRelatedItem>( object staticValue ) where TRelatedItem : DbParametricItem, new()
		{
			// The extra mapper is cloned with this Context as parent so that it sits under the
			// same relation chain, then cast to the Extra interface.
			return (IRuntimeItemPropertyMapperExtra<TRelatedItem>) PropertyMapper.GetExtraRelatedMapper<TRelatedItem>( staticValue ).CloneWithParentContext( Context );
		}

		public IRuntimeItemPropertyMapperExtra<TRelatedItem> GetExtraRelatedMapper<TRelatedItem>( DbParametricItem staticValue ) where TRelatedItem : DbParametricItem, new()
		{
			return (IRuntimeItemPropertyMapperExtra<TRelatedItem>) PropertyMapper.GetExtraRelatedMapper<TRelatedItem>( staticValue ).CloneWithParentContext( Context );
		}

		public RelatedDbAttributeDefinitionProxy GetExtraPropertyDefinition<TWrapped>( object staticValue ) where TWrapped : DbParametricItem, new()
		{
			return PropertyMapper.GetExtraPropertyDefinition<TWrapped>( staticValue );
		}

		public IEnumerable<DbAttributeDefinition> GetExtraPropertyDefinitions<TWrapped>() where TWrapped : DbParametricItem, new()
		{
			return PropertyMapper.GetExtraPropertyDefinitions<TWrapped>();
		}

		public AttributeDefinition GetProperty<TProperty>( Expression<Func<TItem, TProperty>> sourcePropertyLambda )
		{
			return this.GetPropertyByExpression( sourcePropertyLambda );
		}

		private IEnumerable<AttributeDefinition> WrapInContext( IEnumerable<AttributeDefinition> orgAttributes )
		{
			// Only DbAttributeDefinition entries can be wrapped; other attribute kinds are
			// dropped. The list is materialised, so the wrap runs once per call.
			return orgAttributes.OfType<DbAttributeDefinition>()
				.Select( a => Context.WrapAttributeDefinition( a ) )
				.Where( a => a != null )
				.Cast<AttributeDefinition>()
				.ToList();
		}

		private List<IPropertyMapperInfo> GetRelatedPropertiesMappers( bool includeInternalMappers, bool checkForRecursive )
		{
			// The cached list is filtered into new lists, so callers cannot change the cache.
			var mapperInfos = mapperInfoInContextCache.Value;
			if ( !includeInternalMappers )
			{
				mapperInfos = mapperInfos.Where( m => !m.SourceIsInternal ).ToList();
			}
			if ( checkForRecursive )
			{
				mapperInfos = mapperInfos.Where( info => info.SourceCanCloneWithParent ).ToList();
			}
			return mapperInfos.Select( i => i.MapperInfo ).ToList();
		}

		/// <summary>
		/// Pairs a cloned mapper info with two flags that are taken from its source mapper when the
		/// cache is built.
		/// </summary>
		private sealed class MapperInfoHolder
		{
			public MapperInfoHolder( IPropertyMapperInfo mapperInfo, bool sourceCanCloneWithParent, bool sourceIsInternal )
			{
				MapperInfo = mapperInfo;
				SourceCanCloneWithParent = sourceCanCloneWithParent;
				SourceIsInternal = sourceIsInternal;
			}

			public IPropertyMapperInfo MapperInfo { get; }

			public bool SourceIsInternal { get; }

			public bool SourceCanCloneWithParent { get; }
		}

		private List<MapperInfoHolder> BuildRelatedPropertiesMappers()
		{
			// For each related mapper of the base mapper, the flags are read from the source
			// mapper. The mapper is then cloned with this Context as parent, and Prefix,
			// AttributeGroup, Visibility and NeverIncludeGroupPrefix are copied over. The clone is
			// made even when CanCloneWithParentContext is false; only
			// RelatedPropertiesMappersNoneReqursive drops such entries.
			return PropertyMapper.RelatedPropertiesMappersIncludingInternalRelations.ToList()
				.Select( info => new
				{
					SourceIsInternal = info.IsInternal,
					SourceCanCloneWithParent = info.Mapper.CanCloneWithParentContext( Context ),
					ContextMapper = new PropertyMapperInfo( info.Mapper.CloneWithParentContext( Context ), info.Prefix, info.AttributeGroup ) { Visibility = info.Visibility, NeverIncludeGroupPrefix = info.NeverIncludeGroupPrefix }
				} )
				.Select( x => new MapperInfoHolder( x.ContextMapper, x.SourceCanCloneWithParent, x.SourceIsInternal ) ).ToList();
		}
	}
}
