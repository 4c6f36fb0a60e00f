/*
 * Reads and creates TdbImportConfiguration rows from the "tdb_ifc_import_configuration" table,
 * with "name" passed to the base builder. The "name" and "domain" column keys match the attributes
 * read by the Name and Domain properties, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.ImportConfiguration
{
    public class TdbImportConfigurationBuilder : DbItemBuilderOld<TdbImportConfiguration>
    {
        public TdbImportConfigurationBuilder(ProjectBase project)
            : base(project, "tdb_ifc_import_configuration", "name")
        {
        }

        /// <summary>
        /// Defines three columns: a serial "id" and two string columns, "name" and "domain".
        /// </summary>
        protected override List<DbAttributeDefinition> BuildAttributes()
        {
            return new List<DbAttributeDefinition>()
            {
                new DbSerialAttributeDefinition("id"),
                new DbValueAttributeDefinition("Navn".NonTranslated(), "name", false, false, new AttributeType(AttributeDataType.String)),
                new DbValueAttributeDefinition("Domene".NonTranslated(), "domain", false, false, new AttributeType(AttributeDataType.String)),
            };
        }
    }
}
