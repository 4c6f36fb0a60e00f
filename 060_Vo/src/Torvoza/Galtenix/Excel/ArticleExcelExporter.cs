/*
 * Exports articles to Excel by configuring the shared dynamic-data exporter with article tables,
 * SQL function calls and default columns. BuildItemExportAttributes reads the article function
 * structure levels and adds number, name and level id attributes for each level. It chains those
 * levels into a FROM clause joined to articles, then appends the attributes from
 * ArticleAttributeBuilder, optionally without a fixed ignore list. BuildItemTableQuery later
 * combines that FROM clause with the base class's data and where parts into a CREATE TEMP TABLE
 * statement, so it depends on the attribute pass having run first. When no level rows exist, the
 * exporter is flagged as unable to run.
 */
using System;
using Vulcan;
using VO           = Vulcan;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Classes.Excel;
using Library;
using VulcanRTFuncs;
using Torvoza.Galtenix.Library;
using Languages;
using System.Windows.Forms;
using Vo.Library;

namespace Torvoza.Galtenix.Excel
{
	using Language = Languages.Language;
	/// <summary>
	/// Exporter class for articles.
	/// </summary>
	public class ArticleExcelExporter : DynamicDataExcelExporter
	{
		/// <summary>
		/// The level column names, a number and a name column for each level.
		/// </summary>
		public System.String[] LEVEL_COLUMNS;

        /// <summary>
        /// Whether the ignored attributes are left out of the export.
        /// </summary>
        private System.Boolean lIgnoreSomeAttributes;

        /// <summary>
        /// The select names of the attributes that may be left out of the export.
        /// </summary>
        private VO.__Array aIgnoredAttributes;

        /// <summary>
        /// The deafult included columns.
        /// </summary>
        private string[] DEFAULT_INCLUDED_COLUMNS = new string[] { "article_func_no", "article.name", "article.price", "article.responsibility", "article.budget_group", "bip" };

		/// <summary>
        /// Konstruktor.
		/// </summary>
		public ArticleExcelExporter(Project oProject, IExcelWrapper oExcel) : base(oProject, oExcel, oProject.ArticleTypeWindowCache)
		{
            // Table and query settings read by the base exporter; the flat dynamic-GUI queries
            // carry ? placeholders for later binding, and the prefix "a" matches the alias passed
            // to create_flat_temp_table.
            this.cItemPrimaryKey              = "article_id";
            this.cItemTable                   = "article USING (article_id) LEFT JOIN article_tender_structure ts ON (ts.level_id=article.tender_id)";
            this.cQueryCreateFlatDynGUI       = "SELECT create_flat_temp_table(?, 'article_field', 'a')";
            this.cQueryFillDynGuiFunc         = "fill_flat_article_temp_table(id, ?, ?) ";
            this.cTablePrefix                 = "a";
            this.aDynDataIndexColumnNames     = new VO.__Array(new string[]{ "id" });
            this.cDynDataGroupName            = Language.GetLang("LANG_ARTICLE_SPECIFICATION");
            this.cItemColumnModuleName        = Language.GetLang("LANG_ARTICLE");
            this.cTitle                       = Languages.Language.GetLang("LANG_ARTICLES");
            this.aOrderKeys                   = new VO.__Array(new string[]{"article_func_no"});
            this.oExporterType                = ExporterType.ARTICLE_EXCEL_EXPORTER;
            
            // Select names dropped from the builder's attributes, but only when
            // IgnoreSomeAttributes was set to true before BuildItemExportAttributes ran; matching
            // is by exact string equality.
            aIgnoredAttributes                = new VO.__Array(new string[]{
                "ao_gross",
                "ao_net",
                "ao_gross_price",
                "ao_net_price",
                "ao_existing_quantity"
            });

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
        public sealed override void BuildItemTableQuery(System.String cTmpItemTableName, ExportConfiguration oConfig)
        {        
            System.String cWhereClause          = "";
            System.String cDataQuery            = "";
            System.Int32  idx                   = 0;
            System.Int32  nLen                  = 0;
                
            // Starts each call from an empty parameter list; BuildItemWhereClause receives this
            // same array, so the rewrite loop below sees exactly the parameters of the current
            // where clause.
            this.aItemTableQueryParams          = new VO.__Array(new VO.__Usual[0]);
            // Takes the FROM/JOIN clause that BuildItemExportAttributes stores, which must have
            // run first for the level joins to be present.
            this.cFromAndJoinClause             = this.cStaticFromAndJoinClause;

            cDataQuery                          = BuildItemDataQuery(oConfig);
            cWhereClause                        = BuildItemWhereClause(oConfig, aItemTableQueryParams);

            nLen = (int)this.aItemTableQueryParams.ALen();

            // Replaces two marker strings among the where-clause parameters with fixed article
            // settings: "article-occurence-type" becomes "all-only-room" and
            // "article-occurence-restriction" becomes the integer 1, while every other parameter
            // passes unchanged; the VO-style loop counts from 1, hence idx-1.
            for(idx = 1; idx <= nLen; idx++)
            {
                if(this.aItemTableQueryParams[idx-1].IsString)
                {
                    if(this.aItemTableQueryParams[idx-1] == "article-occurence-type")
                    {
                        this.aItemTableQueryParams[idx-1] = "all-only-room";
                    }
                    else if (this.aItemTableQueryParams[idx-1] == "article-occurence-restriction")
                    {
                        this.aItemTableQueryParams[idx-1] = 1;
                    }
                }
            }

            // The FROM clause begins with the structure alias sa1, so sa1.parent IS NULL roots the
            // join chain at top-level structure rows.
            this.cItemTableQuery = "CREATE TEMP TABLE " + cTmpItemTableName + " AS SELECT " + cDataQuery + this.cFromAndJoinClause + " WHERE sa1.parent IS NULL ";
            
            if(this.lItemWhereClause)
            {
                this.cItemTableQuery += " AND " + cWhereClause;
            }

            // Stores the finished statement and its parameter array in the get-part fields, which
            // the base class reads.
            this.cCreateItemTableQueryGetPart   = this.cItemTableQuery;
            this.aCreateItemTableParamsGetPart  = this.aItemTableQueryParams;
        }

        /// <summary>
        /// The deafult included columns.
        /// </summary>
        public sealed override string[] DefaultIncludedColumns
        {
            get { return this.DEFAULT_INCLUDED_COLUMNS; }
        }

        /// <summary>
        /// Write-only switch; it takes effect only if it is set before BuildItemExportAttributes
        /// runs.
        /// </summary>
        public bool IgnoreSomeAttributes
        {
            set { this.lIgnoreSomeAttributes = value; }
        }

        /// <summary>
        /// Method that builds the attributes.
        /// </summary>
        protected override sealed void BuildItemExportAttributes()
        {
            ArticleAttributeBuilder oBuilder;
            
            VO.__Array aExportAttributes; //  hold all export attributes
            System.String cStructureCreateSQL= "";
            System.String cJoinExpression    = "";
            System.String cIdAttributeName   = "";
            System.String cNoAttributeName   = "";
            System.String cNoSelectName      = "";
            System.String cNameAttributeName = "";
            System.String cAttributeSelectName = "";
            System.String cSubunitColumn     = "";
            SQLQuery      oResult            = null;
            System.Int32  nLevelIdx          = 0;
            System.Int32  nOriginalLevelIdx  = 0;
            System.Int32  idx                = 0;
            System.Boolean lLevelsFound      = false;
            
            oBuilder = new ArticleAttributeBuilder(this.oProject);

            // Rebuilt from scratch on each call: the level attributes go first and the builder
            // attributes are appended at the end.
            this.aItemAttributes = new VO.__Array(new VO.__Usual[0]);
            
            // One row per structure level, ordered by no, so the first row becomes alias sa1.
            oResult = new SQLQuery(this.oProject.Connection, "SELECT name FROM article_func_structure_name ORDER BY no", null);

            // On failure the attribute list stays empty, and LEVEL_COLUMNS, the FROM clause and
            // DEFAULT_INCLUDED_COLUMNS keep their previous values.
            if(!oResult.Success)
            {
                global::Library.Functions.DebugOutput("ArticleExcelExporter:BuildItemExportAttributes() Unable to get the level names.");
                oResult.Close();
                return;
            }

            // Two column names per level; nLevelIdx walks this array from 1, while
            // nOriginalLevelIdx numbers the saN aliases.
            this.LEVEL_COLUMNS   = new System.String[oResult.RowCount * 2];
            nLevelIdx            = 1;
            nOriginalLevelIdx    = 1;
            
            while(!oResult.EOF)
            {
                lLevelsFound                       = true;
                cIdAttributeName                   = "sa" + nOriginalLevelIdx.AsString() + "name";
                cNoAttributeName                   = "sa" + nOriginalLevelIdx.AsString() + "no";
                // The number column is selected as the text of saN.no with a single quote
                // character prepended.
                cNoSelectName                      = "E'\\''||sa" + nOriginalLevelIdx.AsString() + ".no::varchar";
                cNameAttributeName                 = "sa" + nOriginalLevelIdx.AsString() + ".name";

                // With two levels the structure becomes "article_func_structure sa1 LEFT JOIN
                // article_func_structure sa2 ON sa1.level_id=sa2.parent" and the join expression
                // becomes "article.level_id=sa1.level_id OR article.level_id=sa2.level_id", so an
                // article attaches at whichever level its level_id matches.
                if(nOriginalLevelIdx == 1)
                {
                    cStructureCreateSQL            = "article_func_structure sa" + nOriginalLevelIdx.AsString();
                }
                else
                {
                    cStructureCreateSQL            += " LEFT JOIN article_func_structure sa" + nOriginalLevelIdx.AsString() + " ON sa" + (nOriginalLevelIdx-1).AsString() + ".level_id=sa" + nOriginalLevelIdx.AsString() + ".parent";
                    cJoinExpression                += " OR ";
                }

                // Each level adds a number attribute and a name attribute, both headed with the
                // level name plus a localized suffix, and then a level id attribute with an empty
                // header.
                this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute(cNoSelectName, cIdAttributeName, oResult.FieldGetStringByName("name") + " (" + Language.GetLang("LANG_NO") + ")", 3, 1, "C")));
                this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute(cNameAttributeName, cNoAttributeName, oResult.FieldGetStringByName("name") + " (" + Language.GetLang("LANG_NAME") + ")", 3, 1, "C")));
                this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute("sa" + nOriginalLevelIdx.AsString() + ".level_id", "sa" + nOriginalLevelIdx.AsString() + "level_id", "", 2, 1, "C")));

                //
                // Adding the parent article number for each level
                //
                cSubunitColumn = "CASE WHEN article.parent_id IS NOT NULL THEN (SELECT article_pa.article_func_no FROM article article_pa WHERE article_pa.article_id = article.parent_id) ELSE '' END";
                // Yields the parent article's article_func_no, or an empty string when the article
                // has no parent; it is added on every pass of the loop.
                this.aItemAttributes.AAdd(__Usual.op_Implicit(new ExportAttribute(cSubunitColumn, "parent_article_number", Language.GetLang("LANG_PARENT_ARTICLE_NUMBER"), 4, 3, "C")));

                cJoinExpression    += "article.level_id=sa" + nOriginalLevelIdx.AsString() + ".level_id";
                this.aLevels.AAdd("sa" + nOriginalLevelIdx.AsString() + ".level_id");
                                
                // Fills LEVEL_COLUMNS with saNno then saNname, for example {sa1no, sa1name, sa2no,
                // sa2name} for two levels.
                this.LEVEL_COLUMNS[nLevelIdx-1] = cNoAttributeName;
                nLevelIdx++;
                
                this.LEVEL_COLUMNS[nLevelIdx-1] = cIdAttributeName;
                nLevelIdx++;

                nOriginalLevelIdx++;
                oResult.Skip(1);
            }
            
            oResult.Close();

            // Prepends the level columns to the defaults: with two levels aColumns has 4 + 6 = 10
            // entries, and the defaults start at index 4 (nLevelIdx-1). The field is overwritten,
            // so each further call puts another set of level columns in front of the already
            // extended list.
            System.String[] aColumns        = new System.String[this.LEVEL_COLUMNS.Length + this.DEFAULT_INCLUDED_COLUMNS.Length];
            
            System.Array.Copy(this.LEVEL_COLUMNS, aColumns, this.LEVEL_COLUMNS.Length);
            System.Array.Copy(this.DEFAULT_INCLUDED_COLUMNS, 0, aColumns, nLevelIdx-1, this.DEFAULT_INCLUDED_COLUMNS.Length);
                        
            this.DEFAULT_INCLUDED_COLUMNS    = aColumns;
            
            if(lLevelsFound)
            {
                // The builder's select columns are followed by the id and article_id columns and
                // then this FROM clause, which also left-joins nkkn_group on the article's
                // nkkn_group code.
                this.cStaticFromAndJoinClause = ", article.article_id as id, article.article_id FROM " + cStructureCreateSQL + " JOIN article ON (" + cJoinExpression + ") " +
                    " LEFT JOIN nkkn_group n ON article.nkkn_group=n.code ";
            }
            else
            {
                // Without levels no FROM clause is formed, so the exporter is marked as unable to
                // run; the builder attributes are still appended below.
                this.lExporterCanNotRun = true;
            }

            aExportAttributes   = oBuilder.ExportAttributes();

            if(this.lIgnoreSomeAttributes)
            {
                // Removes ignored attributes in place: ADel shifts later entries left, ASize trims
                // the freed last slot and idx-- revisits the same position, so consecutive ignored
                // entries are all caught; ALen is re-read on every pass.
                for(idx = 1; idx <= aExportAttributes.ALen(); idx++)
                {
                    cAttributeSelectName = ((ExportAttribute)__Usual.ToObject(aExportAttributes[idx-1])).SelectName;
                    
                    if(aIgnoredAttributes.AScan(cName => cName == cAttributeSelectName) > 0)
                    {
                        aExportAttributes.ADel((System.UInt32)idx);
                        aExportAttributes.ASize(aExportAttributes.ALen() - 1);
                        idx--;
                    }
                }
            }

            // The builder attributes follow all per-level attributes in the final list.
            global::Library.Functions.AAppend(this.aItemAttributes, aExportAttributes);
        }
    }
}
