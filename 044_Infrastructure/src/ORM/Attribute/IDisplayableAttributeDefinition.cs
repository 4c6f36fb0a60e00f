/*
 * Displayable property definition backed by the AttributeDefinition it exposes as Definition.
 */
using Infrastructure.Property.Model;

namespace Infrastructure.ORM.Attribute
{
     public interface IDisplayableAttributeDefinition : IDisplayablePropertyDefinition
     {
         AttributeDefinition Definition { get; }
     }
}
