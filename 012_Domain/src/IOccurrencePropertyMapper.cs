using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;

namespace Domain
{
    /// <summary>
    /// The occurrence columns, with the settings they were built from.
    /// </summary>
    public interface IOccurrencePropertyMapper : IItemPropertyMapper<Occurrence>
    {
        IOccurrencePropertyMapperSettings Settings { get; set; }
        DbContextSelectAttributeDefinition MemberInNumberOfSystemsProperty { get; }
    }
}
