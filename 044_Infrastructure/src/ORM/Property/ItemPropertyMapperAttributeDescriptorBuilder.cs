/*
 * Builds an attribute descriptor for an attribute of the mapper's target type. The attribute is
 * found by string id through the mapper's recursive lookup, which also returns the chain of
 * related-mapper contexts that leads to it. Group name, parent group, prefix, suffix and the label
 * flag all come from that chain, or from the attribute's own group when the chain is empty.
 */
using System;
using System.Linq;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Infrastructure.ORM.Property
{
	public class ItemPropertyMapperAttributeDescriptorBuilder : IItemPropertyMapperAttributeDescriptorBuilder
	{

		public ItemPropertyMapperAttributeDescriptorBuilder( IItemPropertyMapper mapper )
		{
			Mapper = mapper;
		}

		public Type EntityType
		{
			get { return Mapper.TargetType; }
		}

		protected IItemPropertyMapper Mapper { get; }

		public static ItemPropertyMapperAttributeDescriptorBuilder Create( IItemPropertyMapper mapper )
		{
			return new ItemPropertyMapperAttributeDescriptorBuilder( mapper );
		}

		public static ItemPropertyMapperAttributeDescriptorBuilder<TEntityType> Create<TEntityType>( IItemPropertyMapper<TEntityType> mapper ) where TEntityType : DbParametricItem
		{
			return new ItemPropertyMapperAttributeDescriptorBuilder<TEntityType>( mapper );
		}

		public IAttributeDescriptor GetAttributeDescriptorForAttributeDefinition( AttributeDefinition def )
		{
			// A null definition and an id the mapper cannot find both give null. The descriptor is
			// built from the passed def, not from the definition the lookup returns.
			if ( def == null )
			{
				return null;
			}
			AttributeDefinitionWithContextInfo wrappedDefinition;
			var found = Mapper.TryGetPropertyWithContextDescriptionRecursiveById( def.StringId, out wrappedDefinition );
			return !found ? null : GetAttributeDescriptorFromContextAttribute( def, wrappedDefinition );
		}

		public IAttributeDescriptor GetAttributeDescriptorByStringId( string stringId )
		{
			AttributeDefinitionWithContextInfo wrappedDefinition;
			var found = Mapper.TryGetPropertyWithContextDescriptionRecursiveById( stringId, out wrappedDefinition );
			// Unlike the overload above, this one takes the definition the lookup returned.
			return found ? GetAttributeDescriptorFromContextAttribute( wrappedDefinition.AttributeDefinition, wrappedDefinition ) : null;
		}

		private AttributeDescriptor GetAttributeDescriptorFromContextAttribute( AttributeDefinition def, AttributeDefinitionWithContextInfo contextInfo )
		{
			string groupName;
			string parentGroup = null;
			string prefix = null;
			string suffix = null;
			var includeInAttributeGroupLabel = true;
			var matchingContexts = contextInfo.Contexts;
			// With contexts, the group comes from the first context: its AttributeGroup when that
			// is not empty, else its Prefix. The loop leaves parentGroup and suffix at the last
			// context's Prefix, and prefix at the joined earlier prefixes; for prefixes A, B, C,
			// prefix ends as "A: B". The label flag ends false only when there is a single context
			// with NeverIncludeGroupPrefix set.
			if ( ( matchingContexts != null ) && matchingContexts.Any() )
			{
				var firstContext = matchingContexts.First();

				var firstGroup = !firstContext.AttributeGroup.IsNullOrEmpty() ? firstContext.AttributeGroup.ToString() : firstContext.Prefix?.ToString();

				var firstCtx = true;
				var fullPath = string.Empty;
				foreach ( var context in matchingContexts )
				{
					parentGroup = context.Prefix?.ToString();
					suffix = context.Prefix?.ToString();
					includeInAttributeGroupLabel = !( context.NeverIncludeGroupPrefix && firstCtx );
					firstCtx = false;
					prefix = fullPath;
					fullPath = string.IsNullOrEmpty( fullPath ) ? string.Empty : fullPath + ": ";
					fullPath += context.Prefix?.ToString();
				}
				groupName = firstGroup;
			}
			else
			{
				groupName = def.AttributeGroup;
				var groupHolder = contextInfo.InAttributeGroup?.GroupName;
				// Without contexts, a holder group that differs from the attribute's group goes in
				// front: holder Engine and group Fuel give "Engine: Fuel", with parent group Fuel.
				if ( !string.IsNullOrEmpty( def.AttributeGroup ) && !string.IsNullOrEmpty( groupHolder ) && ( def.AttributeGroup != groupHolder ) )
				{
					groupName = groupHolder + ": " + def.AttributeGroup;
					parentGroup = def.AttributeGroup;
					includeInAttributeGroupLabel = true;
				}
			}

			// groupName is null when the first context has no group and a null Prefix, and the
			// attribute's own group is then used.
			return new AttributeDescriptor( def, Mapper.TargetType,
				groupName ?? def.AttributeGroup,
				def.Label, def.LongLabel, parentGroup, includeInAttributeGroupLabel, prefix, suffix );
		}
	}
}
