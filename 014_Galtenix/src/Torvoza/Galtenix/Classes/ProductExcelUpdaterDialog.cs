/*
 * Lets a user import new products or update existing products from an Excel sheet, by extending
 * the generic Excel updater dialog with a mode choice and an article identification choice.
 * BuildImportAttributes defines the fixed columns and keeps a reference to each one.
 * _ValidateImportAttributes reads both combo boxes, fixes the mode and builds the matching
 * configuration. ImportRow then collects each sheet row into oDataToImport, and AfterImport sends
 * the whole table to ProductImporterService in one call. Whenever either choice changes, the
 * mandatory flags on the product ID and article columns are recomputed so that the base dialog
 * checks the right columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanVOGUIClasses;
using System.Windows.Forms;
using VulcanVOSystemClasses;
using VulcanVOWin32APILibrary;
using Torvoza.Galtenix.Classes;
using Integration.Concepts.Import;
using Torvoza.Galtenix.Library;
using Integration.Concepts.Import.ProductImporter;
using Infrastructure.Data;
using Torvoza.Galtenix.Language;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import.Data;
using DataTable = Integration.Concepts.Import.Data.DataTable;

namespace Torvoza.Galtenix.Classes
{
    using Language = global::Torvoza.Galtenix.Language.Language;

    public class ProductExcelUpdaterDialog : ExcelUpdaterDialog
    {

        private GUIElementComboBox oImportOptions;
        /// <summary>
        /// The translated option texts serve both as combo box values and, for the article and ID
        /// entries, as the captions that SetMandatoryAttributeStatus uses to find attribute
        /// checkboxes; they equal the captions given in BuildImportAttributes because the same
        /// language keys are used.
        /// </summary>
        private string OPTION_IMPORT = Language.GetLang(@"LANG_IMPORT_NEW");
        private string OPTION_UPDATE = Language.GetLang(@"LANG_UPDATE_EXISTING");
        private string cSelectedImportOption = "";
        
        private GUIElementComboBox oArticleOptions;
        private string OPTION_ARTICLE_BIM_ID = Language.GetLang(@"LANG_BIM_ID");
        private string OPTION_ARTICLE_NAME = Language.GetLang(@"LANG_ARTICLE_NAME");
        private string OPTION_ARTICLE_NUMBER = Language.GetLang(@"LANG_ARTICLE_NO");
        private string cSelectedArticleIDOption = "";
        
        private SimpleImportAttribute oProductIdAttribute;
        private string PRODUCT_ID = Language.GetLang(@"LANG_PRODUCT_ID");
        
        private SimpleImportAttribute oArticleBIMIDAttribute;
        private SimpleImportAttribute oArticleNameAttribute;
        private SimpleImportAttribute oArticleNumberAttribute;

        private SimpleImportAttribute oProductNumberAttribute;
        private SimpleImportAttribute oProductNameAttribute;
        private SimpleImportAttribute oProductModelAttribute;
        private SimpleImportAttribute oProductMakeAttribute;
        private SimpleImportAttribute oProductCommentAttribute;
        private SimpleImportAttribute oProductCurrencyAttribute;
        private SimpleImportAttribute oProductUnitPriceAttribute;
        private SimpleImportAttribute oManufacturerAttribute;
        private SimpleImportAttribute oSupplierAttribute;

        /// <summary>
        /// Set together in _ValidateImportAttributes; at most one is true, and AfterImport picks
        /// the service call from them.
        /// </summary>
        private bool lImport = false;
        private bool lUpdate = false;
        private bool lProductIdIncluded = false;

        /// <summary>
        /// Recreated on every validation, so rows collected in an earlier run are never sent again.
        /// </summary>
        private DataTable oDataToImport;
        private ImportConfiguration oImportConfiguration;
        private UpdateConfiguration oUpdateConfiguration;

        public ProductExcelUpdaterDialog(Window oOwner, Project oProject) : base(oOwner, oProject, false)
        {
            this.Caption = Language.GetLang(@"LANG_IMPORT_OR_UPDATE_PRODUCTS_FROM_EXCEL");
            lEnableMatchedFields = true;
            // Before any run the summary text refers to updated articles; AfterImport replaces it
            // with the product import or update text once the mode is known.
            cNumberOfRowsAffected = Language.GetLang(@"LANG_ARTICLES_WERE_UPDATED");
            
            // At construction both selections are still empty, so this makes the product ID column
            // mandatory ("" differs from OPTION_IMPORT) and clears the flag on all three article
            // columns.
            SelectedImportOptionChanged(cSelectedImportOption);
            SelectedArticleOptionChanged(cSelectedArticleIDOption);
        }

        public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
        {
            // The defaults are stored before the combos are built, so ListBoxSelect and
            // _ValidateImportAttributes start from "import new, identify by article number".
            this.cSelectedImportOption = OPTION_IMPORT;
            this.cSelectedArticleIDOption = OPTION_ARTICLE_NUMBER;
            __Array oItemsToImport = new __Array(new __Usual[0]);
            // Each combo entry is a two-element array that holds the same translated text twice,
            // so CurrentItem yields a string that can be compared directly with the OPTION_
            // constants.
            VulcanRTFuncs.Functions.AAdd(oItemsToImport, new __Array(new __Usual[] { OPTION_IMPORT, OPTION_IMPORT }));
            VulcanRTFuncs.Functions.AAdd(oItemsToImport, new __Array(new __Usual[] { OPTION_UPDATE, OPTION_UPDATE }));
            oImportOptions = new GUIElementComboBox(oItemsToImport, 4, new Dimension(210, 20), "", false);
            oImportOptions.DefaultVal = cSelectedImportOption;
            oDrawer.Add(Language.GetLang(@"LANG_IMPORT_OPTIONS"), oImportOptions);

            __Array oArticleProductIDPossibilities = new __Array(new __Usual[0]);
            VulcanRTFuncs.Functions.AAdd(oArticleProductIDPossibilities, new __Array(new __Usual[] { OPTION_ARTICLE_NUMBER, OPTION_ARTICLE_NUMBER }));
            VulcanRTFuncs.Functions.AAdd(oArticleProductIDPossibilities, new __Array(new __Usual[] { OPTION_ARTICLE_NAME, OPTION_ARTICLE_NAME }));
            VulcanRTFuncs.Functions.AAdd(oArticleProductIDPossibilities, new __Array(new __Usual[] { OPTION_ARTICLE_BIM_ID, OPTION_ARTICLE_BIM_ID }));

            oArticleOptions = new GUIElementComboBox(oArticleProductIDPossibilities, 4, new Dimension(210, 20), "", false);
            oArticleOptions.DefaultVal = cSelectedArticleIDOption;
            oDrawer.Add(Language.GetLang(@"LANG_IDENTIFICATION_OPTION_FOR_ARTICLE"), oArticleOptions);
        }

        
        public override bool ImportRow(__Array aRowData, __Array aAttributes)
        {
            // Rows are only buffered here and nothing is written per row; the service call happens
            // once in AfterImport, and true is returned so the base loop keeps going even when a
            // row was skipped.
            this.ExtractProductData(aRowData, aAttributes);
            return true;
        }

        private bool UpdateProducts()
        {
            ((ImportOrUpdateMessageLogger) oLogger).IsImporting = false ;
            // An empty table returns true without creating the service, for example when every row
            // lacked its identifier.
            if (this.oDataToImport.Rows.Count() == 0)
                return true;

            try
            {
                ProductImporterService oService = new ProductImporterService(new SqlExecuter(ErrorHandling.SHOW_ERROR_DIALOG));

                var oResult = oService.Update(oDataToImport, oUpdateConfiguration);
                // Any error fails the whole run: each error is logged with the column description
                // taken from its context, and the affected-row count is ignored.
                if (oResult.Errors.Count() > 0)
                {
                    foreach (var oEx in oResult.Errors)
                        oLogger.LogErr(string.Format("{0} {1}: {2}", Language.GetLang(@"LANG_COL"), oEx.Context.Description, oEx.Error.ErrorMessage));
                    return false;
                }
                else if (oResult.AffectedRows > 0)
                    ((ImportAndUpdateMsgLogger)oLogger).IncreaseUpdatedRows(oResult.AffectedRows);
            }
            catch (ImportException oEx)
            {
                // A service ImportException is logged, but the method still returns true.
                oLogger.LogErr(string.Format("{0}: {1}", Language.GetLang(@"LANG_ERROR"), oEx.Message));
                return true;
            }

            return true;
        }

        [ClipperCallingConvention(new string[] { })]
        public override __Array BuildImportAttributes(params __Usual[] paArgs)
        {
            __Array attribs = new __Array(new __Usual[0]);

            // The ID attribute is created first and, like every fixed column, is optional by
            // default; SelectedImportOptionChanged later makes it mandatory when updating.
            SimpleImportAttribute attrib = new SimpleImportAttribute(PRODUCT_ID, new __Symbol("ID"), @"IP", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            // Each attribute is kept in a field so that SkipImportAttribute and the configuration
            // builders can recognise it by reference later.
            oProductIdAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_ARTICLE_NO"), new __Symbol("ARTICLE_NUMBER"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oArticleNumberAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_ARTICLE_NAME"), new __Symbol("ARTICLE_NAME"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oArticleNameAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_BIM_ID"), new __Symbol("ARTICLE_BIMID"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oArticleBIMIDAttribute = attrib;
            // Simple attributes are later keyed in the configuration by their symbol name (here
            // "NUMBER"), so these symbols must match what ConfigurationBuilderFromVoSettings
            // expects.
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_NUMBER"), new __Symbol("NUMBER"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oProductNumberAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_NAME"), new __Symbol("NAME"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oProductNameAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_MODEL"), new __Symbol("MODEL"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oProductModelAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_MANUFACTURE"), new __Symbol("MAKE"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oProductMakeAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_COMMENT"), new __Symbol("COMMENT"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oProductCommentAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_PRICE"), new __Symbol("PRICE"), @"N", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oProductUnitPriceAttribute = attrib;
            // The currency attribute is the only one given the project's currency list in addition
            // to its type code.
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_CURRENCY"), new __Symbol("CURRENCY"), @"S", this.oProject, this.oProject.VOAppData.Currencies);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oProductCurrencyAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_MANUFACTURER"), new __Symbol("MANUFACTURER"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oManufacturerAttribute = attrib;
            attrib = new SimpleImportAttribute(Language.GetLang(@"LANG_SUPPLIER"), new __Symbol("SUPPLIER"), @"C", this.oProject);
            attrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd(attribs, __Usual.op_Implicit(attrib));
            oSupplierAttribute = attrib;

            // The article type window cache and ProductFieldDataManager are set here, beside the
            // fixed columns, for use by the base dialog.
            this.oWindowCache = this.oProject.ArticleTypeWindowCache ;
            oFieldDataManager = new ProductFieldDataManager(this.oProject);
            
            
            cDynDataName = Language.GetLang(@"LANG_PRODUCT_SPECIFICATION") ;
            return attribs;
        }

        
        [ClipperCallingConvention(new string[] { })]
        public override bool AfterImport(params __Usual[] paArgs)
        {
            // The data is written in one call for all rows, so the current-row flag is cleared
            // instead of counting a single row.
            oLogger.CurrentRowAffected = false ;
            
            if (lImport == true)
            {
                this.cNumberOfRowsAffected = Language.GetLang(@"LANG_PRODUCTS_WERE_IMPORTED");
                return this.ImportProducts();
            }
            else if (lUpdate == true)
            {
                this.cNumberOfRowsAffected = Language.GetLang(@"LANG_PRODUCTS_WERE_UPDATED");
                return this.UpdateProducts();
            }

            // Reached when validation never set a mode, for example when neither combo text
            // matched; nothing is sent.
            return false;
        }


        /// <summary>
        /// Builds one DataRow per sheet row. DataColInRow is 1-based while __GetElement is 0-based,
        /// hence the "- 1". The identifying cell comes first: in import mode the selected article
        /// column, in update mode the product ID. If that cell is empty, the row is dropped without
        /// being logged or added.
        /// </summary>
        private void ExtractProductData(__Array aRowData, __Array aAttributes)
        {
            List<CellData> lCellInfos = new List<CellData>();
            

            if (lImport== true)
            {
                // Only the selected article column is read; the other two article columns are
                // never imported, because SkipImportAttribute also drops them in the loop below.
                if (this.cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER)
                {
                    __Usual oCellValue = aRowData.__GetElement(oArticleNumberAttribute.DataColInRow - 1);
                    if (VulcanRTFuncs.Functions.Empty(oCellValue))
                        return;

                    CellData lCell = new CellData(__Usual.ToObject(oCellValue), new ColumnDefinition(this.oArticleNumberAttribute.DataCol));
                    lCellInfos.Add(lCell);
                }
                else if (this.cSelectedArticleIDOption == OPTION_ARTICLE_NAME)
                {
                    __Usual oCellValue = aRowData.__GetElement(oArticleNameAttribute.DataColInRow - 1);
                    if (VulcanRTFuncs.Functions.Empty(oCellValue))
                        return;

                    CellData lCell = new CellData(__Usual.ToObject(oCellValue), new ColumnDefinition(this.oArticleNameAttribute.DataCol));
                    lCellInfos.Add(lCell);
                }
                else if (this.cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID)
                {
                    __Usual oCellValue = aRowData.__GetElement(oArticleBIMIDAttribute.DataColInRow - 1);
                    if (VulcanRTFuncs.Functions.Empty(oCellValue))
                        return;

                    CellData lCell = new CellData(__Usual.ToObject(oCellValue), new ColumnDefinition(this.oArticleBIMIDAttribute.DataCol));
                    lCellInfos.Add(lCell);
                }
            }

            // In update mode the product ID cell is required; a row with an empty ID is skipped
            // whatever other data it has.
            if (lUpdate == true)
            {
                __Usual oId = aRowData.__GetElement(oProductIdAttribute.DataColInRow - 1);
                if (VulcanRTFuncs.Functions.Empty(oId))
                    return ;

                CellData lIdCell = new CellData(__Usual.ToObject(oId), new ColumnDefinition(oProductIdAttribute.DataCol));
                lCellInfos.Add(lIdCell);
            }

            // The remaining attributes are copied even when their cells are empty, so an empty
            // cell is still passed to the service as a value for that column.
            for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(aAttributes); i++)
            {
                ImportAttribute oAttrib = (ImportAttribute) __Usual.ToObject(aAttributes.__GetElement((int) i - 1));
                if (SkipImportAttribute(oAttrib))
                    continue;

                __Usual oCellValue = aRowData.__GetElement(oAttrib.DataColInRow - 1);

                CellData lCell = new CellData(__Usual.ToObject(oCellValue), new ColumnDefinition(oAttrib.DataCol));
                lCellInfos.Add(lCell);
            }

            // The logger's current row number is kept with the data so that errors can be linked
            // back to the sheet row.
            this.oDataToImport.AddRow(new DataRow(oLogger.RowNo, lCellInfos));
        }

        /// <summary>
        /// These four columns are handled separately as row identifiers, so the generic loops in
        /// ExtractProductData and both configuration builders must leave them out to avoid adding
        /// them twice.
        /// </summary>
        private bool SkipImportAttribute(ImportAttribute oAttribute)
        {
            if (oAttribute == this.oProductIdAttribute)
                return true;
            if (oAttribute == this.oArticleNumberAttribute || oAttribute == this.oArticleNameAttribute || oAttribute == this.oArticleBIMIDAttribute)
                return true;
            return false;
        }

        [ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params Vulcan.__Usual[] paArgs)
        {
            __Usual oControlEvent = (paArgs != null && paArgs.Length > 0) ? paArgs[0] : default(__Usual);
            // The base handler runs first, and the event is then checked against the two combos
            // this dialog adds.
            base.ListBoxSelect(oControlEvent);
            ControlEvent oEvent = (ControlEvent) __Usual.ToObject(oControlEvent);
            if (oEvent.Control == this.oArticleOptions.Control)
            {
                // Storing the new choice before calling the handler matters, because
                // SelectedImportOptionChanged reads cSelectedArticleIDOption and the reverse is
                // also true.
                this.cSelectedArticleIDOption = (string) ((Vulcan.VO.ComboBox) this.oArticleOptions.Control).CurrentItem;
                SelectedArticleOptionChanged(cSelectedArticleIDOption);
            }
            else if (oEvent.Control == this.oImportOptions.Control)
            {
                this.cSelectedImportOption = (string) ((Vulcan.VO.ComboBox) this.oImportOptions.Control).CurrentItem;
                SelectedImportOptionChanged(cSelectedImportOption);
            }

            return __Usual._NIL ;
        }

        private bool ImportProducts()
        {
            ((ImportOrUpdateMessageLogger)oLogger).IsImporting = true;
            if (this.oDataToImport.Rows.Count() == 0)
                return true;

            try
            {
                ProductImporterService oService = new ProductImporterService(new SqlExecuter(ErrorHandling.SHOW_ERROR_DIALOG));
                ImportResult<global::Domain.Product> oResult = oService.Import(oDataToImport, oImportConfiguration);
                if (oResult.Errors.Count() > 0)
                {
                    foreach (var oEx in oResult.Errors)
                        oLogger.LogErr(string.Format("{0} {1}: {2}", Language.GetLang(@"LANG_COL"), oEx.Context.Description, oEx.Error.ErrorMessage));
                    return false;
                }
                else if (oResult.AffectedRows > 0)
                    ((ImportAndUpdateMsgLogger) oLogger).IncreaseImportedRows (oResult.AffectedRows);
            }
            catch(ImportException oEx) 
            {
                oLogger.LogErr (string.Format("{0}: {1}", Language.GetLang(@"LANG_ERROR"), oEx.Message));
                return true ;
            }

            return true;
        }

        protected override MsgLoggerShowsMessagesBase CreateMsgLogger()
        {
            // The logger is given both summary texts up front, because the mode is only decided
            // after validation.
            return new ImportOrUpdateMessageLogger(Language.GetLang(@"LANG_PRODUCTS_WERE_IMPORTED"), Language.GetLang(@"LANG_PRODUCTS_WERE_UPDATED"));
        }

        /// <summary>
        /// Maps each configuration key to its sheet column. The product ID goes in first, and the
        /// article columns are never included in an update. Dictionary.Add throws ArgumentException
        /// if two attributes produce the same key.
        /// </summary>
        private UpdateConfiguration CreateProductUpdateConfiguration(__Array aAttributes)
        {
            ConfigurationBuilderFromVoSettings oConfigBuilder = new ConfigurationBuilderFromVoSettings(new SqlExecuter(ErrorHandling.SHOW_ERROR_DIALOG), ItemPropertyMapperFactory.Instance);
            Dictionary<string, string> oImportAttributes = new Dictionary<string, string>();

            oImportAttributes.Add(oProductIdAttribute.AttributeStringId, oProductIdAttribute.DataCol);
            
            for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(aAttributes); i++)
            {
                ImportAttribute oAttrib = (ImportAttribute) __Usual.ToObject(aAttributes.__GetElement((int) i - 1));
                if (SkipImportAttribute(oAttrib))
                    continue;

                // Dynamic attributes use their own string id as the key, while simple ones use
                // their symbol name; for example, the price attribute maps "PRICE" to its column.
                if (oAttrib is DynamicImportAttribute)
                {
                    DynamicImportAttribute attrib = (DynamicImportAttribute)oAttrib ;
                    oImportAttributes.Add(attrib.AttributeStringId, oAttrib.DataCol);
                }
                else
                {
                    SimpleImportAttribute attrib = (SimpleImportAttribute)oAttrib;
                    oImportAttributes.Add(VulcanRTFuncs.Functions.Symbol2String(attrib.AssignSymbol), oAttrib.DataCol);
                }
            }
            
            return oConfigBuilder.GetUpdateConfiguration(oImportAttributes);
        }
        /// <summary>
        /// After a sheet is read, the mandatory flags are set again from the stored selections.
        /// </summary>
        protected override void HandleSheetWasRead()
        {
            SelectedArticleOptionChanged(cSelectedArticleIDOption);
            SelectedImportOptionChanged(cSelectedImportOption);
            return;
        }

        [ClipperCallingConvention(new string[] { })]
        protected override void InitializeAttributes(params Vulcan.__Usual[] paArgs)
        {
            return;
        }

        public override bool _ValidateImportAttributes(__Array aAttribs)
        {
            // The base result is kept and returned at the end, but the mode, the configuration and
            // a new data table are set up whatever it says.
            bool lSuper = base._ValidateImportAttributes(aAttribs);

            string cSelectedOption = "";
            cSelectedOption = (string) ((Vulcan.VO.ComboBox) this.oImportOptions.Control).CurrentItem;
            // If the combo text matches neither option, both flags keep their previous values and
            // no configuration is built for this run.
            if (cSelectedOption == OPTION_IMPORT)
            {
                this.lImport = true;
                this.lUpdate = false;
                // The import configuration is built from the cSelectedArticleIDOption stored by
                // ListBoxSelect or AddExtraSettings, because the article combo is only read again
                // further below.
                oImportConfiguration = CreateProductImportConfiguration(aAttribs);
            }
            else if (cSelectedOption == OPTION_UPDATE)
            {
                this.lImport = false;
                this.lUpdate = true;
                oUpdateConfiguration = CreateProductUpdateConfiguration(aAttribs);
            }

            cSelectedOption = (string) ((Vulcan.VO.ComboBox) this.oArticleOptions.Control).CurrentItem;
            if (cSelectedOption == OPTION_ARTICLE_NUMBER ||
                cSelectedOption == OPTION_ARTICLE_NAME ||
                cSelectedOption == OPTION_ARTICLE_BIM_ID)
            {
                this.cSelectedArticleIDOption = cSelectedOption;
            }
            else
            {
                // Rejects an unrecognised article choice before any table is created; this false
                // overrides the base result.
                oLogger.LogErr("Invalid article identification option selected: '" + cSelectedOption + "'");
                return false;
            }

            this.lProductIdIncluded = false ;
            // lProductIdIncluded records whether the product ID checkbox is ticked; the checkbox
            // is found by its caption, and if none is returned the value stays false.
            GUIElementLogical oElem = this.GetImportAttributeCheckBox(PRODUCT_ID);
            if (VulcanRTFuncs.Functions.Empty(oElem) == false)
                this.lProductIdIncluded = oElem.Value;

            this.oDataToImport = new DataTable();

            return lSuper;
        }


        /// <summary>
        /// Same mapping as the update configuration, except that the key column is the one selected
        /// article identifier instead of the product ID; for example, with "article name" selected,
        /// only the name attribute's id and column are added first.
        /// </summary>
        private ImportConfiguration CreateProductImportConfiguration(__Array aAttributes)
        {
            ConfigurationBuilderFromVoSettings oConfigBuilder = new ConfigurationBuilderFromVoSettings(new SqlExecuter(ErrorHandling.SHOW_ERROR_DIALOG), ItemPropertyMapperFactory.Instance);
            Dictionary<string, string> oImportAttributes = new Dictionary<string, string>();

            if (this.cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER)
                oImportAttributes.Add(oArticleNumberAttribute.AttributeStringId, oArticleNumberAttribute.DataCol);
            else if (cSelectedArticleIDOption == OPTION_ARTICLE_NAME)
                oImportAttributes.Add(oArticleNameAttribute.AttributeStringId, oArticleNameAttribute.DataCol);
            else if (cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID)
                oImportAttributes.Add(oArticleBIMIDAttribute.AttributeStringId, oArticleBIMIDAttribute.DataCol);

            for (uint i = 1; i <= VulcanRTFuncs.Functions.ALen(aAttributes); i++)
            {
                ImportAttribute oAttrib = (ImportAttribute) __Usual.ToObject(aAttributes.__GetElement((int) i - 1));
                if (SkipImportAttribute(oAttrib))
                    continue;

                if (oAttrib is DynamicImportAttribute)
                {
                    DynamicImportAttribute attrib = (DynamicImportAttribute)oAttrib ;
                    oImportAttributes.Add(attrib.AttributeStringId, oAttrib.DataCol);
                }
                else
                {
                    SimpleImportAttribute attrib = (SimpleImportAttribute)oAttrib;
                    oImportAttributes.Add(VulcanRTFuncs.Functions.Symbol2String(attrib.AssignSymbol), oAttrib.DataCol);
                }
            }
            
            return oConfigBuilder.GetImportConfiguration(oImportAttributes);
        }

        /// <summary>
        /// An article column is mandatory only when not updating and it is the selected identifier;
        /// for example, in import mode with article name chosen, the name column becomes mandatory
        /// and the number and BIM ID columns do not, while in update mode all three are optional.
        /// </summary>
        private void SelectedArticleOptionChanged(string cSelectedOption)
        {
            SetMandatoryAttributeStatus(OPTION_ARTICLE_BIM_ID, cSelectedImportOption != OPTION_UPDATE && cSelectedOption == OPTION_ARTICLE_BIM_ID, true);
            SetMandatoryAttributeStatus(OPTION_ARTICLE_NAME, cSelectedImportOption != OPTION_UPDATE && cSelectedOption == OPTION_ARTICLE_NAME, true);
            SetMandatoryAttributeStatus(OPTION_ARTICLE_NUMBER, cSelectedImportOption != OPTION_UPDATE && cSelectedOption == OPTION_ARTICLE_NUMBER, true);
        }
        private void SelectedImportOptionChanged(string cSelectedOption)
        {
            // The product ID is mandatory in every mode except import, including the empty
            // selection present during construction.
            SetMandatoryAttributeStatus(PRODUCT_ID, cSelectedOption != OPTION_IMPORT, true);
            SetMandatoryAttributeStatus(OPTION_ARTICLE_BIM_ID, cSelectedOption != OPTION_UPDATE && cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID, true);
            SetMandatoryAttributeStatus(OPTION_ARTICLE_NAME, cSelectedOption != OPTION_UPDATE && cSelectedArticleIDOption == OPTION_ARTICLE_NAME, true);
            SetMandatoryAttributeStatus(OPTION_ARTICLE_NUMBER, cSelectedOption != OPTION_UPDATE && cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER, true);
        }


    }
}
