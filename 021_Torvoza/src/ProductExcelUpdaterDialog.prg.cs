/*
 * Lets the user import new products or update existing ones from an Excel sheet, on top of the
 * generic updater dialog. Two combo boxes choose the mode (import or update) and which article
 * column identifies a product on import. As the selections change, the product ID and article
 * attributes are marked mandatory or optional. Validation reads both combos, sets the
 * lImport/lUpdate flags, builds a column mapping and starts an empty DataTable. Each sheet row is
 * then buffered into that table, and AfterImport passes the whole table to ImporterService for
 * Import or Update, logging any errors.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using global::Domain;
using global::Frontend.Infrastructure;
using Integration.Concepts.Import;
using Integration.Concepts.Import.Data;
using Integration.Concepts.Import.ProductImporter;
using Torvoza.Galtenix;
using Vo.ProjectLibrary;

/// <summary>
/// Dialog state is shared across the run. The attribute fields are compared by reference later, so
/// they must hold the exact objects returned from BuildImportAttributes.
/// </summary>
[StructLayoutAttribute(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ProductExcelUpdaterDialog : Vo.ProjectLibrary.ExcelUpdaterDialog, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{

    /// <summary>
    /// Mode chooser; its CurrentItem is one of OPTION_IMPORT or OPTION_UPDATE.
    /// </summary>
    private Vo.ProjectLibrary.GUIElementComboBox oImportOptions;
    
    /// <summary>
    /// Identification chooser; its CurrentItem is one of the three OPTION_ARTICLE_* texts.
    /// </summary>
    private Vo.ProjectLibrary.GUIElementComboBox oArticleOptions;
    
    /// <summary>
    /// Key column in update mode. ExtractProductData reads it first, and SkipImportAttribute keeps
    /// it out of the general column loop.
    /// </summary>
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oProductIdAttribute;

    /// <summary>
    /// The three article attributes are used only as the single key column in import mode.
    /// Whichever one is not selected is left out of both the row data and the configuration.
    /// </summary>
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oArticleBIMIDAttribute;

    private Torvoza.Galtenix.Classes.SimpleImportAttribute oArticleNameAttribute;
    
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oArticleNumberAttribute;
    
    /// <summary>
    /// The product attribute fields below are assigned in BuildImportAttributes and only record
    /// which attribute was created.
    /// </summary>
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oProductNumberAttribute;
    
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oProductNameAttribute;
    
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oProductModelAttribute;
    
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oProductMakeAttribute;
    
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oProductCommentAttribute;
    
    /// <summary>
    /// Stays null when the user cannot see prices, because the currency attribute is then never
    /// created.
    /// </summary>
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oProductCurrencyAttribute;
    
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oProductUnitPriceAttribute;
    
    private Torvoza.Galtenix.Classes.SimpleImportAttribute oManufacturerAttribute;

    private Torvoza.Galtenix.Classes.SimpleImportAttribute oSupplierAttribute;

    /// <summary>
    /// Set together with lUpdate in _ValidateImportAttributes. AfterImport and ExtractProductData
    /// branch on them.
    /// </summary>
    private bool lImport;
    
    private bool lUpdate;

    private bool lProductIdIncluded = false;

    /// <summary>
    /// These localized texts serve both as combo items and as the values compared against
    /// CurrentItem. PRODUCT_ID and the article texts come from the same language keys as the
    /// attribute captions built in BuildImportAttributes, and they are passed to
    /// SetMandatoryAttributeStatus and GetImportAttributeCheckBox.
    /// </summary>
    string OPTION_IMPORT = Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_NEW");
    
    string OPTION_UPDATE = Torvoza.Galtenix.Language.Language.GetLang("LANG_UPDATE_EXISTING");

    string OPTION_ARTICLE_BIM_ID = Torvoza.Galtenix.Language.Language.GetLang("LANG_BIM_ID");

    string OPTION_ARTICLE_NAME = Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NAME");

    string OPTION_ARTICLE_NUMBER =  Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO");

    string PRODUCT_ID = Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT_ID");

    /// <summary>
    /// Created fresh in each validation and filled row by row by ExtractProductData. ImportProducts
    /// or UpdateProducts then read it whole.
    /// </summary>
    private Integration.Concepts.Import.Data.DataTable oDataToImport;

    /// <summary>
    /// Built in _ValidateImportAttributes for the chosen mode. Only the one matching the active
    /// mode is refreshed per run.
    /// </summary>
    private Integration.Concepts.Import.ImportConfiguration oImportConfiguration;

    private Integration.Concepts.Import.UpdateConfiguration oUpdateConfiguration;

    /// <summary>
    /// Raised from EndDialog before the base dialog closes.
    /// </summary>
    private EventHandler<System.Int32> eDialogClosingEvent;


    /// <summary>
    /// Start empty; AddExtraSettings and ListBoxSelect keep them equal to the combo selections.
    /// </summary>
    string cSelectedImportOption = "";
    string cSelectedArticleIDOption = "";
    
    /// <summary>
    /// Sets the caption and the default row-count message, then applies the mandatory flags from
    /// whatever selections are current.
    /// </summary>
    public ProductExcelUpdaterDialog(System.IntPtr oOwner, Torvoza.Galtenix.Classes.Project oProject) : 
            base(oOwner, oProject, false)
    {
        this.lEnableMatchedFields = true;
        this.Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_OR_UPDATE_PRODUCTS_FROM_EXCEL");
        this.cNumberOfRowsAffected = Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLES_WERE_UPDATED");

        // Example: with OPTION_IMPORT and OPTION_ARTICLE_NUMBER, product ID becomes optional and
        // article number mandatory. With both fields still empty, product ID is mandatory (since
        // "" differs from OPTION_IMPORT) and no article attribute is.
        this.SelectedImportOptionChanged(this.cSelectedImportOption);
        this.SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
    }

    /// <summary>
    /// Exposes the native window handle by casting the result of Handle() to IntPtr.
    /// </summary>
    public unsafe override IntPtr GetHandle()
    {
        return ((IntPtr)(this.Handle()));
    }

    /// <summary>
    /// Adds the two option combos to the settings area drawn by the dialog.
    /// </summary>
    public override void AddExtraSettings(Vo.ProjectLibrary.DynamicGUIDrawer oDrawer)
    {
        // Each combo entry is a two-element array of display text and value. Both are the same
        // localized string, so CurrentItem yields text that can be compared directly with the
        // OPTION_* fields.
        Vulcan.__Array aOptions = new Vulcan.__Array(new Vulcan.__Usual[0]);
        
        //  Define import option
        cSelectedImportOption = OPTION_IMPORT;
        // Sets the default mode to import, and cSelectedImportOption matches it so the state
        // agrees with the combo before any selection event.
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aOptions, new Vulcan.__Array(new Vulcan.__Usual[]{OPTION_IMPORT, OPTION_IMPORT}));
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aOptions, new Vulcan.__Array(new Vulcan.__Usual[]{OPTION_UPDATE, OPTION_UPDATE}));
        this.oImportOptions = new Vo.ProjectLibrary.GUIElementComboBox(aOptions, 4, new Vulcan.VO.Dimension(210, 20), "", false);
        oImportOptions.DefaultVal = cSelectedImportOption;
        oDrawer.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_OPTIONS"), this.oImportOptions);

        // define article options
        aOptions = new Vulcan.__Array(new Vulcan.__Usual[0]);
        // The default identification is article number, mirrored in cSelectedArticleIDOption for
        // the same reason.
        cSelectedArticleIDOption = OPTION_ARTICLE_NUMBER;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aOptions, new Vulcan.__Array(new Vulcan.__Usual[]{OPTION_ARTICLE_NUMBER, OPTION_ARTICLE_NUMBER}));
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aOptions, new Vulcan.__Array(new Vulcan.__Usual[]{OPTION_ARTICLE_NAME, OPTION_ARTICLE_NAME}));
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aOptions, new Vulcan.__Array(new Vulcan.__Usual[]{OPTION_ARTICLE_BIM_ID, OPTION_ARTICLE_BIM_ID}));

        this.oArticleOptions = new Vo.ProjectLibrary.GUIElementComboBox(aOptions, 4, new Vulcan.VO.Dimension(210, 20), "", false);
        oArticleOptions.DefaultVal = cSelectedArticleIDOption;
        oDrawer.Add(Torvoza.Galtenix.Language.Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ARTICLE"), this.oArticleOptions);
    }

    /// <summary>
    /// Plain pass-through to eDialogClosingEvent.
    /// </summary>
    public override EventHandler<System.Int32> DialogClosingEvent
    {
        get
        {
            return this.eDialogClosingEvent;
        }

        set
        {
            this.eDialogClosingEvent = value;
        }
    }

    /// <summary>
    /// Only buffers the row into oDataToImport; nothing is persisted until AfterImport. It returns
    /// true even when ExtractProductData drops the row because the key cell is empty.
    /// </summary>
    public override bool ImportRow(Vulcan.__Array aRowData, Vulcan.__Array aAttributes)
    {
        this.ExtractProductData(aRowData, aAttributes);
        return true;
    }

    /// <summary>
    /// Routes the override to SetFocus on this window.
    /// </summary>
    public override void Focus()
    {
        this.SetFocus();
    }

    /// <summary>
    /// Builds the candidate attributes in a fixed order and keeps a reference to each in its field.
    /// All start non-mandatory; the selection handlers later toggle product ID and the article
    /// attributes. It also points the base class at the product specification data through
    /// oWindowCache, oFieldDataManager and cDynDataName.
    /// </summary>
    public override Vulcan.__Array BuildImportAttributes(params Vulcan.__Usual[] a)
    {
        Vulcan.__Array functionReturnValue;
        
        Vulcan.__Array aRes = new Vulcan.__Array(new Vulcan.__Usual[0]);
        Torvoza.Galtenix.Classes.SimpleImportAttribute oAttrib;

        // Product ID attribute, with assign symbol ID, used as the key in update mode.
        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(PRODUCT_ID, (new Vulcan.__Symbol("ID")), "IP", oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        oProductIdAttribute = oAttrib;

        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NO"), (new Vulcan.__Symbol("ARTICLE_NUMBER")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oArticleNumberAttribute = oAttrib;

        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE_NAME"), (new Vulcan.__Symbol("ARTICLE_NAME")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oArticleNameAttribute = oAttrib;
        
        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_BIM_ID"), (new Vulcan.__Symbol("ARTICLE_BIMID")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oArticleBIMIDAttribute = oAttrib;
        
        //  Product attributes
        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_NUMBER"), (new Vulcan.__Symbol("NUMBER")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oProductNumberAttribute = oAttrib;

        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_NAME"), (new Vulcan.__Symbol("NAME")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oProductNameAttribute = oAttrib;

        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_MODEL"), (new Vulcan.__Symbol("MODEL")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oProductModelAttribute = oAttrib;

        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURE"), (new Vulcan.__Symbol("MAKE")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oProductMakeAttribute = oAttrib;

        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_COMMENT"), (new Vulcan.__Symbol("COMMENT")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oProductCommentAttribute = oAttrib;

        // Price and currency are offered only to users allowed to see prices. Otherwise those
        // columns never appear in aAttributes, so neither the row data nor the configurations
        // contain them.
        if(oProject.User.CanSeePrice)
        {
            oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_PRICE"), (new Vulcan.__Symbol("PRICE")), "N", this.oProject);
            oAttrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
            this.oProductUnitPriceAttribute = oAttrib;
            
            // The currency attribute also receives the project's currency list from VOAppData.
            oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_CURRENCY"), (new Vulcan.__Symbol("CURRENCY")), "S", this.oProject, this.oProject.VOAppData.Currencies);
            oAttrib.IsMandatory = false;
            VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
            this.oProductCurrencyAttribute = oAttrib;
        }

        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_MANUFACTURER"), (new Vulcan.__Symbol("MANUFACTURER")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oManufacturerAttribute = oAttrib;

        oAttrib = new Torvoza.Galtenix.Classes.SimpleImportAttribute(Torvoza.Galtenix.Language.Language.GetLang("LANG_SUPPLIER"), (new Vulcan.__Symbol("SUPPLIER")), "C", this.oProject);
        oAttrib.IsMandatory = false;
        VulcanRTFuncs.Functions.AAdd((Vulcan.__Array) aRes, Vulcan.__Usual.op_Implicit(oAttrib));
        this.oSupplierAttribute = oAttrib;
        
        // Base-class fields set here so the dialog can also map dynamic product specification
        // attributes, captioned with the LANG_PRODUCT_SPECIFICATION text.
        this.oWindowCache = base.oProject.ArticleTypeWindowCache;
        this.oFieldDataManager = new Torvoza.Galtenix.Classes.ProductFieldDataManager(base.oProject);
        this.cDynDataName = Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCT_SPECIFICATION");

        functionReturnValue = aRes;
        return functionReturnValue;
    }

    /// <summary>
    /// Returns the Caption set in the constructor.
    /// </summary>
    public override string GetCaption()
    {
        return ((string)(this.Caption));
    }

    /// <summary>
    /// Product ID is mandatory unless the mode is import. An article attribute is mandatory only
    /// when the mode is not update and it is the selected identifier. Example: update mode makes
    /// product ID mandatory and all three article attributes optional.
    /// </summary>
    private void SelectedImportOptionChanged(string cSelectedOption)
    {
        this.SetMandatoryAttributeStatus(PRODUCT_ID, (cSelectedOption != OPTION_IMPORT), true);
        this.SetMandatoryAttributeStatus(OPTION_ARTICLE_BIM_ID, (cSelectedOption != OPTION_UPDATE) && (cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID), true);
        this.SetMandatoryAttributeStatus(OPTION_ARTICLE_NAME, (cSelectedOption != OPTION_UPDATE) && (cSelectedArticleIDOption == OPTION_ARTICLE_NAME), true);
        this.SetMandatoryAttributeStatus(OPTION_ARTICLE_NUMBER, (cSelectedOption != OPTION_UPDATE) && (cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER), true);
    }

    /// <summary>
    /// Reads the first argument as the result code when one is given, notifies the closing
    /// subscriber with it, then lets the base class end the dialog with the same value.
    /// </summary>
    public override Vulcan.__Usual EndDialog(params Vulcan.__Usual[] _nArgs)
    {
        Vulcan.__Usual functionReturnValue;
        Vulcan.__Usual uResult = ((_nArgs != null && _nArgs.Length > 0) ? _nArgs[0] : default(Vulcan.__Usual));
        System.Int32 nResult = ((System.Int32)(uResult));
        
        if (this.eDialogClosingEvent != null)
        {
            this.eDialogClosingEvent(this, nResult);
        }
        
        functionReturnValue = base.EndDialog(uResult);
        return functionReturnValue;
    }

    /// <summary>
    /// Runs after all rows are buffered. It picks import or update from the flags set during
    /// validation and sets the matching row-count message. When neither flag is set it returns
    /// false without touching the database.
    /// </summary>
    public override bool AfterImport(params Vulcan.__Usual[] a)
    {
        bool functionReturnValue;
        bool bResult;
        
        // Resets the logger's current-row flag before the batch is handed to the importer.
        oLogger.CurrentRowAffected = false;

        if (lImport)
        {
            cNumberOfRowsAffected = Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCTS_WERE_IMPORTED");
            bResult = this.ImportProducts();

        }
        else if (lUpdate)
        {
            cNumberOfRowsAffected = Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCTS_WERE_UPDATED");
            bResult = this.UpdateProducts();
        }
        else
        {
            bResult = false;
        }

        functionReturnValue = bResult;
        return functionReturnValue;
    }
    
    /// <summary>
    /// Builds one DataRow: first the key cell for the active mode, then one cell for every
    /// non-skipped attribute. An empty key cell drops the whole row, which is why the later import
    /// can see zero rows. DataColInRow is 1-based, so an attribute with DataColInRow 3 reads
    /// aRowData[2].
    /// </summary>
    private void ExtractProductData(Vulcan.__Array aRowData, Vulcan.__Array aAttributes)
    {
        uint x;
        uint nCols;
        Torvoza.Galtenix.Classes.ImportAttribute oCurrAttrib;
        
        object oCellValue;
        
        var list = new System.Collections.Generic.List<Integration.Concepts.Import.Data.CellData>();

        if(lImport)
        {
            // In import mode only the selected article identifier becomes the key. If the
            // selection matches none of the three texts, no key cell is added and the row is still
            // kept.
            if(cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER)
            {
                oCellValue = Vulcan.__Usual.ToObject(aRowData[(int) (this.oArticleNumberAttribute.DataColInRow - 1)]);
                if(VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oCellValue)))
                {
                    return;
                }
                list.Add(new Integration.Concepts.Import.Data.CellData(oCellValue, new Integration.Concepts.Import.Data.ColumnDefinition(this.oArticleNumberAttribute.DataCol)));
            }
            else if(cSelectedArticleIDOption == OPTION_ARTICLE_NAME)
            {
                oCellValue = Vulcan.__Usual.ToObject(aRowData[(int) (this.oArticleNameAttribute.DataColInRow - 1)]);
                if(VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oCellValue)))
                {
                    return;
                }
                list.Add(new Integration.Concepts.Import.Data.CellData(oCellValue, new Integration.Concepts.Import.Data.ColumnDefinition(this.oArticleNameAttribute.DataCol)));
            }
            else if(cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID)
            {
                oCellValue = Vulcan.__Usual.ToObject(aRowData[(int) (this.oArticleBIMIDAttribute.DataColInRow - 1)]);
                if(VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oCellValue)))
                {
                    return;
                }
                list.Add(new Integration.Concepts.Import.Data.CellData(oCellValue, new Integration.Concepts.Import.Data.ColumnDefinition(this.oArticleBIMIDAttribute.DataCol)));
            }
        }

        // Update mode needs a product ID; rows without one are skipped entirely.
        if(lUpdate)
        {
            oCellValue = Vulcan.__Usual.ToObject(aRowData[(int) (this.oProductIdAttribute.DataColInRow - 1)]);
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oCellValue)))
            {
                return;
            }
            list.Add(new Integration.Concepts.Import.Data.CellData(oCellValue, new Integration.Concepts.Import.Data.ColumnDefinition(this.oProductIdAttribute.DataCol)));
        }

        // Key attributes are skipped here so they are not added twice. Other cells are added even
        // when empty.
        nCols = VulcanRTFuncs.Functions.ALen(aAttributes);
        
        for (x = 1; x <= nCols; x += 1)
        {
            oCurrAttrib = ((Torvoza.Galtenix.Classes.ImportAttribute)Vulcan.__Usual.ToObject((aAttributes[(int) (x - 1)])));
            if(this.SkipImportAttribute(oCurrAttrib))
            {
                continue;
            }
            
            oCellValue = Vulcan.__Usual.ToObject(aRowData[(int) (oCurrAttrib.DataColInRow - 1)]);
            list.Add(new Integration.Concepts.Import.Data.CellData(oCellValue, new Integration.Concepts.Import.Data.ColumnDefinition(oCurrAttrib.DataCol)));
        }
        // The logger's current row number tags the row so importer results can refer back to sheet
        // rows.
        this.oDataToImport.AddRow(new Integration.Concepts.Import.Data.DataRow(this.oLogger.RowNo, list));


    }

    /// <summary>
    /// Compares by reference against the stored attribute objects. True for product ID and all
    /// three article identifiers, whichever is selected. ExtractProductData and both configuration
    /// builders share this rule, so the row cells and mapped columns cover the same attributes.
    /// </summary>
    private bool SkipImportAttribute(Torvoza.Galtenix.Classes.ImportAttribute oAttribute)
    {
        bool functionReturnValue;
        if(oAttribute == this.oProductIdAttribute)
        {
            functionReturnValue = true;
        }
        else if(oAttribute == this.oArticleNumberAttribute || oAttribute == this.oArticleNameAttribute || oAttribute == this.oArticleBIMIDAttribute)
        {
            functionReturnValue = true;
        }
        else
        {
            functionReturnValue = false;
        }
        return functionReturnValue;
    }

    /// <summary>
    /// Persists buffered rows as new products. A per-row factory creates a fresh Domain.Product for
    /// each row. The configuration is the one built during validation.
    /// </summary>
    private bool ImportProducts()
    {
        // The cast holds because CreateMsgLogger returns an ImportOrUpdateMessageLogger.
        // IsImporting is set before the early return so the logger reports the right mode even for
        // an empty batch.
        var importMessageLogger = (Torvoza.Galtenix.Classes.ImportOrUpdateMessageLogger) this.oLogger;
        importMessageLogger.IsImporting = true;

        if (this.oDataToImport.Rows.Count() == 0)
        {
            // Since we filter empty data rows in ExtractData function we can get 0 rows to import
            return true;
        }

        try
        {
            var productImporter = new Integration.Concepts.Import.ImporterService<Domain.Product>(new Integration.Concepts.Import.ProductImporter.ProductPermissionRightsValidator(),
                new Integration.Concepts.Import.ImportPersister<Domain.Product>(Infrastructure.ORM.DbItemMapperManager.GetInstance<Domain.Product>(), new Torvoza.Galtenix.Library.SqlExecuter()), oProject.CurrentUser);
            var result = productImporter.Import(this.oDataToImport, this.oImportConfiguration, new Integration.Concepts.Import.EmptyImportSession<Domain.Product>(), new Integration.Concepts.Import.ImportLogger(), () => new Domain.Product());
            // Any reported error logs one line per error and returns false. No imported-row count
            // is added in that case.
            if (result.Errors.Count() > 0)
            {
                foreach(var err in result.Errors)
				{
					// Context and Error are read late-bound through IVarGet, giving lines like
					// "<column text> <context description>: <error message>".
					oLogger.LogErr(string.Format("{0} {1}: {2}", Torvoza.Galtenix.Language.Language.GetLang("LANG_COL"), VulcanRTFuncs.Functions.IVarGet(VulcanRTFuncs.Functions.IVarGet(err, "Context"), "Description"), VulcanRTFuncs.Functions.IVarGet(VulcanRTFuncs.Functions.IVarGet(err, "Error"), "ErrorMessage")));
				};
                return false;
            }
            
            // Only a positive AffectedRows is added to the imported count.
            if (result.AffectedRows > 0)
            {
                importMessageLogger.IncreaseImportedRows(result.AffectedRows);
            }
        }
        catch (Integration.Concepts.Import.ImportException e)
        {
            // An ImportException is caught and logged with the localized error prefix and its
            // message.
            oLogger.LogErr(string.Format("{0}: {1}", Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), (e.Message)));
            return true;
        }

        return true;

    }

    /// <summary>
    /// Same flow as ImportProducts, but it calls Update with the update configuration. No product
    /// factory is passed, and affected rows count as updated rather than imported.
    /// </summary>
    private bool UpdateProducts()
    {
        var importMessageLogger = (Torvoza.Galtenix.Classes.ImportOrUpdateMessageLogger)oLogger;
        // Switches the shared logger to update mode before any early return.
        importMessageLogger.IsImporting = false;
        
        if (this.oDataToImport.Rows.Count() == 0)
        {
            // Since we filter empty data rows in ExtractData function we can get 0 rows to import
            return true;
        }

        try
        {
            var productImporter = new Integration.Concepts.Import.ImporterService<Domain.Product>(new Integration.Concepts.Import.ProductImporter.ProductPermissionRightsValidator(),
            new Integration.Concepts.Import.ImportPersister<Domain.Product>(Infrastructure.ORM.DbItemMapperManager.GetInstance<Domain.Product>(), new Torvoza.Galtenix.Library.SqlExecuter()), oProject.CurrentUser);

            var result = productImporter.Update(this.oDataToImport, this.oUpdateConfiguration, new Integration.Concepts.Import.EmptyImportSession<Domain.Product>(), new Integration.Concepts.Import.ImportLogger());
            
            if (result.Errors.Count() > 0)
            {
                foreach (var err in result.Errors)
                {
                    oLogger.LogErr(string.Format("{0} {1}: {2}", Torvoza.Galtenix.Language.Language.GetLang("LANG_COL"), VulcanRTFuncs.Functions.IVarGet(VulcanRTFuncs.Functions.IVarGet(err, "Context"), "Description"), VulcanRTFuncs.Functions.IVarGet(VulcanRTFuncs.Functions.IVarGet(err, "Error"), "ErrorMessage")));
                };
                return false;
            }
            
            if (result.AffectedRows > 0)
            {
                importMessageLogger.IncreaseUpdatedRows(result.AffectedRows);
            }
        }
        catch (Integration.Concepts.Import.ImportException e)
        {
            oLogger.LogErr(string.Format("{0}: {1}", Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), (e.Message)));
            return true;
        }

        return true;
        
    }

    /// <summary>
    /// The base handler runs first. Then, if the event came from one of the two combos, the new
    /// text is stored and the mandatory flags are recomputed. Any other control leaves the
    /// selections unchanged.
    /// </summary>
    public override Vulcan.__Usual ListBoxSelect(params Vulcan.__Usual[] _o)
    {
        Vulcan.__Usual uEvent = ((_o != null && _o.Length > 0) ? _o[0] : default(Vulcan.__Usual));

        base.ListBoxSelect(uEvent);

        Vulcan.VO.ControlEvent oEvent = ((Vulcan.VO.ControlEvent)(Vulcan.__Usual.ToObject(uEvent)));

        if (oEvent.Control == oArticleOptions.Control)
        {
            cSelectedArticleIDOption = ((string)(((Vulcan.VO.ComboBox)(oArticleOptions.Control)).CurrentItem));

            this.SelectedArticleOptionChanged(cSelectedArticleIDOption);
        }
        else if (oEvent.Control == this.oImportOptions.Control)
        {
            cSelectedImportOption = ((string)(((Vulcan.VO.ComboBox)(oImportOptions.Control)).CurrentItem));

            this.SelectedImportOptionChanged(cSelectedImportOption);
        }
        

        return Vulcan.__Usual._NIL;
    }

    /// <summary>
    /// Supplies the logger subtype that ImportProducts and UpdateProducts cast oLogger to, with its
    /// imported and updated message texts.
    /// </summary>
    protected override Torvoza.Galtenix.Classes.MsgLoggerShowsMessagesBase CreateMsgLogger()
    {
        return new Torvoza.Galtenix.Classes.ImportOrUpdateMessageLogger(Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCTS_WERE_IMPORTED"), Torvoza.Galtenix.Language.Language.GetLang("LANG_PRODUCTS_WERE_UPDATED"));
    }

    /// <summary>
    /// Maps attribute keys to sheet columns for update. Product ID comes first as the key, then
    /// every non-skipped attribute. Dynamic attributes use AttributeStringId and simple ones use
    /// the name of their assign symbol, so the NAME attribute maps under the key NAME.
    /// Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Integration.Concepts.Import.UpdateConfiguration CreateProductUpdateConfiguration(Vulcan.__Array aAttributes)
    {
        var configBuilder = new ProductConfigurationBuilderFromVoSettings(new Torvoza.Galtenix.Library.SqlExecuter(),
                                        Infrastructure.ORM.Property.Mapper.ItemPropertyMapperFactory.Instance);
        
        var mapColumns = new System.Collections.Generic.Dictionary<string, string>();
        
        mapColumns.Add(this.oProductIdAttribute.AttributeStringId, this.oProductIdAttribute.DataCol);

        uint nCols = VulcanRTFuncs.Functions.ALen(aAttributes);
        for (uint x = 1; x <= nCols; x += 1)
        {
            var oCurrAttrib = (Torvoza.Galtenix.Classes.ImportAttribute)Vulcan.__Usual.ToObject((aAttributes[(int) (x - 1)]));
            if(this.SkipImportAttribute(oCurrAttrib))
            {
                continue;
            }

            // The class-name check picks out dynamic specification attributes before the cast to
            // SimpleImportAttribute, which would fail for them.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oCurrAttrib), "DYNAMICIMPORTATTRIBUTE"))
            {
                var oDynCurrAttrib = (Torvoza.Galtenix.Classes.DynamicImportAttribute) (oCurrAttrib);
                mapColumns.Add(oDynCurrAttrib.AttributeStringId, oCurrAttrib.DataCol);
                continue;
            }

            var oSimpleAttrib = (Torvoza.Galtenix.Classes.SimpleImportAttribute)(oCurrAttrib);
            mapColumns.Add(VulcanRTFuncs.Functions.Symbol2String(oSimpleAttrib.AssignSymbol), oCurrAttrib.DataCol);
        }
        
        return configBuilder.GetUpdateConfiguration(mapColumns);
    }

    /// <summary>
    /// Reapplies the mandatory flags after the sheet is read. The second call recomputes the same
    /// article flags under the same conditions and also sets product ID.
    /// </summary>
    protected override void HandleSheetWasRead()
    {
        this.SelectedArticleOptionChanged(cSelectedArticleIDOption);
        this.SelectedImportOptionChanged(cSelectedImportOption);
    }

    protected override void InitializeAttributes(params Vulcan.__Usual[] a)
    {
    }

    /// <summary>
    /// The base result is kept as the return value. The mode combo sets lImport/lUpdate and builds
    /// that mode's configuration. The identification combo must hold one of the three known texts,
    /// or the method logs and returns false.
    /// </summary>
    public override bool _ValidateImportAttributes(Vulcan.__Array aAttribs)
    {
        bool functionReturnValue;
        
        bool bReturn;
        
        string cImportOption = "";
        string cArticleIDOption = "";
        
        bReturn = base._ValidateImportAttributes(aAttribs);        
        
        cImportOption = ((string)(((Vulcan.VO.ComboBox)(oImportOptions.Control)).CurrentItem));
        if (cImportOption == OPTION_IMPORT)
        {
            lImport = true;
            lUpdate = false;
        // CreateProductImportConfiguration reads cSelectedArticleIDOption as last set by
        // AddExtraSettings or ListBoxSelect, since the combo is re-read only below.
        this.oImportConfiguration = this.CreateProductImportConfiguration(aAttribs);
        }else if (cImportOption == OPTION_UPDATE)
        {
            lImport = false;
            lUpdate = true;
            this.oUpdateConfiguration = this.CreateProductUpdateConfiguration(aAttribs);
        }

        cArticleIDOption = ((string)(((Vulcan.VO.ComboBox)(oArticleOptions.Control)).CurrentItem));
        if (cArticleIDOption == OPTION_ARTICLE_NUMBER || cArticleIDOption == OPTION_ARTICLE_NAME || cArticleIDOption == OPTION_ARTICLE_BIM_ID)
        {
            this.cSelectedArticleIDOption = cArticleIDOption;
        }
        else 
        {
            this.oLogger.LogErr($"Invalid article identification option selected: '{cArticleIDOption}'");
            functionReturnValue = false;
            return functionReturnValue;
        }

        // GetImportAttributeCheckBox can return an empty value, in which case the flag stays
        // false.
        lProductIdIncluded = false;
        var checkboxProductId = this.GetImportAttributeCheckBox(PRODUCT_ID);
        if (!VulcanRTFuncs.Functions.Empty(checkboxProductId))
        {
            this.lProductIdIncluded = checkboxProductId.Value;
        }
        // A new table for each validation, so rows from an earlier run are not passed to the
        // importer again.
        this.oDataToImport = new Integration.Concepts.Import.Data.DataTable();

        functionReturnValue = bReturn;
        return functionReturnValue;
    }

    /// <summary>
    /// Same mapping as the update configuration, but the key is only the selected article
    /// identifier. If the selection matches none, the map has no key entry.
    /// </summary>
    private Integration.Concepts.Import.ImportConfiguration CreateProductImportConfiguration(Vulcan.__Array aAttributes)
    {
        var configBuilder = new ProductConfigurationBuilderFromVoSettings(new Torvoza.Galtenix.Library.SqlExecuter(), Infrastructure.ORM.Property.Mapper.ItemPropertyMapperFactory.Instance);
        var mapColumns = new System.Collections.Generic.Dictionary<string, string>();
        if(cSelectedArticleIDOption == OPTION_ARTICLE_NUMBER)
        {
            mapColumns.Add(this.oArticleNumberAttribute.AttributeStringId, this.oArticleNumberAttribute.DataCol);
        }
        else if(cSelectedArticleIDOption == OPTION_ARTICLE_NAME)
        {
            mapColumns.Add(this.oArticleNameAttribute.AttributeStringId, this.oArticleNameAttribute.DataCol);
        }
        else if(cSelectedArticleIDOption == OPTION_ARTICLE_BIM_ID)
        {
            mapColumns.Add(this.oArticleBIMIDAttribute.AttributeStringId, this.oArticleBIMIDAttribute.DataCol);
        }
        
        uint nCols = VulcanRTFuncs.Functions.ALen(aAttributes);
        for (uint x = 1; x <= nCols; x += 1)
        {
            var oCurrAttrib = (Torvoza.Galtenix.Classes.ImportAttribute)Vulcan.__Usual.ToObject((aAttributes[(int) (x - 1)]));
            if(this.SkipImportAttribute(oCurrAttrib))
            {
                continue;
            }

            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oCurrAttrib), "DYNAMICIMPORTATTRIBUTE"))
            {
                var oDynCurrAttrib = (Torvoza.Galtenix.Classes.DynamicImportAttribute) (oCurrAttrib);
                mapColumns.Add(oDynCurrAttrib.AttributeStringId, oCurrAttrib.DataCol);
                continue;
            }

            var oSimpleAttrib = (Torvoza.Galtenix.Classes.SimpleImportAttribute)(oCurrAttrib);
            mapColumns.Add(VulcanRTFuncs.Functions.Symbol2String(oSimpleAttrib.AssignSymbol), oCurrAttrib.DataCol);
        }
        return configBuilder.GetImportConfiguration(mapColumns);
    }

    /// <summary>
    /// Applies the same article rule as SelectedImportOptionChanged for a new identifier choice.
    /// Example: import mode with OPTION_ARTICLE_NAME makes article name mandatory and number and
    /// BIM ID optional, while update mode makes all three optional.
    /// </summary>
    private void SelectedArticleOptionChanged(string cSelectedOption)
    {
        this.SetMandatoryAttributeStatus(OPTION_ARTICLE_BIM_ID, (cSelectedImportOption != OPTION_UPDATE) && (cSelectedOption == OPTION_ARTICLE_BIM_ID), true);
        this.SetMandatoryAttributeStatus(OPTION_ARTICLE_NAME, (cSelectedImportOption != OPTION_UPDATE) && (cSelectedOption == OPTION_ARTICLE_NAME), true);
        this.SetMandatoryAttributeStatus(OPTION_ARTICLE_NUMBER, (cSelectedImportOption != OPTION_UPDATE) && (cSelectedOption == OPTION_ARTICLE_NUMBER), true);
    }
}
