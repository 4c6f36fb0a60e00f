/*
 * Dyn gui element type stored through its own mapper and persister.
 */
using Domain.DynGui;
using Infrastructure;
using Infrastructure.ORM.Attribute;

namespace Integration.Concepts.Configurations
{
    public class AttributeConfigurationRdsElement : AttributeConfigurationDynElement
    {
    }
}
