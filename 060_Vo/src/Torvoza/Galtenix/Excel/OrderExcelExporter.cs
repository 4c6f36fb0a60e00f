/*
 * Exports orders to Excel on top of the shared dynamic-data exporter, limiting purchase fields to
 * order and consignation order placements. BuildItemExportAttributes finds the deepest tender
 * structure level whose type is not 'S' and adds a group attribute and a level id attribute per
 * depth. It builds a FROM clause that chains those levels to tender, agreement and tender_order,
 * filtered by project. It then adds fixed tender, agreement, order and supplier attributes and one
 * joined status column per consignation status type. BuildItemTableQuery combines the base data
 * part with that FROM clause and the where clause into a CREATE TEMP TABLE statement, so the
 * attribute pass must run first.
 */
using System;
using Vulcan;
using VO = Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using VulcanRTFuncs;
using Library;
using Languages;
using Torvoza.Galtenix.Library;
using Domain.DynGui;
using Vo.Library;

namespace Torvoza.Galtenix.Excel
{
	using Language = Languages.Language;
	/// <summary>
	/// Exporter class for orders.
	/// </summary>
	public class OrderExcelExporter : DynamicDataExcelExporter
	{
        /// <summary>
        /// The deafult included columns.
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = new string[]{ "order_no", "order_name" };

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="oProject">
        /// A <see cref="Project"/>
        /// </param>
        /// <param name="oExcel">
        /// A <see cref="IExcelWrapper"/>
        /// </param>
        public OrderExcelExporter(Project oProject, IExcelWrapper oExcel) : base(oProject, oExcel, new PurchaseCache("order", oProject.TenderWindowCache))
        {
            // The item table starts with tender_order USING (order_id) and joins upward through
            // agreement and tender to supplier; BuildItemExportAttributes appends status joins to
            // it later.
            this.cItemPrimaryKey             = "order_id";
            this.cItemTable                  = "tender_order USING (order_id) JOIN agreement USING (agreement_id, tender_id) JOIN tender USING (tender_id) JOIN supplier USING (supplier_id) ";
            // The fifth argument is a join that keeps only purchase fields whose flag placement is
            // 'order' or 'consignation_order'; the doubled quotes are SQL escapes inside the outer
            // literal.
            this.cQueryCreateFlatDynGUI      = "SELECT create_flat_temp_table(?, 'purchase_field', 'a', 1, ' JOIN purchase_flag flag ON (field.flag_no=flag.flag_no AND (placement=''order'' OR placement=''consignation_order'')) ')";
            // The 'order_and_consignation' argument is fixed in the text, and the two ?
            // placeholders are bound later.
            this.cQueryFillDynGuiFunc        = "fill_flat_purchase_temp_table(id, 'order_and_consignation', ?, ?) ";
            this.cTablePrefix                = "a";
            this.cDynDataGroupName           = "";
            this.cItemColumnModuleName       = Language.GetLang("LANG_ORDER");
            this.cTitle                      = Languages.Language.GetLang("LANG_ORDER");
            this.aOrderKeys                  = new VO.__Array(new string[]{ "tender_order.no" });
            this.oExporterType               = ExporterType.ORDER_EXPORTER;
        }
			
		/// <summary>
		/// Method that builds the item table query.
		/// </summary>
		/// <param name="cTmpItemTableName">
		/// A <see cref="System.String"/> string name of the temporary table to create
		/// </param>
		/// <param name="oConfig">
		/// A <see cref="ExportConfiguration"/>
		/// </param>
		public sealed override void BuildItemTableQuery(System.String cTmpItemTableName, Torvoza.Galtenix.Classes.Excel.ExportConfiguration oConfig)
		{			
			System.String cItemWhereClause = "";
			System.String cQueryGetPart    = "";
			VO.__Array    aParams          = new VO.__Array(new VO.__Usual[0]);
			
			cQueryGetPart   =  BuildItemDataQuery(oConfig);
		    // The build part ends with "WHERE project_id=? ", so this text continues with AND, and
		    // sa1.parent IS NULL roots the chain at top-level structure rows. The project
		    // parameter stays in aCreateItemTableParamsBuildPart, apart from the where-clause
		    // parameters stored here.
		    this.cCreateItemTableQueryGetPart  =   "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cQueryGetPart + this.cCreateItemTableQueryBuildPart + " AND sa1.parent IS NULL ";
			// BuildItemWhereClause receives the fresh aParams array, which becomes the parameter
			// list of the get part; the clause itself is appended only when lItemWhereClause is
			// set.
			cItemWhereClause                = BuildItemWhereClause(oConfig, aParams);
			this.aCreateItemTableParamsGetPart = aParams;
			
			if (lItemWhereClause)
			{
				this.cCreateItemTableQueryGetPart += " AND " + cItemWhereClause;
			}
		}

        /// <summary>
        /// The deafult included columns.
        /// </summary>
        public sealed override string[] DefaultIncludedColumns
        {
            // Both names match the column names given to the order number and order name
            // attributes below.
            get { return this.DEFAULT_INCLUDED_COLUMNS; }
        }

        /// <summary>
        /// Method that builds the order attributes.
        /// The attributes will regard the levels of article_tender_structure, followed by
        /// the tender, agreement, order and supplier fields and one attribute for each
        /// consignation order status type.
        /// </summary>
        protected override sealed void BuildItemExportAttributes()
        {
            // Holds the single project number bound to the project_id placeholder of the build
            // part.
            VO.__Array aQueryParams          = new VO.__Array(new VO.__Usual[0]);
			System.String cStructureCreateSQL= "";
			System.String cJoinExpression    = "";
			System.String cIdAttributeName   = "";
			System.String cNoAttributeName   = "";
            System.String cStructureAttribute= "";
			System.String cQueryName         = "";
			SQLQuery      oResult            = null;
			System.Int32  nLen               = 0;
            
            this.aItemAttributes = new VO.__Array(new VO.__Usual[0]);
			
            // Returns one value, the greatest tender_structure_level_depth among levels whose type
            // is not 'S'; it sets how many saN aliases are chained.
            oResult = new SQLQuery(this.oProject.Connection, "SELECT max(tender_structure_level_depth(level_id)) FROM article_tender_structure WHERE type != 'S'", null);
            
            // On failure no attributes are added, and the exporter is not flagged as unable to
            // run.
            if(!oResult.Success)
            {
                global::Library.Functions.DebugOutput("OrderExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
                oResult.Close();
                return;
            }
                
            // A maximum depth of 3 yields aliases sa1 to sa3 and six attributes in this loop; a
            // depth of 0 skips the loop and marks the exporter as unable to run below.
            nLen = global::Library.Functions.FromDBToInt(oResult.FieldGet(1));
            
            for(System.Int32 idx = 1; idx <= nLen; idx++)
            {
                cIdAttributeName       = "sa" + idx.AsString() + "name";
				// The group column joins the number and the name, so no 2 with name Roof gives "2
				// - Roof"; its header is the localized tender group label with the depth in
				// parentheses.
				cNoAttributeName       = "sa" + idx.AsString() + ".no::varchar || ' - ' || sa" + idx.AsString() + ".name";
				
				if(idx == 1)
				{
					cStructureCreateSQL	= "article_tender_structure sa" + idx.AsString();
				}
				else
				{
					// Deeper levels are left-joined to their parent and must also have a type
					// other than 'S'; sa1 itself is restricted only by sa1.parent IS NULL in the
					// item query.
					cStructureCreateSQL += " LEFT JOIN article_tender_structure sa" + idx.AsString() + " ON sa" + (idx-1).AsString() + ".level_id=sa" + idx.AsString() + ".parent AND sa" + idx.AsString() + ".type != 'S' ";
					cJoinExpression     += " OR ";
				}
                
                this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute(cNoAttributeName, cIdAttributeName, Language.GetLang("LANG_TENDER_GROUP") + "(" + idx.AsString() + ")", 4, 1, "C")));
                this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("sa" + idx.AsString() + ".level_id", "sa" + idx.AsString() + "level_id", "", 2, 1, "C")));
                // The terms are joined with OR, so a tender matches the chain at whichever depth
                // its tender_structure_id equals.
                cJoinExpression += "tender.tender_structure_id=sa" + idx.AsString() + ".level_id";
                this.aLevels.AAdd("sa" + idx.AsString() + ".level_id");
                oResult.Skip(1);
            }
            
            oResult.Close();

			// The FROM clause can only be formed with at least one level; it carries the project
			// filter, whose single parameter is the project number.
			if(nLen > 0)
			{
				this.cCreateItemTableQueryBuildPart = ", tender_order.order_id as id, tender_order.order_id FROM " + cStructureCreateSQL + 
				" JOIN tender ON (" + cJoinExpression + ") " + 
				"JOIN agreement USING (tender_id) " + 
				"JOIN tender_order USING (tender_id, agreement_id) " + 
				"WHERE project_id=? ";
				aQueryParams.AAdd(this.oProject.Number);
				this.aCreateItemTableParamsBuildPart = aQueryParams;
			}
			else
			{
				this.lExporterCanNotRun = true;
			}
			
			// The fixed attributes follow the level attributes; the number columns get a single
			// quote prepended to their text.
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("E'\\''||tender.tender_no",              "tender_no",       Language.GetLang("LANG_TENDER_NO"),       4, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("tender.name",                           "tender_name",     Language.GetLang("LANG_TENDER"),          4, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("E'\\''||agreement.no",                  "agreement_no",    Language.GetLang("LANG_AGREEMENT_NO"),    4, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("agreement.name",                        "agreement_name",  Language.GetLang("LANG_AGREEMENT"),       4, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("E'\\''||tender_order.no",               "order_no",        Language.GetLang("LANG_ORDER_NO"),        1, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("tender_order.name",                     "order_name",      Language.GetLang("LANG_NAME"),    		   3, 3, "C")));

			// Shows the locked flag as the localized yes or no text, or as an empty string when it
			// is NULL.
			cQueryName = "CASE WHEN tender_order.locked=TRUE THEN '"+Language.GetLang("LANG_YES")+"' WHEN tender_order.locked=FALSE THEN '"+Language.GetLang("LANG_ANSWER_NO")+"' ELSE '' END" ;
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute(cQueryName,                               "locked",          Language.GetLang("LANG_LOCKED"), 			  4, 3, "C")));
			
			// These attributes pass an empty second argument, unlike the named columns above.
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("tender_order.delivery_date",            "",                Language.GetLang("LANG_DELIVERYDATE"),    4, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("tender_order.confirmed_delivery_date",  "",                Language.GetLang("LANG_CONFIRMED_DELIVERYDATE"),    4, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("tender_order.received_date",            "",                Language.GetLang("LANG_RECEIVED_DATE"),      4, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("tender_order.consignation_comment",     "",                Language.GetLang("LANG_CONSIGNATION") + " " + VulcanRTFuncs.Functions.Lower(Language.GetLang("LANG_COMMENT")) ,    4, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("tender_order.supplier_comment",         "",                Language.GetLang("LANG_SUPPLIER") + " " + VulcanRTFuncs.Functions.Lower(Language.GetLang("LANG_COMMENT")),    4, 3, "C")));
			this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("supplier.name",						 "",				Language.GetLang("LANG_SUPPLIER"),     4, 3, "C")));

			// If the status types cannot be read, the fixed attributes stay, but no status joins
			// or columns are added.
			oResult = new SQLQuery(this.oProject.Connection, "SELECT * FROM consignation_order_status_type;", null);
            
            if(!oResult.Success)
            {
                global::Library.Functions.DebugOutput("OrderExcelExporter:BuildItemExportAttributes() Unable to get consignation order status types.");
                oResult.Close();
                return;
            }
                
            // Adding attributes for all consignation order status types.
            for (Int32 nIdx = 1; !oResult.EOF; ++nIdx)
           	{
           		// Each status type row gets the alias statusN and a LEFT JOIN matched on tender,
           		// agreement, order and that type, with the quotes in the type doubled for the SQL
           		// literal; for types A and B this gives status1 and status2. The joins are
           		// appended to the cItemTable field itself, so they accumulate across calls.
           		cStructureAttribute = "status" + nIdx.AsString();
           		this.cItemTable = this.cItemTable+"LEFT JOIN consignation_order_status_value " +
           				cStructureAttribute + " ON (tender_order.tender_id = " + cStructureAttribute +
           				".tender_id AND tender_order.agreement_id = " + cStructureAttribute + ".agreement_id" +
           				" AND tender_order.order_id = " + cStructureAttribute + ".order_id" +
           				" AND " + cStructureAttribute + ".type = '" + oResult.FieldGetStringByName("type").Replace("'", "''") + "') ";
           		// The status column uses the alias as its name and the raw, unescaped type text as
           		// its header.
           		this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute(cStructureAttribute + ".status", cStructureAttribute, oResult.FieldGetStringByName("type"), 4, 3, "C")));
           		oResult.Skip(1);
           	}
            
            oResult.Close();
        }
	}
}
