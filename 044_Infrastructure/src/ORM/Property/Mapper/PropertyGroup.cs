/*
 * A named group of attribute definitions. GroupName turns a null format into an empty string, and
 * GroupKey comes from the format's language constant or its string value.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Infrastructure.ORM.Property.Mapper
{
	internal class PropertyGroup : IPropertyGroup
	{
		public PropertyGroup( FormattableString groupNameFormat )
			: this( groupNameFormat, new List<AttributeDefinition>() )
		{
		}

		public PropertyGroup( FormattableString groupNameFormat, List<AttributeDefinition> attributeDefinitions )
		{
			GroupNameFormat = groupNameFormat;
			// The list is stored as passed, not copied, so later changes the caller makes to it
			// show in Attributes.
			Attributes = attributeDefinitions;
		}

		public FormattableString GroupNameFormat { get; }

		public string GroupName
		{
			get { return GroupNameFormat?.ToString() ?? string.Empty; }
		}

		public string GroupKey
		{
			get { return GroupNameFormat.GetLangConstantOrStringValue(); }
		}

		public IList<AttributeDefinition> Attributes { get; private set; }
	}
}
