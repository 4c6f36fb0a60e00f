using Infrastructure.Extensions;

namespace Infrastructure.ORM.Property.Mapper
{
	public static class PropertyMapperInfoExtensions
	{
		public static IPropertyMapperInfo WithAttributeGroupConstant( this IPropertyMapperInfo me, string attributeGroupConstant )
		{
			// Throws for a null receiver before the language lookup runs.
			me.ThrowIfNull( "me" );
			// The constant is resolved to its language text here, when the call is made.
			return me.WithAttributeGroup( Languages.Language.Get( attributeGroupConstant ) );
		}
	}
}
