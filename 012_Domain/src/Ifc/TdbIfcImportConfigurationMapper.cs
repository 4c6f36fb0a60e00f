/*
 * Maps TdbIfcImportConfiguration to tdb_ifc_import_configuration: a serial id key, name and domain
 * columns that are not nullable and carry LANG_ label constants, and a one-to-many link to
 * component configurations through their configuration column.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System.Linq.Expressions;

namespace Domain.Ifc
{
    public class TdbIfcImportConfigurationMapper : DbItemMapper<TdbIfcImportConfiguration>
    {
        public TdbIfcImportConfigurationMapper() : base("tdb_ifc_import_configuration")
        {
            SerialId("id")
                .BindTo(x => x.Id);
            Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME").NotNullable();
            Value("domain").BindTo(x => x.Domain).WithLabelConstant("LANG_DOMAIN").NotNullable();
            HasMany(x => x.TdbIfcImportComponentConfigurations, "configuration");
        }
    }
}
