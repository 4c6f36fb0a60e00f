/*
 * Imports existing items, one per spreadsheet row, each row saved as an ExistingArticle.
 * BeforeImport clears the list of saved items. ImportRow runs every attribute against a new item
 * and saves it unless the row is empty. NotifyImportDone adds the saved items to the view window
 * after a committed import. The article-number and room columns are linked, so a room is looked up
 * for the article read from the same row.
 */
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;

using Vulcan;
using VulcanRTFuncs;
using Array = Vulcan.__Array;
using Usual = Vulcan.__Usual;
using Symbol = Vulcan.__Symbol;
using Language = Torvoza.Galtenix.Language;

public class ExistingArticleExcelImporterDialog : ExcelUpdaterDialog, Desktop.Common.Dialogs.Legacy.IVulcanDialog
{
    /// <summary>
    /// May be null, as with the window-handle constructor; NotifyImportDone then adds nothing.
    /// </summary>
    protected global::ExistingEquipmentView oViewWindow;
    /// <summary>
    /// Holds the items saved in the current run. It is reset in BeforeImport and read in
    /// NotifyImportDone.
    /// </summary>
    protected Array aEAImported;

    // The WPF start's form (ExistingArticleExcelImporterDialogStarter): a window handle as owner and no
    // list window to tell of the imported items.
    public ExistingArticleExcelImporterDialog(System.IntPtr oOwner, Project oProject) : this(oOwner, oProject, null)
    {
    }

    public ExistingArticleExcelImporterDialog(object oOwner, Project oProject, global::ExistingEquipmentView oExistingArticleViewWindow)
        : base(oOwner, oProject, true)
    {
        oViewWindow = oExistingArticleViewWindow;
        this.Caption = Language.Language.GetLang("LANG_IMPORT_EXISTING_ARTICLES_FROM_EXCEL");
        this.cNumberOfRowsAffected = Language.Language.GetLang("LANG_ARTICLES_WERE_IMPORTED");
        lEnableMatchedFields = true;
        this.lAllowStopDuringActions = true;
    }

    /// <summary>The closing listener (the dialog host) is told the result before the dialog closes.</summary>
    [Vulcan.Internal.ClipperCallingConvention(new string[] { "nResult" })]
    public override Usual EndDialog(params Usual[] a)
    {
        // Missing or empty arguments give a default result, and that result is passed to both the
        // listener and the base.
        Usual nResult = a != null && a.Length > 0 ? a[0] : default(Usual);
        if (this.DialogClosingEvent != null)
            this.DialogClosingEvent(this, (int)nResult);
        return base.EndDialog(nResult);
    }

    public override bool BeforeImport(params Usual[] a)
    {
        aEAImported = new Array();
        return true;
    }
    public override Array BuildImportAttributes(params Usual[] a)
    {
        Array aRetval;
        {
            Array aImportAttribs;
            ArticleImportAttribute oArticleAttrib;
            ExistingArticleManager oExistingArticleManager = (ExistingArticleManager)oProject.ExistingArticleManager;

            aImportAttribs = new Array();

            // Kolonnene i Excel-regnearket:
            //		Kol B: Artikkelnavn (Navn)
            //		Kol C: Registreringsnummer (RegistrationNo)
            //		Kol D: Modell (Model)
            //		Kol E: Produsent (Manufacturer)
            //		Kol F: Artikkelkode (ArticleCode)
            //		Kol G: Leverandør (Supplier)
            //		Kol H: Bygning (CurrentBuilding)
            //		Kol I: Etasje (CurrentLevel)
            //		Kol J: Rom (CurrentRoom)
            //		Kol K: Status (Status)
            //		Kol L: Kjøpt-dato (PurchaseDate)
            //		Kol M: Innkjøpspris (Price)
            //		Kol N: Flyttepris (TransferCost)
            //		Kol O: Oppgraderingskostnad (UpgradeCost)
            //		Kol P: Dagens verdi (Value)
            //		Kol Q: Avvikende spesifikasjon (DifferentSpecComment)
            //		Kol R: Kommentarer (Comment)
            //		Kol S: ArticleFuncNo (ArticleFuncNo)


            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_EQUIPMENT_NAME"), new Symbol("NAME"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_REG_NO"), new Symbol("REGISTRATIONNO"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_MODEL"), new Symbol("MODEL"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_MANUFACTURE"), new Symbol("MANUFACTURE"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_CODE"), new Symbol("ARTICLECODE"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_SUPPLIER"), new Symbol("SUPPLIER"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_BUILDING"), new Symbol("CURRENTBUILDING"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_CURRENT_LEVEL1"), new Symbol("CURRENTLEVEL1"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_CURRENT_LEVEL2"), new Symbol("CURRENTLEVEL2"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_CURRENT_ROOMNAME"), new Symbol("CURRENTROOM"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_STATUS"), new Symbol("STATUS"), "S", oProject, oExistingArticleManager.Status));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_PURCHASE_DATE"), new Symbol("PURCHASEDATE"), "D", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_PRICE"), new Symbol("PRICE"), "P", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_TRANSFER_COST"), new Symbol("TRANSFERCOST"), "N", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_UPGRADE_COST"), new Symbol("UPGRADECOST"), "N", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_VALUE"), new Symbol("VALUE"), "N", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_DIFFERENT_SPEC"), new Symbol("DIFFERENTSPECCOMMENT"), "C", oProject));

            aImportAttribs.Add(new SimpleImportAttribute(Language.Language.GetLang("LANG_COMMENT"), new Symbol("COMMENT"), "C", oProject));

            // The room column gets this attribute so it can check this column's validity and read
            // its cell in the same row.
            oArticleAttrib = new ArticleImportAttribute(Language.Language.GetLang("LANG_ARTICLE_NO"), new Symbol("ARTICLE"), oProject);
            aImportAttribs.Add(__Usual.op_Implicit(oArticleAttrib));

            // Listed after the article column; RoomImportAttribute reads oEA.Article, which the
            // article column fills when attributes run in list order.
            aImportAttribs.Add(new RoomImportAttribute(Language.Language.GetLang("LANG_TO_ROOM_FUNC_NO"),
             oProject, oArticleAttrib));

            aRetval = aImportAttribs;
        }

        return aRetval;
    }

    public override void NotifyImportDone(bool lCommitted)
    {
        // After a rollback the view is not told about items saved during the run.
        if (lCommitted && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oViewWindow)))
        {
            uint i;

            for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aEAImported); i++)
            {
                oViewWindow.AddNoFocus((ExistingArticle)__Usual.ToObject(aEAImported[i]));
            }
        }
    }

    /// <summary>
    /// Overrides with an empty body, so the base initialization never runs and all columns come
    /// from BuildImportAttributes.
    /// </summary>
    protected override void InitializeAttributes(params Usual[] a)
    {
    }



    public override bool ImportRow(Array aRowData, Array aAttribs)
    {
        bool retval;
        ExistingArticle oEA = new ExistingArticle(Vulcan.__Usual.op_Implicit(oProject));
        bool lEmptyRow;
        uint i;
        ImportAttribute oAttrib;

        lEmptyRow = true;

        // Every attribute is imported before the emptiness check, so even an all-empty row passes
        // through the item's setters.
        for (i = 1; i <= VulcanRTFuncs.Functions.ALen(aAttribs); i++)
        {
            oAttrib = (ImportAttribute)__Usual.ToObject(aAttribs[i]);
            oAttrib.ImportData(oEA, aRowData);

            // One non-empty cell in any mapped column, even just a comment, makes the row count
            // and be saved.
            if (!VulcanRTFuncs.Functions.Empty(aRowData[oAttrib.DataColInRow]))
            {
                lEmptyRow = false;
            }
        }

        if (lEmptyRow)
        {
            // An empty row is neither saved nor counted, and it does not fail the import.
            retval = true;
        }
        else
        {
            if (!oEA.Save())
            {
                oLogger.LogErr("Klarte ikke å lagre");
                // Returning false reports the row as failed; the item is not added to aEAImported.
                retval = false;
            }
            else
            {
                aEAImported.Add(__Usual.op_Implicit(oEA));
                // Only rows that were saved raise the affected-row count.
                oLogger.IncreaseAffectedRows(1);
                retval = true;
            }
        }

        return retval;
    }
}
