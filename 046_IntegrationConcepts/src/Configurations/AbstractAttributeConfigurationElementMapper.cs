/*
 * Maps an attribute configuration element type onto a database relation whose name each subclass
 * passes in. Columns bind to element properties, with direction stored through DbDirection; id is
 * a serial key. The two label columns are the only mapped columns not marked NotNullable, so
 * elements may be saved without labels.
 */
using Infrastructure.ORM;
using Infrastructure.Syntax;

namespace Integration.Concepts.Configurations
{
    public abstract class AbstractAttributeConfigurationElementMapper<T> : DbItemMapper<T> where T : AttributeConfigurationElement, new()
    {
        protected AbstractAttributeConfigurationElementMapper(string relationName)
            : base(relationName)
        {
            SerialId("id").BindTo(x => x.Id);
            Value("configuration").BindTo(x => x.Configuration).NotNullable();
            Value("galtenix_attribute_id").BindTo(x => x.GaltenixAttributeId).NotNullable();
            Value("galtenix_attribute_label").BindTo(x => x.GaltenixAttributeLabel);
            Value("direction").BindTo(x => x.DbDirection).NotNullable();
            Value("external_attribute_id").BindTo(x => x.ExternalAttributeId).NotNullable();
            Value("external_attribute_label").BindTo(x => x.ExternalAttributeLabel);
        }
    }
}
