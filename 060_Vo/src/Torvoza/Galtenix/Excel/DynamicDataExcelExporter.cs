/*
 * Exports project items to an Excel sheet, with extra columns that come from a dynamic data cache,
 * by building a chain of PostgreSQL-style temporary tables and then reading the last one into the
 * workbook. PerformExport fixes the order of steps. First it builds the attributes and options.
 * Then the subclass supplies the item query through BuildItemTableQuery and CreateItemTable runs
 * it. CreateDynDataTable then fills a flat dynamic data table in pages of ids, and
 * CreateCombinedTempTable joins both tables under the optional specification filter. The columns,
 * specification clause, flags and item queries are held in fields shared by these steps.
 * CleanUpAfterExport resets the per-export part of that state.
 */
namespace Torvoza.Galtenix.Excel
{
	using Language = Languages.Language;
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Collections.ObjectModel;

    using Domain.DynGui;
    using Frontend.Controls.WPF.GridListView;
    using Integration.Concepts;
    using Integration.Office;
    using Languages;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Classes.Excel;
    using Vo.Library;
    using Vulcan;
    using global::Library;

    #endregion

    /// <summary>
    /// Abstract exporter base: a subclass fills the item table query fields and the default column
    /// list, and this class adds the dynamic data columns and tables around them.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public abstract class DynamicDataExcelExporter
        : ExcelExporter
    {
        #region Fields

        #region Dynamic Data Fields

        /// <summary>
        /// Source of the dynamic attributes; if it is empty at construction, the dynamic attributes
        /// are treated as already built and are never created.
        /// </summary>
        private WindowCache oDynDataCache;
        /// <summary>
        /// DynamicExportAttribute objects read with a zero-based index inside loops that count from
        /// one.
        /// </summary>
        protected __Array aDynDataAttributes;
        /// <summary>
        /// Set once the dynamic attributes exist; CleanUpAfterExport does not clear it, so they are
        /// built at most once per instance.
        /// </summary>
        protected bool lDynDataAttributesBuilt;
        /// <summary>
        /// When not empty, becomes the leading part of each dynamic attribute's GroupName, followed
        /// by ": ".
        /// </summary>
        protected string cDynDataGroupName;

        /// <summary>
        /// Set when a "Specification" option is found; it forces creation of the flat dynamic table
        /// and its join even when no dynamic column is selected.
        /// </summary>
        protected bool   lDynDataRestriction;
        /// <summary>
        /// Text appended verbatim after the id filter of the fill query; no parameters are bound
        /// for it.
        /// </summary>
        protected string cDynRestriction;

        /// <summary>
        /// Set when at least one dynamic attribute is included; together with lDynDataRestriction
        /// it decides whether the flat table is built and joined.
        /// </summary>
        protected bool lIncludeDynData;

        /// <summary>
        /// Chooses between CREATE UNIQUE INDEX and CREATE INDEX for each column in
        /// aDynDataIndexColumnNames.
        /// </summary>
        protected bool lCreateUniqueIndexOnDynDataTable;

        /// <summary>
        /// Controls the unique index on the id column of the item temp table.
        /// </summary>
        protected bool lCreateIndexOnTempTable;

        /// <summary>
        /// One index is created on the flat dynamic table for each entry, in array order.
        /// </summary>
        protected __Array aDynDataIndexColumnNames;

        /// <summary>
        /// Run with the flat table name as its only parameter to create that table.
        /// </summary>
        protected string cQueryCreateFlatDynGUI;
        /// <summary>
        /// Select-list expression of the paged fill query; it is followed by FROM, so its
        /// placeholders are bound before the LIMIT and OFFSET ones.
        /// </summary>
        protected string cQueryFillDynGuiFunc;

        #endregion

        /// <summary>
        /// Parameters bound to the combined table query; they must line up with the placeholders in
        /// cSpecificationWhereClause.
        /// </summary>
        private __Array aSpecificationParams;

        #region Item Table

        /// <summary>
        /// Filled as a side effect of CreateCombinedTempTable and handed to GetData for the final
        /// read.
        /// </summary>
        protected string cResultOrderClause;
        /// <summary>
        /// Alias prefix passed to DynamicExportAttributeBuilder when the dynamic attributes are
        /// built.
        /// </summary>
        protected string cTablePrefix;
        /// <summary>
        /// Taken verbatim from the "Specification" option value and placed after WHERE in the
        /// combined table query.
        /// </summary>
        private string cSpecificationWhereClause;
        /// <summary>
        /// Join condition between the flat dynamic table (alias d) and the item temp table (alias
        /// s) in the combined query.
        /// </summary>
        protected string cCombinedTmpTableJoinClause;

        /// <summary>
        /// Statement CreateItemTable runs; its placeholders take the build-part parameters first
        /// and then the get-part parameters.
        /// </summary>
        protected string cCreateItemTableQueryGetPart;
        protected __Array aCreateItemTableParamsGetPart;

        protected string cCreateItemTableQueryBuildPart;
        protected __Array aCreateItemTableParamsBuildPart;

        /// <summary>
        /// Column expressions; each level option adds one OR condition per entry here.
        /// </summary>
        protected __Array aLevels;

        /// <summary>
        /// Added right after " JOIN " with nothing following, so any join condition has to be part
        /// of this string.
        /// </summary>
        protected string cItemTable;
        protected string cItemPrimaryKey;

        protected string cItemTableQuery;

        /// <summary>
        /// BuildItemDataQuery appends one LEFT JOIN here for each distinct extra table it meets.
        /// </summary>
        protected string cFromAndJoinClause;
        protected string cStaticFromAndJoinClause;

        /// <summary>
        /// True when the last BuildItemWhereClause call produced a non-empty filter.
        /// </summary>
        protected bool lItemWhereClause;
        /// <summary>
        /// Parameters handed to GetFromLeftJoinClause so the join clauses can add their bound
        /// values.
        /// </summary>
        protected __Array aItemTableQueryParams;

        #endregion

        #endregion

        #region Constructor

        public DynamicDataExcelExporter(Project oProject, IExcelWrapper oExcel, WindowCache oDynDataCache)
                : base(oProject, oExcel)
        {
            // Empty strings and empty arrays let later steps test with Empty and concatenate
            // without null checks.
            cDynDataGroupName = "";
            cDynRestriction = string.Empty;
            lCreateUniqueIndexOnDynDataTable = true;
            lCreateIndexOnTempTable = true;
            cQueryCreateFlatDynGUI = "";
            cQueryFillDynGuiFunc = "";
            cResultOrderClause = "";
            cTablePrefix = "f";
            cSpecificationWhereClause = "";
            // The aliases d and s match the ones CreateCombinedTempTable gives the flat table and
            // the item table.
            cCombinedTmpTableJoinClause = "(d.id=s.id)";
            cCreateItemTableQueryGetPart = "";
            aCreateItemTableParamsGetPart = new __Array( new __Usual[0] );
            cCreateItemTableQueryBuildPart = "";
            aCreateItemTableParamsBuildPart = new __Array( new __Usual[0] );
            aLevels = new __Array( new __Usual[0] );
            cItemTable = "";
            cItemPrimaryKey = "";
            cItemTableQuery = "";
            cFromAndJoinClause = "";
            cStaticFromAndJoinClause = "";

            this.oDynDataCache = oDynDataCache;

            // The Empty test on the cache sets the "built" flag, so BuildExportAttributes skips
            // the dynamic part when no cache was supplied.
            lDynDataAttributesBuilt = VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oDynDataCache));

            this.aSpecificationParams = new __Array(new __Usual[0]);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Reports whether the current export is filtered by a specification; cleared again by
        /// CleanUpAfterExport.
        /// </summary>
        public bool DynDataRestriction
        {
            get
            {
                bool lFunctionReturnValue = false;
                lFunctionReturnValue = lDynDataRestriction;
                return lFunctionReturnValue;
            }
        }

        /// <summary>
        /// Reports whether any dynamic column is selected for the current export; only
        /// CheckIfIncludeDynData sets it.
        /// </summary>
        public bool IncludeDynData
        {
            get
            {
                bool lFunctionReturnValue = false;
                lFunctionReturnValue = lIncludeDynData;
                return lFunctionReturnValue;
            }
        }

        /// <summary>
        /// Adds one column for each included dynamic attribute to the base count; for example, a
        /// base count of 5 with three dynamic attributes, two of them included, gives 7.
        /// </summary>
        public sealed override int ExportColumnCount
        {
            get
            {
                int lFunctionReturnValue = default( int );
                int nBaseColumns;
                int i;
                int nLast;

                ExportAttribute oAttribute;

                nBaseColumns = base.ExportColumnCount;

                // Before the dynamic attributes are built, or when there are none, only the base
                // count is returned.
                if( VulcanRTFuncs.Functions.Empty( (__Usual)aDynDataAttributes ) )
                {
                    lFunctionReturnValue = nBaseColumns;
                    return lFunctionReturnValue;
                }

                nLast = aDynDataAttributes.Count;
                for( i = 1; i <= nLast; i++ )
                {
                    oAttribute = (ExportAttribute)__Usual.ToObject( aDynDataAttributes[i - 1] );

                    if( oAttribute.IsIncluded )
                    {
                        nBaseColumns = nBaseColumns + 1;
                    }
                }

                lFunctionReturnValue = nBaseColumns;

                return lFunctionReturnValue;
            }

        }

        /// <summary>
        /// Exposes the raw specification filter text chosen from the export options.
        /// </summary>
        public string SpecificationWhereClause
        {
            get
            {
                string cFunctionReturnValue = "";
                cFunctionReturnValue = cSpecificationWhereClause;
                return cFunctionReturnValue;
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Builds the final temp table as "CREATE TEMP TABLE name AS SELECT ... FROM item s",
        /// adding an optional JOIN to cItemTable, an optional LEFT JOIN to the flat table d and an
        /// optional WHERE. It returns false if the statement fails.
        /// </summary>
        private bool CreateCombinedTempTable( ExportConfiguration oConfig,
                                              string         cItemTmpTable,
                                              string         cItemDynFlatTable,
                                              string         cTempDataToExcelTable )
        {
            bool lFunctionReturnValue = false;
            var dbConnection = oProject.Connection;

            string cSelect;
            string cFrom;
            string cWhere;
            string cCreate;

            SQLQuery oQuery;
            __Array aSQLParams;

            cSelect = "";
            cFrom = "";
            cWhere = "";
            cCreate = "";

            // The specification parameters are bound here, so they must match the placeholders in
            // the WHERE text and in any other part of this statement.
            aSQLParams = this.aSpecificationParams;

            // The configured columns come first and the order key columns after them, so the
            // ordering built below can refer to them in the combined table.
            cSelect = "SELECT " + oConfig.BuildSelectClause() + BuildOrderKeysSelectClause();

            cFrom = " FROM " + cItemTmpTable + " s ";

            // The empty branch leaves the FROM clause as the item table alone when no extra table
            // is configured.
            if( VulcanRTFuncs.Functions.Empty( (__Usual)cItemTable ) )
            {
            }
            else
            {
                cFrom += " JOIN " + cItemTable;
            }

            // A LEFT JOIN keeps items that have no row in the flat dynamic table, with null
            // dynamic columns. A specification also sets lDynDataRestriction, so the d alias
            // exists whenever a WHERE is added.
            if( lIncludeDynData || lDynDataRestriction )
            {
                cFrom += " LEFT JOIN " + cItemDynFlatTable + " d ON " + cCombinedTmpTableJoinClause;
            }

            if( VulcanRTFuncs.Functions.Empty( (__Usual)cSpecificationWhereClause ) )
            {
            }
            else
            {
                cWhere = " WHERE " + cSpecificationWhereClause;
            }

            // Build the order by clause
            cResultOrderClause = BuildResultOrderClause(oConfig);

            cCreate = "CREATE TEMP TABLE " + cTempDataToExcelTable + " AS " +
                      cSelect + cFrom + cWhere;

            oQuery = new SQLQuery( dbConnection, cCreate, aSQLParams, false );

            if( !oQuery.Success )
            {
                global::Library.Functions.DebugOutput( "DynamicDataExcelExporter:CreateCombinedTempTable() " +
                                                       "Unable to create combined tmp table" );

                oQuery.Close();

                return lFunctionReturnValue;
            }

            // The table is recorded in aTmpTables only after it has been created.
            VulcanRTFuncs.Functions.AAdd( aTmpTables, cTempDataToExcelTable );

            oQuery.Close();

            lFunctionReturnValue = true;
            return lFunctionReturnValue;
        }

        /// <summary>
        /// Exposes whether the last BuildItemWhereClause call produced any condition.
        /// </summary>
        public bool ItemWhereClause
        {
            get
            {
                bool lFunctionReturnValue = false;
                lFunctionReturnValue = lItemWhereClause;
                return lFunctionReturnValue;
            }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Runs the item table statement prepared by BuildItemTableQuery, records the given name in
        /// aTmpTables and, if enabled, adds a unique index on its id column. It returns false on
        /// the first failing statement.
        /// </summary>
        public virtual bool CreateItemTable( string cTmpFuncStructureTableName )
        {
            bool lFunctionReturnValue = false;

            SQLQuery oTmpFuncStructureQuery;
            __Array aParams;

            string cIndex;
            var oConnection = oProject.Connection;

            // ArrayMerge puts the build-part parameters ahead of the get-part parameters, and the
            // placeholder order in the statement must follow that.
            oTmpFuncStructureQuery = new SQLQuery( oConnection, cCreateItemTableQueryGetPart,
                                                   global::Library.Functions.ArrayMerge( aCreateItemTableParamsBuildPart,
                                                                                         aCreateItemTableParamsGetPart ) );

            if( !oTmpFuncStructureQuery.Success )
            {
                global::Library.Functions.DebugOutput( "DynamicDataExcelExporter:CreateItemTable() " +
                                                       "Unable to create tmp flat func structure table - aborting" );
                oTmpFuncStructureQuery.Close();
                return lFunctionReturnValue;
            }

            oTmpFuncStructureQuery.Close();

            // The name is recorded as soon as the create statement succeeds, before the index
            // step, so it is tracked even if indexing fails.
            VulcanRTFuncs.Functions.AAdd( aTmpTables, cTmpFuncStructureTableName );

            if( lCreateIndexOnTempTable )
            {
                aParams = new __Array( new __Usual[0] );

                // The index is named after the table plus "Index". The UNIQUE constraint fails if
                // the item statement produced duplicate ids.
                cIndex = "CREATE UNIQUE INDEX " + cTmpFuncStructureTableName + "Index ON " +
                         cTmpFuncStructureTableName + "(id)";

                oTmpFuncStructureQuery = new SQLQuery( oConnection, cIndex, aParams );

                if( !oTmpFuncStructureQuery.Success )
                {
                    global::Library.Functions.DebugOutput(
                                                          "DynamicDataExcelExporter:CreateItemTable() " +
                                                          "Unable to create index on tmp flat func structure table - aborting" );
                    oTmpFuncStructureQuery.Close();
                    return lFunctionReturnValue;
                }

                oTmpFuncStructureQuery.Close();
            }

            lFunctionReturnValue = true;
            return lFunctionReturnValue;
        }

        /// <summary>
        /// Exposes the parameter array bound to the combined table query.
        /// </summary>
        public __Array SpecificationParams
        {
            get
            {
                __Array lFunctionReturnValue = default( __Array );
                lFunctionReturnValue = aSpecificationParams;
                return lFunctionReturnValue;
            }
        }

        /// <summary>
        /// The base attributes are always rebuilt. The dynamic ones are added once, and only in
        /// that same call are the item attributes set to the subclass defaults.
        /// </summary>
        public sealed override void BuildExportAttributes()
        {
            base.BuildExportAttributes();

            if( !lDynDataAttributesBuilt )
            {
                BuildDynDataExportAttributes();
                
                lDynDataAttributesBuilt = true;

                // When no cache was given, the constructor has already set the built flag, so this
                // configuration step is not reached from here.
                ConfigureExportAttributes( aItemAttributes, DefaultIncludedColumns );
            }
        }

        /// <summary>
        /// Scans the options of this exporter type for the first "Specification" entry and takes
        /// its value as the filter text. With no options, nothing changes.
        /// </summary>
        public void BuildSpecificationParams( ExportConfiguration oConfig )
        {
            int i;
            int nLast;

            IList<ExportOption> aOptions = oConfig.ExportOptions;
            ExportOption oOption;

            if( aOptions.Count == 0 )
            {
                return;
            }

            nLast = aOptions.Count - 1;
            for( i = 0; i <= nLast; i++ )
            {
                oOption = aOptions[i];

                // Options are shared by several exporters, so only those tagged with this exporter
                // type count.
                if( oOption.ExporterType != oExporterType )
                {
                    continue;
                }

                switch( oOption.Label )
                {
                    case "Specification":
                        {
                            lDynDataRestriction = true;

                            cSpecificationWhereClause = (string)oOption.Value;

                            // The first matching specification wins, and any later ones are
                            // ignored.
                            return;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Sets lIncludeDynData when any dynamic attribute is included. It never sets it back to
        /// false, which is left to CleanUpAfterExport.
        /// </summary>
        public void CheckIfIncludeDynData()
        {
            int i;
            int nLast;

            DynamicExportAttribute oAttribute;

            if( VulcanRTFuncs.Functions.Empty( (__Usual)aDynDataAttributes ) )
            {
                return;
            }

            nLast = aDynDataAttributes.Count;
            for( i = 1; i <= nLast; i++ )
            {
                oAttribute = (DynamicExportAttribute)__Usual.ToObject( aDynDataAttributes[i - 1] );

                if( oAttribute.IsIncluded )
                {
                    lIncludeDynData = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Resets the per-export flags, the filter and its parameters after the base cleanup. The
        /// built dynamic attributes stay for the next export.
        /// </summary>
        public sealed override void CleanUpAfterExport()
        {
            base.CleanUpAfterExport();

            lDynDataRestriction = false;
            lIncludeDynData = false;
            cSpecificationWhereClause = "";
            this.aSpecificationParams = new __Array(new __Usual[0]);
        }

        /// <summary>
        /// Creates the flat dynamic data table, fills it in pages of 200 item ids in id order and
        /// then creates the configured indexes. It returns false at the first failing statement.
        /// </summary>
        public bool CreateDynDataTable(string cTempItemTable, string cTempDynDataFlatTable)
        {
            bool lFunctionReturnValue = false;
            string cQuery;
            string cIndex;

            SQLQuery oQuery;
            int nItemCount;

            int nLimit;
            int nOffset;
            var dbConnection = oProject.Connection;

            cIndex = "";

            // Despite their names, nOffset is the page size bound to LIMIT and nLimit is the
            // running start position bound to OFFSET.
            nLimit = 0;
            nOffset = 200;


            // The flat table name is passed as a bound parameter, so cQueryCreateFlatDynGUI
            // decides how it uses it.
            oQuery = new SQLQuery( dbConnection,
                                   cQueryCreateFlatDynGUI,
                                   new __Array( new __Usual[] { cTempDynDataFlatTable } ) );

            if( !oQuery.Success )
            {
                global::Library.Functions.DebugOutput( "ERROR: Unable to create dyn data tmp table" );
                oQuery.Close();
                return lFunctionReturnValue;
            }

            oQuery.Close();

            VulcanRTFuncs.Functions.AAdd( aTmpTables, cTempDynDataFlatTable );

            // The item count only bounds the paging loop below.
            cQuery = "SELECT count(*) FROM " + cTempItemTable;

            oQuery = new SQLQuery( dbConnection, cQuery, new __Array( new __Usual[0] ) );

            if( !oQuery.Success )
            {
                global::Library.Functions.DebugOutput( "ERROR: Unable to find out how many rooms " +
                                                       "to fill in dyn data tmp table" );
                oQuery.Close();
                return lFunctionReturnValue;
            }

            // The count comes from the first column of the single result row.
            nItemCount = global::Library.Functions.FromDBToInt( oQuery.FieldGet( 1 ) );
            oQuery.Close();

            // The first two values go to the placeholders of cQueryFillDynGuiFunc; the last two go
            // to LIMIT and OFFSET, and the fourth is rewritten before each page.
            __Array aLoopParams = new __Array( new __Usual[] { cTempDynDataFlatTable,
                                                               false, nOffset, nLimit } );

            // The fill expression runs once per item row whose id falls in the current page, and
            // cDynRestriction can narrow those rows further.
            cQuery = "SELECT " +  cQueryFillDynGuiFunc +
                                      " FROM " + cTempItemTable +
                                      " WHERE id IN (SELECT id FROM " + cTempItemTable + " ORDER BY id LIMIT ? OFFSET ?) " + 
                                      cDynRestriction;

            // With 450 items the pages start at 0, 200 and 400, and the loop stops when the start
            // reaches 600. With 0 items one empty page still runs, because 0 is not greater than
            // 0.
            nLimit = 0;
            while( true )
            { // Loop until found no more rooms           
                // If the nOffset is positive we need to check if we should exit the loop when the nLimit is bigger than 
                // nItemcount, if the nOffset is negative we need to check if we should exit if the nLimit is less than the nItemCount
                if( nOffset >= 0 ? nLimit > nItemCount : nLimit < nItemCount )
                {
                    // With the fixed positive step only the first test applies; the other one is
                    // used only for a negative step.
                    break;
                }

                // Element 3 is the OFFSET value; the LIMIT stays 200 for every page.
                aLoopParams[3] = nLimit;

                oQuery = new SQLQuery( dbConnection, cQuery, aLoopParams, false );

                if( !oQuery.Success )
                {
                    global::Library.Functions.DebugOutput( "ERROR: Unable to fill dyn data tmp table" );
                    oQuery.Close();
                    return lFunctionReturnValue;
                }

                oQuery.Close();

                // The start position moves forward by one page.
                nLimit += nOffset;
            }
            
            // Indexes are built after filling, one per listed column, each named after the table
            // plus "Index" plus its position in the list.
            if (!VulcanRTFuncs.Functions.Empty((__Usual)aDynDataIndexColumnNames))
            {
              for (int i = 1; i <= (int) VulcanRTFuncs.Functions.ALen(aDynDataIndexColumnNames); i = i + 1)
              {
                // With the unique flag on, the statement fails if the fill produced repeated
                // values in the indexed column.
                if (lCreateUniqueIndexOnDynDataTable)
                  cIndex = (string) ((__Usual) ("CREATE UNIQUE INDEX " + cTempDynDataFlatTable + "Index" + VulcanRTFuncs.Functions.AsString( i ) + " ON " + cTempDynDataFlatTable + "(") + aDynDataIndexColumnNames.__GetElement(i - 1) + (__Usual) ")");
                else
                  cIndex = (string) ((__Usual) ("CREATE INDEX " + cTempDynDataFlatTable + "Index" + VulcanRTFuncs.Functions.AsString( i ) + " ON " + cTempDynDataFlatTable + "(") + aDynDataIndexColumnNames.__GetElement(i - 1) + (__Usual) ")");

                oQuery = new SQLQuery( dbConnection, cIndex, new __Array( new __Usual[0] ) );
                
                if( !oQuery.Success )
                {
                    global::Library.Functions.DebugOutput(
                                                          "DynamicDataExcelExporter:CreateItemTable() " +
                                                          "Unable to create index on tmp dynamic data table - aborting" );
                    oQuery.Close();
                    return lFunctionReturnValue;
                }

                oQuery.Close();
              }
            }
            
            lFunctionReturnValue = true;
            return lFunctionReturnValue;
        }

        /// <summary>
        /// Turns each included column key into an export column in the configured order, silently
        /// skipping keys missing from the dictionary. Dynamic attributes take the dynamic GUI path,
        /// and all others go through the item column module name.
        /// </summary>
        public virtual void CreateExportColumns(ExportConfiguration oConfig, Dictionary<string, ExportAttribute> oDictionary)
        {
            int i;
            int nLast;
            string cChoice;

            nLast = oConfig.IncludedColumns.Length;
            for( i = 1; i <= nLast; i++ )
            {
                cChoice = oConfig.IncludedColumns[i - 1];

                if( !oDictionary.ContainsKey( cChoice ) )
                {
                    continue;
                }

                ExportAttribute oAttribute;
                oAttribute = oDictionary[cChoice];

                // The runtime check compares against the class name in capitals; a
                // DynamicExportAttribute is routed to the dynamic column builder.
                if( VulcanRTFuncs.Functions.IsInstanceOfUsual( __Usual.op_Implicit(oAttribute), "DYNAMICEXPORTATTRIBUTE" ) )
                {
                    oConfig.CreateExportColumnDynGUI((DynamicExportAttribute)oAttribute);
                }
                else
                {
                    oConfig.CreateExportColumnAttribute(oAttribute, cItemColumnModuleName);
                }
            }
        }

        /// <summary>
        /// After the base entries, adds every dynamic attribute to the dictionary under its
        /// SelectName and then to the collection, so dynamic entries always come after the base
        /// ones.
        /// </summary>
        public sealed override void FillExportAttributeCollectionAndDictionary( ObservableCollection<IGridAttributeDefinition> oCollection,
                                                                     Dictionary<string, ExportAttribute> oDictionary)
        {
            base.FillExportAttributeCollectionAndDictionary(oCollection, oDictionary);

            // Without dynamic attributes, only the base entries are added.
            if( VulcanRTFuncs.Functions.Empty( (__Usual)aDynDataAttributes ) )
            {
                return;
            }
            
            int i;
            int nLast;

            DynamicExportAttribute oAttribute;

            ObservableCollection<IGridAttributeDefinition> oExtra = new ObservableCollection<IGridAttributeDefinition>();

            nLast = aDynDataAttributes.Count;
            for( i = 1; i <= nLast; i++ )
            {
                oAttribute = (DynamicExportAttribute)__Usual.ToObject( aDynDataAttributes[i - 1] );

                // With a group name set, GroupName is replaced by "name: ". Otherwise the label
                // below is appended to whatever GroupName already holds.
                if ( !VulcanRTFuncs.Functions.Empty( (__Usual)cDynDataGroupName ) )
                {
                  oAttribute.GroupName = cDynDataGroupName + ": ";
                }
                
                // The label comes from the DynDataCache stored in the flag of the attribute's
                // field group; for example, group name "Dyn" and label "Fire" give "Dyn: Fire".
                oAttribute.GroupName += ((DynDataCache)oAttribute.FieldCache.GroupElement.Group.Flag).Label;
                                
                oExtra.Add( oAttribute );

                // Dictionary.Add throws when two attributes share a SelectName, including one
                // already added by the base class.
                oDictionary.Add( oAttribute.SelectName, oAttribute );
            }

            // The collection is filled from the temporary list only after every dictionary insert
            // has succeeded.
            nLast = oExtra.Count - 1;
            for( i = 0; i <= nLast; i++ )
            {
                oCollection.Add( oExtra[i] );
            }
        }

        /// <summary>
        /// Joins the SelectAs text of the chosen item attributes with ", " and, as it goes, appends
        /// a LEFT JOIN to cFromAndJoinClause for each distinct extra table. It returns only the
        /// select list.
        /// </summary>
        protected string BuildItemDataQuery( ExportConfiguration oConfig )
        {
            string lFunctionReturnValue = "";

            int i;
            int nLast;

            string cQuery;

            ExportAttribute oAttribute;
            ExportAttributeExtra oExtra;

            bool lCommaNeeded;

            Dictionary<string, string> oTmpAndJoin = new Dictionary<string, string>();

            cQuery = "";

            // ALen gives a one-based count, and each element is read at i - 1.
            nLast = (int)VulcanRTFuncs.Functions.ALen( aItemAttributes );

            for( i = 1; i <= nLast; i++ )
            {
                oAttribute = (ExportAttribute)__Usual.ToObject( aItemAttributes[i - 1] );

                // A separator is needed only when something is already in the list; for example,
                // "a.id" followed by "b.x" gives "a.id, b.x".
                lCommaNeeded = cQuery.Length != 0;

                // Mandatory internal columns are always selected, whether included or not, and
                // never add joins.
                if( oAttribute.IncludeOption == ListViewColumnIncludeOption.MANDATORY_INTERNAL )
                {
                    cQuery += ( lCommaNeeded ? ", " : "" ) + oAttribute.SelectAs;
                    continue;
                }

                // Excluded attributes and those of Type 3 add neither a column nor a join.
                if( !oAttribute.IsIncluded || oAttribute.Type == 3 )
                {
                    continue;
                }

                cQuery += ( lCommaNeeded ? ", " : "" ) + oAttribute.SelectAs;

                if( !VulcanRTFuncs.Functions.IsInstanceOfUsual( __Usual.op_Implicit(oAttribute), "EXPORTATTRIBUTEEXTRA" ) )
                {
                    continue;
                }

                oExtra = (ExportAttributeExtra)oAttribute;

                if( oExtra.TableAndJoin.Length == 0 )
                {
                    continue;
                }

                // The dictionary is used only as a set, so the same TableAndJoin text adds its
                // join once.
                if( oTmpAndJoin.ContainsKey( oExtra.TableAndJoin ) )
                {
                    continue;
                }

                oTmpAndJoin.Add( oExtra.TableAndJoin, "" );
                // The clause is appended to whatever cFromAndJoinClause already holds, and
                // GetFromLeftJoinClause receives aItemTableQueryParams for any values it binds.
                this.cFromAndJoinClause += " LEFT JOIN " + oExtra.GetFromLeftJoinClause( aItemTableQueryParams );
            }

            lFunctionReturnValue = cQuery;
            return lFunctionReturnValue;
        }

        /// <summary>
        /// Builds the item filter from the options that belong to this exporter type. Each case
        /// appends its bound values to aParams (the level cases via aLevelParams, placed first
        /// afterwards) in the order its condition text is added. The
        /// placeholders in the final string must line up with aParams, so the case order and the
        /// combination order below must stay in step.
        /// </summary>
        protected string BuildItemWhereClause( ExportConfiguration oConfig, __Array aParams )
        {
            string lFunctionReturnValue = "";
            string cQuery;
            string cConditionAppended;

            __Array aTmpLevelParams;
            // Level parameters are collected apart because their OR group is placed first in the
            // text, even when AND conditions were added earlier.
            __Array aLevelParams = new __Array(new __Usual[0]);
            __Array aConditions = new __Array(new __Usual[0]);
            // Index where this call's parameters start; entries already in aParams stay in front.
            int nParamStart = aParams.Count;

            int i;
            int nLastOption;
            int nLastLevel;

            cQuery = "";
            cConditionAppended = "";

            IList<ExportOption> aOptions = oConfig.ExportOptions;
            ExportOption oOption;

            nLastOption = aOptions.Count - 1;
            for (i = 0; i <= nLastOption; i++)
            {
                oOption = aOptions[i];

                if( oOption.ExporterType != oExporterType )
                {
                    continue;
                }

                switch( oOption.Label )
                {
                    case "RoomLevel":
                    case "ArticleLevel":
                    case "TenderLevel":
                        {
                            // All three level labels split their value on commas and test the same
                            // aLevels columns.
                            aTmpLevelParams = global::Library.Functions.SplitString( (string)oOption.Value, "," );

                            // One OR entry is added per level column, so two columns with value
                            // "1,2" give two conditions joined by OR.
                            nLastLevel = (int)VulcanRTFuncs.Functions.ALen(aLevels);
                            for (int j = 1; j <= nLastLevel; j++)
                            {
                                VulcanRTFuncs.Functions.AAdd( aConditions, (__Usual)new __Array(new __Usual[] { "OR", global::ProjectLibrary.Functions.BuildConditionFromArray( aTmpLevelParams,
                                                                        (string)aLevels[j - 1], aLevelParams ) } ) );
                            }

                            break;
                        }
                    case "RoomFuncNo":
                        {
                            // Each builder appends its bound values to aParams while it returns
                            // the condition text, which keeps text order and parameter order the
                            // same.
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", (string)global::ProjectLibrary.Functions.BuildConditionFromArray(
                                global::Library.Functions.SplitString((string)oOption.Value, ","), "r.room_func_no", aParams) }));
                            break;
                        }
                    case "ArticleFuncNo":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", (string)global::ProjectLibrary.Functions.BuildConditionFromArray(
                                global::Library.Functions.SplitString((string)oOption.Value, ","), "article.article_func_no", aParams) }));
                            break;
                        }
                    case "BIP":
                        {
                            // Only a logical true adds the condition; false or a non-logical value
                            // adds nothing.
                            if( VulcanRTFuncs.Functions.IsLogic( __Usual.op_Implicit(oOption.Value) ) &&
                                Convert.ToBoolean( oOption.Value ) )
                            {
                                VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array( new __Usual[] {"AND", "bip IS TRUE"} ) );
                            }

                            break;
                        }
                    case "OnlyUsedIn":
                        {
                            if( string.IsNullOrEmpty( (string)oOption.Value ) )
                            {
                                break;
                            }

                            // The value is compared with the localized captions, so an unmatched
                            // value adds no condition.
                            if( (string)oOption.Value == Language.GetLang( "LANG_ROOM_OCCURRENCE" ) )
                            {
                                VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] {"AND",
                                        "article.article_id IN (SELECT occ.article_id FROM occurrence occ WHERE occ.room_id IS NOT NULL)"}));
                                break;
                            }
                            else if( (string)oOption.Value == Language.GetLang( "LANG_ROOM_TEMPLATE_OCCURRENCE" ) )
                            {
                                VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] {
                                            "AND",
                                            "article.article_id IN (SELECT article_id FROM article_std_room_quantity)"
                                        }));
                                break;
                            }
                            else if ((string)oOption.Value == Language.GetLang("LANG_ROOM_OCCURRENCE_OR_ROOM_TEMPLATE_OCCURRENCE"))
                            {
                                VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] {
                                    "AND",
                                    "(article.article_id IN (SELECT occ.article_id FROM occurrence occ WHERE occ.room_id IS NOT NULL) OR article.article_id IN (SELECT article_id FROM article_std_room_quantity))"
                                }));
                                break;
                            }
                            break;
                        }                  
                    case "TenderGroup":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", (string)global::ProjectLibrary.Functions.BuildLevelConditionFromArray(
                                global::Library.Functions.SplitString((string)oOption.Value, ","), "article.tender_id", aParams,
                                "tender_level_is_child") }));
                            break;
                        }
                    case "Responsibility":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", (string)global::ProjectLibrary.Functions.BuildConditionFromArrayNoRange(
                                global::Library.Functions.SplitString((string)oOption.Value, ","), "article.responsibility", aParams) }));
                            break;
                        }
                    case "BudgetGroup":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", (string)global::ProjectLibrary.Functions.BuildConditionFromArrayNoRange(
                                global::Library.Functions.SplitString((string)oOption.Value, ","), "article.budget_group", aParams) }));
                            break;
                        }
                    case "ArchitectNo":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", (string)global::ProjectLibrary.Functions.BuildILikeConditionFromArray(
                               global::Library.Functions.SplitString((string)oOption.Value, ","), "r.arcitect_no", aParams) }));
                            break;
                        }
                    case "Tender":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", (string)global::ProjectLibrary.Functions.BuildConditionFromArray(
                                global::Library.Functions.SplitString((string)oOption.Value, ","), "tender_id", aParams) }));
                            break;
                        }
                    case "Agreement":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", (string)global::ProjectLibrary.Functions.BuildConditionFromArray(
                                global::Library.Functions.SplitString((string)oOption.Value, ","), "agreement_id", aParams) }));
                            break;
                        }
                    case "Order":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", (string)global::ProjectLibrary.Functions.BuildConditionFromArray(
                                global::Library.Functions.SplitString((string)oOption.Value, ","), "order_id", aParams) }));
                            break;
                        }
                    case "ExistingArticleRegNo":
                        {
                            // The value is trimmed and "*" is turned into the ILIKE wildcard "%",
                            // so " AB* " is bound as "AB%".
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", "a.registration_no ILIKE ?" }));

                            VulcanRTFuncs.Functions.AAdd( aParams, VulcanRTFuncs.Functions.StrTran( new __Usual[] {
                                        VulcanRTFuncs.Functions.AllTrim( (string)oOption.Value ),
                                        "*",
                                        "%"
                                    } ) );
                            break;
                        }
                    case "ExistingArticleName":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", "a.article_name ILIKE ?" }));

                            VulcanRTFuncs.Functions.AAdd( aParams, VulcanRTFuncs.Functions.StrTran( new __Usual[] {
                                        VulcanRTFuncs.Functions.AllTrim( (string)oOption.Value ),
                                        "*",
                                        "%"
                                    } ) );
                            break;
                        }
                    case "BIMID":
                        {
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", "article.bim_id ILIKE ?" }));

                            // Here "*" is replaced without trimming the value first.
                            VulcanRTFuncs.Functions.AAdd( aParams, VulcanRTFuncs.Functions.StrTran( new __Usual[] {
                                        __Usual.op_Implicit(oOption.Value),
                                        "*",
                                        "%"
                                    } ) );
                            break;
                        }
                    // This label is recognized but adds no condition in this method.
                    case "NoSubArticles":
                        {
                            break;
                        }
                    case "Zones":
                        {
                            // Room quantity exports filter by room zones, and every other type
                            // filters by room template zones; both read the value as a string
                            // array.
                            if( oOption.ExporterType == ExporterType.RoomRoomQtys )
                            {
                                VulcanRTFuncs.Functions.AAdd( aConditions, (__Usual)new __Array( new __Usual[] {
                                            "AND",
                                            (string)global::ProjectLibrary.Functions.BuildRoomZonesConditionFromArray( (string[])oOption.Value, oProject.Number, aParams )
                                }));
                            }
                            else
                            {
                                VulcanRTFuncs.Functions.AAdd( aConditions, (__Usual)new __Array( new __Usual[] {
                                            "AND",
                                            (string)global::ProjectLibrary.Functions.BuildRoomTemplateZonesConditionFromArray( (string[])oOption.Value, oProject.Number, aParams )
                                } ) );
                            }

                            break;
                        }
                    case "RoomFunctionStructureDepth":
                        {
                            // The depth test refers to the f alias.
                            VulcanRTFuncs.Functions.AAdd(aConditions, (__Usual)new __Array(new __Usual[] { "AND", "room_level_depth(f.id) <= ?" }));

                            VulcanRTFuncs.Functions.AAdd(aParams, __Usual.op_Implicit(oOption.Value));
                            break;
                        }
                    default:
                        {
                            break;
                        }
 
                }
            }

            // Each entry is a pair of joiner and text; entries tagged with anything other than
            // "OR" or "AND" are dropped.
            for( i = 1; i <= VulcanRTFuncs.Functions.ALen( aConditions ); i++ )
            {
                if( VulcanRTFuncs.Functions.Empty( aConditions[i - 1] ) )
                {
                    continue;
                }

                if( aConditions.__GetElement( new int[] { i - 1, 0 } ) == (__Usual)"OR" )
                {
                    if( VulcanRTFuncs.Functions.Empty( (__Usual)cQuery ) )
                    {
                        // The first OR condition opens a parenthesis, and later ones are joined
                        // with " OR ".
                        cQuery = (string)( (__Usual)"(" + aConditions.__GetElement( new int[] { i - 1, 1 } ) );
                    }
                    else
                    {
                        cQuery = (string)( (__Usual)cQuery + ( (__Usual)" OR " + aConditions.__GetElement( new int[] { i - 1, 1 } ) ) );
                    }
                }
                else
                {
                    if( aConditions.__GetElement( new int[] { i - 1, 0 } ) == (__Usual)"AND" )
                    {
                        if( VulcanRTFuncs.Functions.Empty( (__Usual)cConditionAppended ) )
                        {
                            cConditionAppended = (string)aConditions.__GetElement( new int[] { i - 1, 1 } );
                        }
                        else
                        {
                            cConditionAppended = (string)( (__Usual)cConditionAppended + ( (__Usual)" AND " + aConditions.__GetElement( new int[] { i - 1, 1 } ) ) );
                        }
                    }
                }
            }

            // With both kinds present the result is "(c1 OR c2) AND d1 AND d2"; with only AND
            // conditions there are no parentheses.
            if ( !VulcanRTFuncs.Functions.Empty( (__Usual)cQuery ) ) {
                cQuery += ") ";
                if( !VulcanRTFuncs.Functions.Empty( (__Usual)cConditionAppended ) )
                {
                    cConditionAppended = " AND " + cConditionAppended;
                }
            }

            // The OR group leads the clause, so its parameters go ahead of the AND parameters
            // added by this call.
            int nLevelCount = aLevelParams.Count;
            if( nLevelCount > 0 )
            {
                int k;
                global::Library.Functions.AAppend( aParams, aLevelParams );
                // Copying from the end backwards moves the AND values up by nLevelCount without
                // overwriting any not yet moved. For example, [p0, a1, a2] with levels [l1, l2]
                // becomes [p0, l1, l2, a1, a2].
                for( k = aParams.Count - 1; k >= nParamStart + nLevelCount; k-- )
                {
                    aParams[k] = aParams[k - nLevelCount];
                }
                for( k = 0; k < nLevelCount; k++ )
                {
                    aParams[nParamStart + k] = aLevelParams[k];
                }
            }

            // An empty result leaves lItemWhereClause false, which the item query code can use to
            // decide whether to add a WHERE.
            if ( !VulcanRTFuncs.Functions.Empty( (__Usual)cQuery ) ||
                   !VulcanRTFuncs.Functions.Empty( (__Usual)cConditionAppended ) ) {
                lItemWhereClause = true;
            } else {
                lItemWhereClause = false;
            }

            lFunctionReturnValue = cQuery + cConditionAppended;
            return lFunctionReturnValue;
        }

        /// <summary>
        /// Builds the dynamic attributes from the cache using the current table prefix.
        /// </summary>
        private void BuildDynDataExportAttributes()
        {
            aDynDataAttributes = DynamicExportAttributeBuilder.Build(oDynDataCache, cTablePrefix);
        }

        #endregion

        #region Public abstract/virtual methods

        /// <summary>
        /// A subclass fills the item table query fields used by CreateItemTable for the given temp
        /// table name and configuration.
        /// </summary>
        public abstract void BuildItemTableQuery(string cTmpItemTableName, ExportConfiguration oConfig);

        /// <summary>
        /// Column keys that BuildExportAttributes applies to the item attributes when the dynamic
        /// attributes are first built.
        /// </summary>
        public abstract string[] DefaultIncludedColumns
        {
          get;
        }

        /// <summary>
        /// Runs the whole export in a fixed order: attributes and options, columns, item table,
        /// optional flat dynamic table, combined table, headers, then data. It returns false at the
        /// first failed step.
        /// </summary>
        public sealed override bool PerformExport(ExportConfiguration oConfig, IProgress oProgress)
        {
            bool lFunctionReturnValue = false;
            // Stored for the ProgressAdvance calls made during this export.
            this.oProgress = oProgress;

            ProgressInitialize(0, 70, 10);

            ProgressAdvance( Language.GetLang( "LANG_GATHERING_DATA" ) );
            BuildExportAttributes();
            BuildSpecificationParams(oConfig);
            
            ProgressAdvance( Language.GetLang( "LANG_GATHERING_DATA" ) );
            CreateExportColumns(oConfig, oExportAttributeDictionary);
            CheckIfIncludeDynData();

            ProgressAdvance( Language.GetLang( "LANG_GATHERING_DATA" ) );
            // All temp tables use the same RandomSeed suffix, so each later step finds the tables
            // made by earlier ones.
            BuildItemTableQuery("TmpItemExcelTable" + RandomSeed, oConfig);

            ProgressAdvance(Language.GetLang("LANG_GATHERING_DATA"));
            if (!CreateItemTable("TmpItemExcelTable" + RandomSeed))
            {
                return lFunctionReturnValue;
            }

            ProgressAdvance( Language.GetLang( "LANG_GATHERING_DATA" ) );
            // The flat table is made only when a specification filter or a dynamic column needs
            // it, which matches the LEFT JOIN test in the combined step.
            if( lDynDataRestriction || lIncludeDynData )
            {
                if( !CreateDynDataTable(
                    "TmpItemExcelTable" + RandomSeed,
                    "TmpFlatDynTable" + RandomSeed
                ) )
                {
                    return lFunctionReturnValue;
                }
            }

            ProgressAdvance( Language.GetLang( "LANG_GATHERING_DATA" ) );
            // The flat table name is passed even when that table was not created, because the
            // combined step joins it only under the same flags.
            if( !CreateCombinedTempTable(
                oConfig,
                "TmpItemExcelTable" + RandomSeed,
                "TmpFlatDynTable" + RandomSeed,
                "TmpToExcelTable" + RandomSeed
            ) )
            {
                return lFunctionReturnValue;
            }

            ProgressAdvance( Language.GetLang( "LANG_GATHERING_DATA" ) );

            // Without project headers, the column header row starts at the first sheet row.
            if( oConfig.SkipWritingProjectHeaders )
            {
                oExcel.SetHeaderRowStart( 1 );
            }

            int nCurrentRow;
            ExportHeaderConfiguration oHeaderConfig;
            if( !oConfig.SkipWritingColumnHeaders )
            {
                oHeaderConfig = new ExportHeaderConfiguration();
                oHeaderConfig.AddAutoFilter = true;
                oHeaderConfig.Bold = true;
                oHeaderConfig.Italic = true;
                oHeaderConfig.WrapText = false;
                oHeaderConfig.BorderColorIndex = (int) ExcelColorIndexEnum.Black;
                oHeaderConfig.InteriorColorIndex = (int) ExcelColorIndexEnum.White;
                oHeaderConfig.RowHeight = 26;
                // FillHeader returns the row where data writing starts; without column headers,
                // data starts at row 1.
                nCurrentRow = FillHeader( oConfig, oHeaderConfig );
            }
            else
            {
                nCurrentRow = 1;
            }

            ProgressAdvance( Language.GetLang( "LANG_GATHERING_DATA" ) );

            // GetData reads the combined table using the order clause set in
            // CreateCombinedTempTable.
            if (
                !GetData(
                    oConfig,
                    "TmpToExcelTable" + RandomSeed,
                    cResultOrderClause,
                    nCurrentRow
                    ) 
                )
            {
                // On a failed data read, the state is reset and Excel is closed before returning
                // false.
                CleanUpAfterExport();
                oExcel.Quit();
                return lFunctionReturnValue;
            }

            CleanUpAfterExport();
            lFunctionReturnValue = true;
            return lFunctionReturnValue;
        }

        #endregion
    }
}
