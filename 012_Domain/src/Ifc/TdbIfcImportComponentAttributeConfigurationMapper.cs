/*
 * Maps the attribute configuration to its table: a serial id, the IFC and GaltenixAttribute
 * columns, the type string, and a link to the owning component configuration.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Ifc
{
    public class TdbIfcImportComponentAttributeConfigurationMapper : DbItemMapper<TdbIfcImportComponentAttributeConfiguration>
    {
        public TdbIfcImportComponentAttributeConfigurationMapper()
            : base("tdb_ifc_import_component_attribute_configuration")
        {
            SerialId("id").BindTo(x => x.Id);
            Value("ifc_attribute").BindTo(x => x.IfcAttribute).WithLabelConstant("LANG_IFC_ATTRIBUTE").NotNullable();
            // The Galtenix attribute may be null, unlike the IFC attribute and type.
            Value("tdb_attribute").BindTo(x => x.GaltenixAttribute).WithLabelConstant("LANG_GALTENIX_ATTRIBUTE");
            Value("type").BindTo(x => x.Type).WithLabelConstant("LANG_TYPE").NotNullable();
            // comp_configuration is the same column the component configuration mapper names in
            // its HasMany, so both sides of the relation use one key.
            BelongsTo<TdbIfcImportComponentConfiguration>("comp_configuration")
                .BindTo(x => x.ComponentConfiguration);
        }
    }
}
