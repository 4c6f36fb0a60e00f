/*
 * Describes how TdbImportConfiguration records are built. The base builder gets the project and
 * the strings "tdb_ifc_import_configuration" and "name", and BuildAttributes supplies the
 * attribute definitions.
 */
using Torvoza.Galtenix.Classes.Item;

namespace Torvoza.Galtenix.Midafen.IfcImport.Model
{
    public class TdbImportConfigurationBuilder : DbItemBuilderSimple<TdbImportConfiguration>
    {
        public TdbImportConfigurationBuilder(IProject project)
            : base(project, "tdb_ifc_import_configuration", "name")
        {
        }

        /// <summary>
        /// Three attributes, in this order: a serial "id", then "name" and "domain", both of the
        /// string unit type. The labels "Navn" and "Domene" are passed first to each definition.
        /// </summary>
        protected override System.Collections.Generic.List<DbAttributeDefinition> BuildAttributes()
        {
            return new System.Collections.Generic.List<DbAttributeDefinition>
            {
                new DbSerialAttributeDefinition("id"),
                new DbValueAttributeDefinition("Navn", "name", false, false, new AttributeType(AttributeUnitType.String)),
                new DbValueAttributeDefinition("Domene", "domain", false, false, new AttributeType(AttributeUnitType.String))
            };
        }
    }
}
