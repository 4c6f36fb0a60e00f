/*
 * Holds a related mapper together with its prefix, attribute group, visibility and group-prefix
 * flag. The With methods change this instance and return it for chaining; they make no copy.
 */
using System;
using System.Reflection;
using Infrastructure.Extensions;

namespace Infrastructure.ORM.Property.Mapper
{
	internal class PropertyMapperInfo : IPropertyMapperInfo
	{
		/// <summary>
		/// The attribute group defaults to Languages.Language.Empty.
		/// </summary>
		public PropertyMapperInfo( IRuntimeItemPropertyMapper mapper, FormattableString prefixFormat ) : this( mapper, prefixFormat, Languages.Language.Empty )
		{
		}
		/// <summary>
		/// Primary by default; IsInternal is true only for Internal.
		/// </summary>
		private PropertyMapperInfoVisibility visibility = PropertyMapperInfoVisibility.Primary;
		public PropertyMapperInfo(
			IRuntimeItemPropertyMapper mapper,
			FormattableString prefixFormat,
			FormattableString attributeGroupFormat )
		{
			Prefix = prefixFormat;
			AttributeGroup = attributeGroupFormat;
			Mapper = mapper;
		}

		public FormattableString Prefix { get; }

		public FormattableString AttributeGroup { get; private set; }

		public bool IsInternal
		{
			get { return visibility == PropertyMapperInfoVisibility.Internal; }
		}

		public PropertyMapperInfoVisibility Visibility
		{
			get { return visibility; }
			set { visibility = value; }
		}

		public bool NeverIncludeGroupPrefix { get; set; }

		public IRuntimeItemPropertyMapper Mapper { get; }

		public IPropertyMapperInfo WithNeverIncludeGroupPrefix( bool neverIncludeGroupPrefix = true )
		{
			NeverIncludeGroupPrefix = neverIncludeGroupPrefix;
			return this;
		}

		public IPropertyMapperInfo WithVisibility( PropertyMapperInfoVisibility visibility )
		{
			this.visibility = visibility;
			return this;
		}

		public IPropertyMapperInfo WithAttributeGroup( FormattableString attributeGroup )
		{
			AttributeGroup = attributeGroup;
			return this;
		}

		/// <summary>
		/// Delegates to the mapper, which matches by property name.
		/// </summary>
		public bool IsBoundTo( PropertyInfo propertyInfo )
		{
			return Mapper.IsBoundTo( propertyInfo );
		}
	}
}
