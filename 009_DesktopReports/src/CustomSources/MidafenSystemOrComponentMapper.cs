/*
 * Maps tdb_export_view onto MidafenSystemOrComponent. unique_id fills the string Id, and most
 * columns become string select attributes through Add or AddWithLabel. quantity is numeric, room
 * and project are foreign-key relations, and no_documents is a computed subquery. Dynamic field
 * columns are appended at the end through the custom attribute handler.
 */
using System;
using Domain;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.SearchColumns;
using Languages;


namespace Desktop.Reports.CustomSources
{
  namespace Midafen
    {
    internal class MidafenSystemOrComponentMapper : DbItemMapper<MidafenSystemOrComponent>
        {
        public MidafenSystemOrComponentMapper() : base("tdb_export_view")
        {
        // Id is the string key that MidafenSystemOrComponentData rows and the dynamic field loader
        // match on.
        this.Value("unique_id")
        .AsReadOnly()
        .BindTo(x => x.Id)
        .WithAttributeType(new AttributeType(AttributeStorageType.Single,
        AttributeDataType.String));
        this.Add("location", "LANG_LOCATION_CODE");
        this.Add("sys_class", "LANG_SYSTEM_CLASSIFICATION");
        this.Add("sys_number", "LANG_MIDAFEN_SYSTEM_RUN_NO");
        this.Add("comp_class", "LANG_TFM_TYPE");
        this.Add("comp_number", "LANG_MIDAFEN_COMPONENT_RUN_NO");
        this.Add("typeUnique", "LANG_TYPE_UNIQUE");
        this.Add("number", "LANG_MIDAFEN_CLASSIFICATION_NUMBER");
        this.Add("item_name", "LANG_NAME");
        this.Add("description", "LANG_DESCRIPTION");
        this.Add("location_description", "LANG_LOCATION");
        // Add first sets the type to String; this call then sets Number on the same builder.
        this.Add("quantity", "LANG_QUANTITY").WithAttributeType(AttributeDataType.Number);
        this.Add("quantity_unit", "LANG_UNIT");
        this.BelongsTo<Room>("room_id").BindTo(x => x.Room);

        this.Add("responsibility", "LANG_RESPONSIBILITY");
        this.Add("contract_no", "LANG_CONTRACT");

        // The label is formatted as "<contract> - <name>" from the two translated strings,
        // evaluated when the mapper is constructed.
        this.AddWithLabel("contract_name", $"{Language.Get("LANG_CONTRACT")} - {Language.Get("LANG_NAME")}");

        this.AddWithLabel("ns3420_code", $"{Language.Get("LANG_MIDAFEN_NS3420")} - {Language.Get("LANG_CODE")}");
        this.AddWithLabel("ns3420_text", $"{Language.Get("LANG_MIDAFEN_NS3420")} - {Language.Get("LANG_NS_TEXT")}");

        this.Add("status", "LANG_STATUS");
        this.Add("standard_comp_name", "LANG_STANDARD_COMPONENT");
        this.Add("project_id", "LANG_PROJECT");
        this.Add("product_name", "LANG_PRODUCT_NAME");
        this.Add("alternative_no", "LANG_ALTERNATIVE_TRADE_NO");
        this.Add("manufacturer_name", "LANG_MANUFACTURER");
        this.Add("supplier_name", "LANG_SUPPLIER");
        this.AddWithLabel("manufacturer_org_no", $"{Language.Get("LANG_MANUFACTURER")}/{Language.Get("LANG_ORGANIZATIONNO")}");
        this.AddWithLabel("supplier_org_no", $"{Language.Get("LANG_SUPPLIER")}/{Language.Get("LANG_ORGANIZATIONNO")}");
        // Computed for each row by the subquery that BuildDocumentCountQuery returns for the
        // query's alias.
        this.SelectAttribute("no_documents", BuildDocumentCountQuery)
        .WithLabelConstant("LANG_NUMBER_OF_DOCUMENTS")
        .WithAttributeType(AttributeDataType.Number);

        this.Value("project_id")
        .WithAttributeType(AttributeDataType.String)
        .WithLabelConstant("LANG_PROJECT")
        .AsReadOnly();
        this.BelongsTo<ProjectEntity>("project_id").BindTo(x => x.ProjectEntity);

        // Adds the dynamic field columns loaded through MidafenDynamicGuiAttributesItemLoader.
        this.AddCustomAttributeHandler<MidafenDynamicGuiAttributesItemLoader>();
        }

        /// <summary>
        /// Picks a count by row kind. If system_id is set, it counts that system's
        /// tdb_system_file_map rows. If classification_id is set, it yields 0. Otherwise it adds
        /// the component's own file count to its standard component's file count, or to 0 when
        /// standard_component_id is null. Example: a component with 2 files whose standard
        /// component has 3 gives 5. system_id and classification_id in the WHEN tests are not
        /// prefixed with the alias.
        /// </summary>
        private string BuildDocumentCountQuery(string alias)
        {
        return $@"(CASE WHEN system_id IS NOT NULL THEN (select count(*) from tdb_system_file_map fm where fm.system_id = {alias}.system_id) " +
        $@"    WHEN classification_id IS NOT NULL THEN 0 " +
        $@"     ELSE ((select count(*) from tdb_component_file_map cm where cm.component_id = {alias}.component_id) + " +
        $@"       case when {alias}.standard_component_id is not null then (select count(*) from tdb_standard_component_file_map sfm " +
        $@"          where sfm.component_id = {alias}.standard_component_id) else 0 end) END)";
        }

        /// <summary>
        /// Builds the select expression "alias.column" with a label constant and String type.
        /// Example: alias t and column location give "t.location". It returns the builder so
        /// callers can chain further settings, as quantity does.
        /// </summary>
        private DbContextSelectAttributeDefinitionBuilder<MidafenSystemOrComponent> Add(string columnName, string labelConstant)
        {
        return this.SelectAttribute(columnName, (alias) => alias + "." + columnName)
        .WithLabelConstant(labelConstant)
        .WithAttributeType(AttributeDataType.String);
        }

        /// <summary>
        /// Works like Add, but takes a prebuilt label. The Language.Get arguments inside the
        /// interpolated label are evaluated when the call is made.
        /// </summary>
        private DbContextSelectAttributeDefinitionBuilder<MidafenSystemOrComponent> AddWithLabel(string columnName, FormattableString label)
        {
        return this.SelectAttribute(columnName, (alias) => alias + "." + columnName)
        .WithLabel(label)
        .WithAttributeType(AttributeDataType.String);
        }
        }
    }
}
