/*
 * Tells whether a definition's runtime type is exactly a constructed
 * CompositeAttributeDefinition<T>; subclasses of it do not match.
 */
namespace Domain.CompositeAttributes
{
    using Infrastructure.ORM;
    using Infrastructure.ORM.Attribute;

    public static class CompositeAttributeExtensions
    {
        public static bool IsComposite(this IAttributeDefinition definition)
        {
            return definition.GetType().IsGenericType && definition.GetType().GetGenericTypeDefinition() == typeof(CompositeAttributeDefinition<>);
        }
    }
}
