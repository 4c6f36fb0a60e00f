/*
 * Maps the component configuration with a serial id, an optional ifc_classes column and a link to
 * its parent configuration.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain.Ifc
{
    public class TdbIfcImportComponentConfigurationMapper : DbItemMapper<TdbIfcImportComponentConfiguration>
    {
        public TdbIfcImportComponentConfigurationMapper()
            : base("tdb_ifc_import_component_configuration")
        {
            SerialId("id").BindTo(x => x.Id);
            Value("ifc_classes").WithLabelConstant("LANG_IFC_CLASSES").BindTo(x => x.IfcClasses);
            BelongsTo<TdbIfcImportConfiguration>("configuration").BindTo(x => x.Configuration);
            // Fills ComponentAttributeConfigurations from the attribute rows whose
            // comp_configuration column refers to this row.
            HasMany(x => x.ComponentAttributeConfigurations, "comp_configuration");
        }
    }
}
