/*
 * Updates existing articles from the rows of an Excel sheet, matching each row to an article by
 * article number, name or BIM ID, whichever the user picks in an extra combo box.
 * BuildImportAttributes and InitializeAttributes set up the columns on offer.
 * _ValidateImportAttributes then fixes the chosen identifier and loads every article, the stored
 * classification entries and the classification types into memory. ImportRow looks each row up in
 * those maps, writes plain and specification fields, and adds, replaces or removes classification
 * entries, keeping the in-memory entries in step. AfterImport finishes with one SQL pass over
 * specification data. Users with restricted specification flags see only the name and BIM ID
 * columns and only their permitted specification flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Vo.ProjectLibrary;
using static VulcanRTFuncs.Functions;
using Usual = Vulcan.__Usual;

public partial class ArticleExcelUpdaterDialog : ExcelUpdaterDialog, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
    /// <summary>
    /// Localized labels shown in the identifier combo box; the selected combo text is compared with
    /// these strings, so they double as the option values.
    /// </summary>
    private string OPTION_ARTICLE_BIM_ID = Language.GetLang("LANG_BIM_ID");
    private string OPTION_ARTICLE_NAME = Language.GetLang("LANG_NAME");
    private string OPTION_ARTICLE_NUMBER = Language.GetLang("LANG_ARTICLE_NO");
    /// <summary>
    /// Assign symbols of the article columns; BuildImportAttributes keeps only the name and BIM ID
    /// ones for restricted users.
    /// </summary>
    private __Symbol SYMBOL_ARTICLE_BIM_ID = new __Symbol("_BIMID");
    private __Symbol SYMBOL_ARTICLE_NAME = new __Symbol("NAME");
    private __Symbol SYMBOL_ARTICLE_NUMBER = new __Symbol("ARTICLENUMBER");
    /// <summary>
    /// Columns whose assign symbol starts with this prefix carry a classification code, and the
    /// rest of the symbol is the classification type id.
    /// </summary>
    private const string CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX = "CLASSIFICATIONCODE";
    private GUIElementComboBox oArticleOptions;
    private string cSelectedArticleIDOption = "";
    /// <summary>
    /// Articles keyed by the chosen identifier, first occurrence only; oDuplicateArticles holds one
    /// later article for each key seen more than once.
    /// </summary>
    private Dictionary<string, Article> oAllArticles;
    private Dictionary<string, Article> oDuplicateArticles;
    /// <summary>
    /// Classification code columns keyed by classification type id, filled by BuildImportAttributes
    /// and empty for restricted users.
    /// </summary>
    private Dictionary<int, SimpleImportAttribute> oClassificationEntryCodeAttributeMap;
    private Dictionary<int, ClassificationTypeInfo> oClassificationTypeInfoMap;
    /// <summary>
    /// Current classification entries: article id, then classification type id, then the entry;
    /// ImportRow keeps it in step with what it saves.
    /// </summary>
    private Dictionary<int, Dictionary<int, ItemClassificationEntryData>> oClassificationEntryDataMap;

    // The owner is a VO window (ProjectWindow) or a window handle (ArticleExcelUpdaterDialogStarter).
    public ArticleExcelUpdaterDialog(object oOwner, Project oProject)
        : base(oOwner, oProject, true)
    {
        this.Caption = Language.GetLang("LANG_UPDATE_ARTICLES_FROM_EXCEL");
        this.lEnableMatchedFields = true;
        this.cNumberOfRowsAffected = Language.GetLang("LANG_ARTICLES_WERE_UPDATED");

        // Applies mandatory and read-only states for whatever option the field holds at this
        // point.
        this.SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
    }

    /// <summary>The closing listener (the dialog host) is told the result before the dialog closes.</summary>
    [ClipperCallingConvention(new string[] { "nResult" })]
    public override Usual EndDialog(params Usual[] a)
    {
        Usual nResult = a != null && a.Length > 0 ? a[0] : default(Usual);
        if (this.DialogClosingEvent != null)
            this.DialogClosingEvent(this, (int)nResult);
        return base.EndDialog(nResult);
    }

    public override void AddExtraSettings(DynamicGUIDrawer oDrawer)
    {
        // Article number is the default identifier each time the extra settings are drawn.
        this.cSelectedArticleIDOption = this.OPTION_ARTICLE_NUMBER;

        List<Usual> lValues = new List<Usual>();
        // Each item is a pair whose two halves are the same localized label, so the combo's
        // current item is one of the OPTION_ strings.
        lValues.Add(new Usual(new __Array(new Usual[] { OPTION_ARTICLE_NUMBER, OPTION_ARTICLE_NUMBER })));
        lValues.Add(new Usual(new __Array(new Usual[] { OPTION_ARTICLE_NAME, OPTION_ARTICLE_NAME })));
        lValues.Add(new Usual(new __Array(new Usual[] { OPTION_ARTICLE_BIM_ID, OPTION_ARTICLE_BIM_ID })));

        oArticleOptions = new GUIElementComboBox(new __Array(lValues.ToArray()), 4, new Dimension(210, 20), "", false);
        this.oArticleOptions.DefaultVal = cSelectedArticleIDOption;

        oDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ARTICLE"), this.oArticleOptions);
    }

    [ClipperCallingConvention(new string[] { })]
    public override bool AfterImport(params Usual[] a)
    {
        bool lRetVal;
        bool lSQLQuerySuccesful = true;

        // Runs only if some row was updated and specification fields took part in the import.
        if (this.oLogger.AffectedRows > 0 && this.IncludeDynamicAttributeInImport())
        {
            // For every article with data in a field f2 whose disabled_by entries 3, 2 and 1 name
            // f1's group, group element and field in the same flag, this adds a true logical value
            // for the logical field f1. NOT EXISTS skips articles that already have a row for f1,
            // and DISTINCT collapses several f2 fields that point at the same f1.
            string cSQLStatement = "INSERT INTO article_data(flag_no, group_no, group_element_no, field_no, logical_data, article_id) " +
                "SELECT DISTINCT " +
                    "f1.flag_no, " +
                    "f1.group_no, " +
                    "f1.group_element_no, " +
                    "f1.field_no, " +
                    "true, " +
                    "d2.article_id " +
                "FROM article_field f1, article_field f2, article_data d2 " +                
                "WHERE " +
                    "f1.type='l' " +
                    "AND f1.flag_no=f2.flag_no " +
                    "AND trim(f2.disabled_by[3])=f1.group_no " +
                    "and trim(f2.disabled_by[2]) = f1.group_element_no " +
                    "and trim(f2.disabled_by[1]) = f1.field_no " +
                    "AND d2.flag_no=f2.flag_no " +
                    "and d2.group_no=f2.group_no " +
                    "AND d2.group_element_no=f2.group_element_no " +
                    "AND d2.field_no=f2.field_no " +
                    "AND NOT EXISTS (select * from article_data d1 WHERE d1.flag_no=f1.flag_no and d1.group_no=f1.group_no " +
                        "AND d1.group_element_no=f1.group_element_no AND d1.field_no=f1.field_no AND d1.article_id=d2.article_id)";

            SQLQuery oSQLQuery = new SQLQuery(this.oProject.Connection, cSQLStatement, null);

            lSQLQuerySuccesful = oSQLQuery.Success;

            oSQLQuery.Close();
        }

        // base.AfterImport runs even when the query failed, because it is evaluated first; the
        // result is true only if both succeeded.
        lRetVal = base.AfterImport() && lSQLQuerySuccesful;

        return lRetVal;
    }

    [ClipperCallingConvention(new string[] { "oControlEvent" })]
    public override Usual ListBoxSelect(params Usual[] a)
    {
        Usual uEvent = default(Usual);
        if (a != null && a.Length > 0)
            uEvent = a[0];

        // The base handler runs first for every list box event; the identifier logic below reacts
        // only to the option combo.
        base.ListBoxSelect(uEvent);

        ControlEvent oControlEvent = (ControlEvent)Usual.ToObject(uEvent);

        if (oControlEvent.Control == this.oArticleOptions.Control)
        {
            this.cSelectedArticleIDOption = (string)((Vulcan.VO.ComboBox)this.oArticleOptions.Control).CurrentItem;

            this.SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
        }

        return Usual._NIL;
    }

    /// <summary>
    /// Exactly one identifier attribute becomes mandatory. For restricted users, only the chosen
    /// identifier's controls stay editable; an option matching none of the three, such as an empty
    /// string, changes no read-only state.
    /// </summary>
    private void SelectedArticleOptionChanged(string cSelectedOption)
    {
        SetMandatoryAttributeStatus(OPTION_ARTICLE_BIM_ID, cSelectedOption == OPTION_ARTICLE_BIM_ID, false);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_NAME, cSelectedOption == OPTION_ARTICLE_NAME, false);
        SetMandatoryAttributeStatus(OPTION_ARTICLE_NUMBER, cSelectedOption == OPTION_ARTICLE_NUMBER, true);

        if (this.oProject.User.IsArticleSpecificationFlagRestricted)
        {
            if (cSelectedOption == OPTION_ARTICLE_BIM_ID)
            {
                SetAttributeControlsReadOnly(OPTION_ARTICLE_BIM_ID, false);
                SetAttributeControlsReadOnly(OPTION_ARTICLE_NAME, true);
                SetAttributeControlsReadOnly(OPTION_ARTICLE_NUMBER, true);
            }
            else if (cSelectedOption == OPTION_ARTICLE_NAME)
            {
                SetAttributeControlsReadOnly(OPTION_ARTICLE_BIM_ID, true);
                SetAttributeControlsReadOnly(OPTION_ARTICLE_NAME, false);
                SetAttributeControlsReadOnly(OPTION_ARTICLE_NUMBER, true);
            }
            else if (cSelectedOption == OPTION_ARTICLE_NUMBER)
            {
                SetAttributeControlsReadOnly(OPTION_ARTICLE_BIM_ID, true);
                SetAttributeControlsReadOnly(OPTION_ARTICLE_NAME, true);
                SetAttributeControlsReadOnly(OPTION_ARTICLE_NUMBER, false);
            }
        }
    }

    /// <summary>
    /// The base validation result is kept, but an unknown identifier option fails the validation on
    /// its own, before any data is loaded.
    /// </summary>
    public override bool _ValidateImportAttributes(__Array aAttribs)
    {
        bool lRetVal;
        string cMatchAttribute = "";
        lRetVal = base._ValidateImportAttributes(aAttribs);

        cMatchAttribute = (string)((Vulcan.VO.ComboBox)this.oArticleOptions.Control).CurrentItem;

        if ( cMatchAttribute == OPTION_ARTICLE_NUMBER || cMatchAttribute == OPTION_ARTICLE_NAME || cMatchAttribute == OPTION_ARTICLE_BIM_ID)
            this.cSelectedArticleIDOption = cMatchAttribute;
        else
        {
            this.oLogger.LogErr("Invalid article identification option selected: '" + cMatchAttribute + "'");
            return false;
        }

        // Reloaded on every validation, so rows are matched against the database as it stands now;
        // LoadArticleMaps relies on cSelectedArticleIDOption being set just above.
        this.LoadArticleMaps();
        this.LoadClassificationEntryDataMap();
        this.LoadClassificationTypeInfoMap();

        return lRetVal;
    }

    /// <summary>
    /// Builds the key maps from all articles. If two articles share a key, for example two with
    /// number "A1", the first stays in oAllArticles and the second goes to oDuplicateArticles, and
    /// ImportRow then rejects "A1" as ambiguous. Articles with an empty key are stored under "",
    /// but ImportRow never looks that key up.
    /// </summary>
    private void LoadArticleMaps()
    {
        bool lIsArticleNumber = false;
        bool lIsArticleName = false;
        bool lIsBimID = false;

        oAllArticles = new Dictionary<string, Article>();
        oDuplicateArticles = new Dictionary<string, Article>();

        if (this.cSelectedArticleIDOption == this.OPTION_ARTICLE_NUMBER)
            lIsArticleNumber = true;
        else if (this.cSelectedArticleIDOption == this.OPTION_ARTICLE_NAME)
            lIsArticleName = true;
        else if (this.cSelectedArticleIDOption == this.OPTION_ARTICLE_BIM_ID)
            lIsBimID = true;

        string cSQLStatement = "SELECT a.*, " +
                                        "n.name as nkkn_name, n.description as nkkn_description, " +
                                        "tendergroup_name(a.tender_id) as tender_level_name, " +
                                        "(select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, " +
                                        "(SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " +
                                " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " +
                                " ORDER BY article_func_no";

        SQLQuery oQuery = new SQLQuery(this.oProject.Connection, cSQLStatement, null);

        // On a failed query both maps stay empty, so every row is logged as not found.
        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }

        while (!oQuery.EOF)
        {
            // The article is built from the current query row, which carries the extra columns
            // selected above.
            Article oArticle = new Article(Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id")), this.oProject, oQuery, true);

            string cKey = "";

            if (lIsArticleNumber)
                cKey = oArticle.ArticleNumber;
            else if (lIsArticleName)
                cKey = oArticle.Name;
            else if (lIsBimID)
                cKey = oArticle.BimID;

            if (oAllArticles.ContainsKey(cKey))
            {
                if (!oDuplicateArticles.ContainsKey(cKey))
                    oDuplicateArticles.Add(cKey, oArticle);
            }
            else
            {
                oAllArticles.Add(cKey, oArticle);
            }

            oQuery.Skip(1);
        }

        oQuery.Close();
    }

    /// <summary>
    /// The row's item is found by the chosen identifier column (a row without one is skipped, an
    /// unknown or ambiguous one is logged); its columns and specification fields are written, the
    /// item saved if it changed, and its classification codes set: a new type gets an entry, a
    /// changed code replaces the entry, an empty cell removes it.
    /// </summary>
    public override bool ImportRow(__Array aRowData, __Array aAttributes)
    {
        // Reset for every row; the field and article saves below set it again.
        this.oLogger.CurrentRowAffected = false;
        ImportAttribute oKeyAttribute = this.GetExcelImportAttribute(this.cSelectedArticleIDOption).Attribute;
        // DataColInRow is 1-based, and 0 means the identifier column is not mapped; the key is
        // then empty and the row is skipped.
        string cKey = oKeyAttribute.DataColInRow > 0 ? Library.Functions.FromExcelToString(aRowData.__GetElement(oKeyAttribute.DataColInRow - 1)) : "";
        if (Empty(cKey))
            return true;
        // Duplicate and unknown keys are only logged and return true, so the import goes on; false
        // is returned only when writing or saving fails.
        if (this.oDuplicateArticles.ContainsKey(cKey))
        {
            this.oLogger.LogErr(string.Format(Language.GetLang("LANG_MORE_THAN_ONE_ARTICLE_HAS"), this.cSelectedArticleIDOption, cKey));
            return true;
        }
        if (!this.oAllArticles.ContainsKey(cKey))
        {
            this.oLogger.LogErr(string.Format(Language.GetLang("LANG_COULD_NOT_FIND_AN_ARTICLE_WITH"), this.cSelectedArticleIDOption, cKey));
            return true;
        }
        Article oArticle = this.oAllArticles[cKey];
        bool lDynamic = this.IncludeDynamicAttributeInImport();
        // The field data manager must point at this article before the attribute loop writes
        // specification fields into it.
        if (lDynamic)
            this.oFieldDataManager.Item = oArticle;
        for (int i = 1; i <= (int)ALen(aAttributes); i++)
        {
            ImportAttribute oAttribute = (ImportAttribute)Usual.ToObject(aAttributes[i - 1]);
            // Classification code columns are left out here and are handled through
            // oClassificationEntryCodeAttributeMap below.
            if (this.SkipAttribute(oAttribute))
                continue;
            if (!oAttribute.ImportData(oArticle, aRowData))
            {
                this.oLogger.LogErrCol(oAttribute, Language.GetLang("LANG_ERROR_WHEN_IMPORTING_ATTRIBUTE"));
                return false;
            }
        }
        if (lDynamic)
        {
            // Only SAVE_SUCCESS marks the row as affected; any other result that is not a failure
            // leaves the flag as it was.
            SaveResult eResult = this.oFieldDataManager.SaveOptimized();
            if (eResult == SaveResult.SAVE_FAILURE)
            {
                this.oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_FIELD"));
                return false;
            }
            if (eResult == SaveResult.SAVE_SUCCESS)
                this.oLogger.CurrentRowAffected = true;
        }
        if (oArticle.HasChanged)
        {
            if (!oArticle.Save())
            {
                this.oLogger.LogErr(Language.GetLang("LANG_ERROR_SAVING_ARTICLE"));
                return false;
            }
            this.oLogger.CurrentRowAffected = true;
        }
        ItemClassificationEntryDataImporter oEntryImporter = new ItemClassificationEntryDataImporter();
        Dictionary<int, ItemClassificationEntryData> oItemEntries;
        // An article with no stored classifications gets an empty map, kept in the shared map so
        // later rows for it see what this row adds.
        if (!this.oClassificationEntryDataMap.TryGetValue(oArticle.ID, out oItemEntries))
        {
            oItemEntries = new Dictionary<int, ItemClassificationEntryData>();
            this.oClassificationEntryDataMap[oArticle.ID] = oItemEntries;
        }
        foreach (KeyValuePair<int, SimpleImportAttribute> oCodeAttribute in this.oClassificationEntryCodeAttributeMap)
        {
            if (!oCodeAttribute.Value.IncludeInImport)
                continue;
            // The cell is trimmed, so a cell holding only spaces counts as empty and removes the
            // entry.
            string cCode = Library.Functions.FromExcelToString(aRowData.__GetElement(oCodeAttribute.Value.DataColInRow - 1)).Trim();
            ItemClassificationEntryData oEntryData;
            bool lHasEntry = oItemEntries.TryGetValue(oCodeAttribute.Key, out oEntryData);
            if (Empty(cCode))
            {
                if (lHasEntry)
                {
                    oEntryData.Deleted = true;
                    oEntryImporter.AddEntryData(oEntryData);
                }
                continue;
            }
            ClassificationTypeInfo oTypeInfo;
            int nEntryId;
            // An unknown type or code is logged against its column, and the article's existing
            // entry for that type is left untouched.
            if (!this.oClassificationTypeInfoMap.TryGetValue(oCodeAttribute.Key, out oTypeInfo) || !oTypeInfo.Entries.TryGetValue(cCode, out nEntryId))
            {
                this.oLogger.LogErrCol(oCodeAttribute.Value, string.Format(Language.GetLang("LANG_UNABLE_TO_GET_CLASSIFICATION_FROM_CODE"), cCode));
                continue;
            }
            if (!lHasEntry)
            {
                oEntryData = new ItemClassificationEntryData(oArticle.ID, oCodeAttribute.Key, oArticle.ArticleNumber) { NewEntry = true };
                oItemEntries.Add(oCodeAttribute.Key, oEntryData);
            }
            // Setting the entry id on an existing entry is what a changed code turns into; the
            // entry is queued only if it is new or reports a change.
            oEntryData.ClassificationEntryId = nEntryId;
            if (oEntryData.NewEntry || oEntryData.HasChanged)
                oEntryImporter.AddEntryData(oEntryData);
        }
        // One save per row, covering every add, change and removal queued above.
        oEntryImporter.Save(this.oProject, this.oLogger);
        // What is saved is stored now: a later row for the same item updates it.
        foreach (int nKey in new List<int>(oItemEntries.Keys))
        {
            if (oItemEntries[nKey].Deleted)
                oItemEntries.Remove(nKey);
            else
                oItemEntries[nKey].NewEntry = false;
        }
        // The count goes up once per row, even when both the specification fields and the article
        // were saved.
        if (this.oLogger.CurrentRowAffected)
            this.oLogger.IncreaseAffectedRows(1);
        return true;
    }

    private void LoadClassificationTypeInfoMap()
    {
        this.oClassificationTypeInfoMap = ClassificationTypeInfo.LoadArticleTypes(this.oProject);
    }

    /// <summary>
    /// Builds the map from every stored article classification. One row per article and type is
    /// expected, since a second would make Add throw.
    /// </summary>
    private void LoadClassificationEntryDataMap()
    {
        this.oClassificationEntryDataMap = new Dictionary<int, Dictionary<int, ItemClassificationEntryData>>();

        SQLQuery oQuery = new SQLQuery(this.oProject.Connection, "SELECT ac.*, a.article_func_no FROM article_classification ac LEFT JOIN article a ON (a.article_id = ac.article_id) ORDER BY ac.article_id", new __Array(), false);

        if (!oQuery.Success)
        {
            oQuery.Close();
            return;
        }

        while (!oQuery.EOF)
        {
            int nIOId = Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id"));

            Dictionary<int, ItemClassificationEntryData> oItemDataMap;

            if (this.oClassificationEntryDataMap.ContainsKey(nIOId))
                oItemDataMap = this.oClassificationEntryDataMap[nIOId];
            else
            {
                oItemDataMap = new Dictionary<int, ItemClassificationEntryData>();
                this.oClassificationEntryDataMap.Add(nIOId, oItemDataMap);
            }

            // The LEFT JOIN leaves article_func_no null for classification rows without a matching
            // article.
            ItemClassificationEntryData oEntryData = new ItemClassificationEntryData(
                nIOId,
                Library.Functions.FromDBToInt(oQuery.FieldGetByName("classification_entry_id")),
                Library.Functions.FromDBToInt(oQuery.FieldGetByName("classification_type_id")),
                Library.Functions.FromDBToString(oQuery.FieldGetByName("article_func_no"))
            );

            oItemDataMap.Add(oEntryData.ClassificationTypeId, oEntryData);

            oQuery.Skip(1);
        }

        oQuery.Close();
    }

    [ClipperCallingConvention(new string[] { })]
    public override __Array BuildImportAttributes(params Usual[] a)
    {
        __Array aRetAttribs, aTempAttribs;

        // The window cache, field data manager and specification name are set here, before the
        // base class builds the dynamic attributes from them.
        this.oWindowCache = this.oProject.ArticleTypeWindowCache;
        this.oFieldDataManager = new ArticleFieldDataManager(this.oProject);
        this.cDynDataName = Language.GetLang("LANG_SPESIFICATION");

        ArticleManager oManager = (ArticleManager)this.oProject.ArticleManager;
        aTempAttribs = oManager.ImportAttribs();
        oClassificationEntryCodeAttributeMap = new Dictionary<int, SimpleImportAttribute>();

        if (this.oProject.User.IsArticleSpecificationFlagRestricted)
        {
            // Restricted users get only the name and BIM ID columns from the manager; the article
            // number column still comes from aCustomAttributes.
            __Array aRestrictedAttribs = new __Array();
            for (int i = 1; i <= ALen(aTempAttribs); i++)
            {
                SimpleImportAttribute oAtt = (SimpleImportAttribute)Usual.ToObject(aTempAttribs[i - 1]);
                if (oAtt.AssignSymbol == SYMBOL_ARTICLE_NAME 
                    || oAtt.AssignSymbol == SYMBOL_ARTICLE_BIM_ID)
                {
                    AAdd(aRestrictedAttribs, __Usual.op_Implicit(oAtt));
                }
            }
            aRetAttribs = Library.Functions.ArrayMerge(this.aCustomAttributes, aRestrictedAttribs);
        }
        else
        {
            for (int i = 1; i <= ALen(aTempAttribs); i++)
            {
                SimpleImportAttribute oAtt = (SimpleImportAttribute)Usual.ToObject(aTempAttribs[i - 1]);

                if (Empty(oAtt.AssignSymbol))
                    continue;

                string cAttributeAssignSymbol = Symbol2String(oAtt.AssignSymbol);

                // For example, a symbol "CLASSIFICATIONCODE12" maps its column to classification
                // type 12; the prefix is matched without regard to case.
                if (cAttributeAssignSymbol.ToUpper().StartsWith(CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX))
                {
                    int nTypeId = Convert.ToInt32(cAttributeAssignSymbol.Substring(CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX.Length));
                    this.oClassificationEntryCodeAttributeMap.Add(nTypeId, oAtt);
                }
            }

            aRetAttribs = Library.Functions.ArrayMerge(this.aCustomAttributes, aTempAttribs);
        }

        return aRetAttribs;
    }

    /// <summary>
    /// For restricted users, drops every specification attribute whose flag number is not in the
    /// user's allowed flags.
    /// </summary>
    protected override void HandleDynDataAttributesCreated()
    {
        if (!this.oProject.User.IsArticleSpecificationFlagRestricted)
            return;

        __Array aFilteredAttributes = new __Array();

        int nAttributesCount = (int)ALen(aDynDataAttributes);

        for (int i = 1; i <= nAttributesCount; i++)
        {
            DynamicImportAttribute oDynoAttrib = (DynamicImportAttribute)Usual.ToObject(aDynDataAttributes[i - 1]);

            string cAttributeFlagNumber = oDynoAttrib.FlagNo;

            if (this.oProject.User.ArticleSpecificationFlags.Contains(cAttributeFlagNumber))
                AAdd(aFilteredAttributes, __Usual.op_Implicit(oDynoAttrib));
        }

        aDynDataAttributes = aFilteredAttributes;
    }

    protected override void HandleSheetWasRead()
    {
        // Reapplies the mandatory and read-only states once the sheet's columns are known.
        this.SelectedArticleOptionChanged(this.cSelectedArticleIDOption);
    }

    [ClipperCallingConvention(new string[] { })]
    protected override void InitializeAttributes(params Usual[] a)
    {
        // The single custom attribute carries the article number label, so OPTION_ARTICLE_NUMBER
        // resolves to it in every mode.
        this.aCustomAttributes = new __Array(__Usual.op_Implicit(new CustomImportAttribute(Language.GetLang("LANG_ARTICLE_NO"), this.oProject)));
    }

    private bool SkipAttribute(ImportAttribute oAttribute)
    {
        bool lSkipAttribute = false;

        // Only simple attributes can be classification code columns; all other attribute kinds are
        // never skipped.
        if (IsInstanceOfUsual(__Usual.op_Implicit(oAttribute), "SIMPLEIMPORTATTRIBUTE"))
        {
            SimpleImportAttribute oSimpleAttrib = (SimpleImportAttribute)oAttribute;
            string cAttributeAssignSymbol = Symbol2String(oSimpleAttrib.AssignSymbol);

            lSkipAttribute = cAttributeAssignSymbol.StartsWith(CLASSIFICATION_CODE_ATTRIBUTE_SYMBOL_PREFIX);
        }

        return lSkipAttribute;
    }
}
