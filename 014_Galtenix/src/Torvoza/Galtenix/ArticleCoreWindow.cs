/*
 * Backs the article detail pane by copying an Article into edit, check-box, combo and list
 * controls, and writing the control values back on Save. PostInit runs first: it takes the Project
 * from its last argument, adds the select and clear buttons for the tender group and NKKN code,
 * sets the list styles and fills the captions. FillData then binds an Article, stores the NKKN id
 * and tender group id in fields, and fills the placement list and both combo boxes. The select and
 * clear buttons change only those two fields and their read-only text boxes, and Save later reads
 * back both the fields and the controls. The lChanged flag tracks edits and decides Save's return
 * value.
 */
using System;
using AbstractCoreWindow = Vo.ProjectLibrary.AbstractCoreWindow;

namespace Torvoza.Galtenix
{
    using Library;
    using Torvoza.Galtenix.Classes;
    using Language;
    using __Usual = Vulcan.__Usual;
    using ResizableDialog = Vo.Library.ResizableDialog;
    using SQLQuery = Vo.Library.SQLQuery;
    using TenderGroupTreeDialog = Vo.ProjectLibrary.TenderGroupTreeDialog;
    /// <summary>
    /// The controls below are laid out by the inherited window; this class only fills, reads,
    /// enables and hides them.
    /// </summary>
    public class ArticleCoreWindow : AbstractCoreWindow
    {

        /// <summary>
        /// Two-column list of placement rows, rebuilt from scratch by FillPlacment each time an
        /// article is loaded.
        /// </summary>
        protected FastSortListView oDCF_placement;

        protected Vulcan.VO.SingleLineEdit oDCF_articlename;

        protected Vulcan.VO.rightSLE oDCF_price;

        protected Vulcan.VO.SingleLineEdit oDCF_PriceDate;

        protected Vulcan.VO.SingleLineEdit oDCF_PriceComment;

        protected Vulcan.VO.SingleLineEdit oDCF_reference;

        protected Vulcan.VO.CheckBox oDCF_BIP;

        protected Vulcan.VO.ComboBox oDCF_responsibility;

        protected Vulcan.VO.ComboBox oDCF_budgetgroup;

        protected Vulcan.VO.SingleLineEdit oDCF_gmdn;

        protected Vulcan.VO.GroupBox oDCG_coding;

        protected Vulcan.VO.SingleLineEdit oDCF_changed_by;

        protected Vulcan.VO.SingleLineEdit oDCF_changed_time;

        protected Vulcan.VO.SingleLineEdit oDCF_created_time;

        protected Vulcan.VO.SingleLineEdit oDCF_tender;

        protected Vulcan.VO.FixedText oDCL_date;

        protected Vulcan.VO.FixedText oDCL_by;

        protected Vulcan.VO.SingleLineEdit oDCF_created_by;

        protected Vulcan.VO.GroupBox oDCG_status;

        protected Vulcan.VO.SingleLineEdit oDCF_articelno;

        protected Vulcan.VO.FixedText oDCL_articelno;

        protected Vulcan.VO.FixedText oDCL_last_changed;

        protected Vulcan.VO.FixedText oDCL_created;

        protected Vulcan.VO.GroupBox oDCG_general;

        protected Vulcan.VO.FixedText oDCL_ArticleName;

        protected Vulcan.VO.FixedText oDCL_price;

        protected Vulcan.VO.FixedText oDCL_pricedate;

        protected Vulcan.VO.FixedText oDCL_PriceComment;

        protected Vulcan.VO.FixedText oDCL_reference;

        protected Vulcan.VO.GroupBox oDCG_attachments;

        protected Vulcan.VO.FixedText oDCL_tender;

        protected Vulcan.VO.FixedText oDCL_gmdn;

        protected Vulcan.VO.FixedText oDCL_responsibility;

        protected Vulcan.VO.FixedText oDCL_budget_group;

        protected Vulcan.VO.CheckBox oDCF_to_be_drawn;

        protected Vulcan.VO.SingleLineEdit oDCF_bimid;

        protected Vulcan.VO.FixedText oDCL_bimid;

        /// <summary>
        /// Handler for the NKKN clear button, which PostInit creates with a symbol matching this
        /// method's name; it empties both the stored id and the shown text, so a following Save
        /// writes an empty NKKNGroupID.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public virtual void CloseNKKNGroups(params Vulcan.__Usual[] a)
        {
            this.cNKKNId = "";
            ((Vulcan.VO.TextControl)this.oDCF_gmdn).TextValue = "";
        }

        /// <summary>
        /// Besides the base resize, keeps the owner's pane 1 as wide as the owner's canvas area and
        /// fixed at a height of 236.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            "oRE"})]
        public override Vulcan.__Usual Resize(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual R__u3003;
            Vulcan.__Usual oRE = ((Vulcan.__Usual)(a.Length > 0 ? a[0] : Vulcan.__Usual._NIL));
            base.Resize(oRE);
            // Width is read late-bound through IVarGet on the owner, so the owner must expose
            // CanvasArea with a Width.
            VulcanRTFuncs.Functions.__InternalSend(this.Owner, "SetPaneSize", new Vulcan.VO.Dimension(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(this.Owner), "CanvasArea")), "Width"), ((Vulcan.__Usual)236)), (Vulcan.__Usual)1);
            R__u3003 = Vulcan.__Usual._NIL;
            return R__u3003;
        }

        /// <summary>
        /// Handler for the tender group clear button; sets the id to 0 and blanks the text, and
        /// Save writes both back as they stand.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public virtual void CloseTenderGroups(params Vulcan.__Usual[] a)
        {
            this.nTenderGroupID = 0;
            ((Vulcan.VO.TextControl)this.oDCF_tender).TextValue = "";
        }

        /// <summary>
        /// Binds the article, which must be an Article or the cast throws, and copies its values
        /// into the controls. The article and its project are stored first because FillPlacment and
        /// FillResponsibility read both.
        /// </summary>
        public override void FillData(DBItem oItem)
        {
            Article oArticle = (Article)oItem;
            this.oArticle = oArticle;
            // FillResponsibility reads the user's responsibilities through this project, so it has
            // to be set before that call.
            base.oProject = oArticle.Project;
            ((Vulcan.VO.TextControl)this.oDCF_articelno).TextValue = (string)(oArticle.ArticleNumber);
            ((Vulcan.VO.TextControl)this.oDCF_articlename).TextValue = oArticle.Name;
            ((Vulcan.VO.TextControl)this.oDCF_created_by).TextValue = oArticle.CreatedBy;
            ((Vulcan.VO.TextControl)this.oDCF_created_time).TextValue = oArticle.Created;
            ((Vulcan.VO.TextControl)this.oDCF_changed_by).TextValue = oArticle.ChangedBy;
            ((Vulcan.VO.TextControl)this.oDCF_changed_time).TextValue = oArticle.Changed;
            ((Vulcan.VO.TextControl)this.oDCF_price).TextValue = VulcanRTFuncs.Functions.AsString(oArticle.Price);
            ((Vulcan.VO.TextControl)this.oDCF_PriceComment).TextValue = oArticle.PriceComment;
            ((Vulcan.VO.TextControl)this.oDCF_PriceDate).TextValue = global::Library.Functions.FormatDateString(oArticle.PriceDate);
            ((Vulcan.VO.TextControl)this.oDCF_reference).TextValue = oArticle.PriceReference;
            ((Vulcan.VO.CheckBox)this.oDCF_BIP).Checked = oArticle.BIP;
            // The NKKN id and tender group id live in fields, not controls, because the text boxes
            // show only names; Save writes these fields back.
            this.cNKKNId = oArticle.NKKNGroupID;
            ((Vulcan.VO.TextControl)this.oDCF_gmdn).TextValue = oArticle.NKKNGroup;
            ((Vulcan.VO.TextControl)this.oDCF_gmdn).ToolTipText = oArticle.NKKNDescription;
            // TenderLevel is the tender group id; the box shows only the stored text, which
            // OpenTenderGroups later replaces with a name from the database.
            this.nTenderGroupID = oArticle.TenderLevel;
            ((Vulcan.VO.TextControl)this.oDCF_tender).TextValue = oArticle.TenderLevelText;
            this.oDCF_to_be_drawn.Checked = oArticle.ToBeDrawn;
            ((Vulcan.VO.TextControl)this.oDCF_bimid).TextValue = oArticle._BimID;
            // Both fill methods use this.oArticle, set above, rather than the oItem argument.
            this.FillPlacment();
            this.FillResponsibility();
            // Cleared last, so the values just loaded count as unchanged and a Save right after
            // reports false.
            this.lChanged = false;
        }

        /// <summary>
        /// Turns editing on or off for the editable fields and all four select/clear buttons; the
        /// tender and NKKN text boxes stay read-only in both modes because PostInit set them so.
        /// </summary>
        public virtual void SetReadOnly(bool lReadOnly)
        {
            if (lReadOnly)
            {
                this.oDCF_articlename.Disable();
                this.oDCF_price.Disable();
                this.oDCF_PriceComment.Disable();
                this.oDCF_reference.Disable();
                this.oDCF_BIP.Disable();
                this.oDCF_to_be_drawn.Disable();
                this.oDCF_bimid.Disable();
                this.oDCF_budgetgroup.Disable();
                this.oDCF_responsibility.Disable();
                this.oSelectTenderGroupPB.Disable();
                this.oClearTenderGroupPB.Disable();
                // The NKKN buttons exist only when PostInit created them for a project with
                // IsShowNKKN, so they are checked before use.
                if (!VulcanRTFuncs.Functions.Empty(this.oSelectNKKNPB))
                {
                    ((Vulcan.VO.Control)this.oSelectNKKNPB).Disable();
                    ((Vulcan.VO.Control)this.oClearNKKNPB).Disable();
                }
            }
            else
            {
                ((Vulcan.VO.Control)this.oDCF_articlename).Enable();
                ((Vulcan.VO.Control)this.oDCF_price).Enable();
                ((Vulcan.VO.Control)this.oDCF_PriceComment).Enable();
                ((Vulcan.VO.Control)this.oDCF_reference).Enable();
                ((Vulcan.VO.Control)this.oDCF_BIP).Enable();
                ((Vulcan.VO.Control)this.oDCF_to_be_drawn).Enable();
                ((Vulcan.VO.Control)this.oDCF_bimid).Enable();
                ((Vulcan.VO.Control)this.oDCF_budgetgroup).Enable();
                ((Vulcan.VO.Control)this.oDCF_responsibility).Enable();
                this.oSelectTenderGroupPB.Enable();
                this.oClearTenderGroupPB.Enable();
                if (!VulcanRTFuncs.Functions.Empty(this.oSelectNKKNPB))
                {
                    this.oSelectNKKNPB.Enable();
                    this.oClearNKKNPB.Enable();
                }
            }
        }

        protected FastSortListView oArticleTendergroups;

        protected Vulcan.VO.Control oPlacement;

        protected Article oArticle;

        /// <summary>
        /// NKKN code of the article being edited, set by FillData, OpenNKKNGroups and
        /// CloseNKKNGroups and written back by Save.
        /// </summary>
        protected string cNKKNId;

        protected Vulcan.VO.PushButton oSelectTenderGroupPB;

        protected Vulcan.VO.PushButton oClearTenderGroupPB;

        /// <summary>
        /// Left unset when the project hides NKKN; SetReadOnly checks it before use.
        /// </summary>
        protected Vulcan.VO.PushButton oSelectNKKNPB;

        protected Vulcan.VO.PushButton oClearNKKNPB;

        /// <summary>
        /// Tender group id of the article being edited, 0 after the clear button, written to
        /// TenderLevel by Save.
        /// </summary>
        protected int nTenderGroupID;

        protected ArticleManager oArticleManager;

        /// <summary>
        /// Rebuilds the placement list from Article.Placement, an array of three parallel arrays:
        /// codes, names and values. Each index gives one row, for example code "12", name "Room",
        /// value "A1" gives "12:" in NAME and "Room - A1" in VALUE.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public virtual void FillPlacment(params Vulcan.__Usual[] a)
        {
            Vulcan.__Array aArray;
            Vulcan.__Array aNames;
            Vulcan.__Array aValues;
            Vulcan.__Array aNKKN;
            Vulcan.VO.ListViewColumn u_Column = null;
            uint i = 0;
            Article oArticle = this.oArticle;
            // Rows and columns are both dropped first, so a second call does not duplicate
            // columns.
            this.oDCF_placement.DeleteAll();
            this.oDCF_placement.DeleteAllColumns();
            u_Column = new Vulcan.VO.ListViewColumn();
            ((Vulcan.VO.ListViewColumn)u_Column).NameSym = ((Vulcan.__Symbol)"NAME");
            ((Vulcan.VO.ListViewColumn)u_Column).Width = ((Vulcan.__Usual)15);
            this.oDCF_placement.AddColumn((Vulcan.VO.ListViewColumn)u_Column);
            u_Column = new Vulcan.VO.ListViewColumn();
            ((Vulcan.VO.ListViewColumn)u_Column).NameSym = ((Vulcan.__Symbol)"VALUE");
            ((Vulcan.VO.ListViewColumn)u_Column).Width = ((Vulcan.__Usual)15);
            this.oDCF_placement.AddColumn((Vulcan.VO.ListViewColumn)u_Column);
            // The columns are already in place here, so with no article the list is left empty but
            // laid out, and a message is printed.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oArticle)))
            {
                VulcanRTFuncs.Functions.QOut("Error: ArticleCoreWindow:FillPlacement() empty article");
                return;
            }
            // An empty placement leaves the list with headers only.
            aArray = (Vulcan.__Array)oArticle.Placement;
            if (!VulcanRTFuncs.Functions.Empty(aArray))
            {
                aNKKN = (Vulcan.__Array)aArray.__GetElement(0);
                aNames = (Vulcan.__Array)aArray.__GetElement(1);
                aValues = (Vulcan.__Array)aArray.__GetElement(2);
                {
                    Vulcan.VO.ListViewItem oItem = null;
                    unchecked
                    {
                        // The row count comes from the code array; the name and value arrays are
                        // read at the same indexes, so they need at least as many entries. The
                        // loop counts from 1 and indexes with i - 1.
                        var step1 = VulcanRTFuncs.Functions.ALen(aNKKN);
                        for (i = 1; i <= step1; i++)
                        {
                            oItem = new Vulcan.VO.ListViewItem();
                            ((Vulcan.VO.ListViewItem)oItem).SetValue((aNKKN.__GetElement(((int)i - 1)) + ":"), ((Vulcan.__Symbol)"NAME"));
                            ((Vulcan.VO.ListViewItem)oItem).SetValue((aNames.__GetElement(((int)i - 1)) + " - " + aValues.__GetElement(((int)i - 1))), ((Vulcan.__Symbol)"VALUE"));
                            this.oDCF_placement.AddItem((Vulcan.VO.ListViewItem)oItem);
                        }
                    }
                }
            }
            // Column widths are fitted to the new content after every rebuild.
            this.oDCF_placement.Autosize();
        }

        /// <summary>
        /// Hides the created and last-changed fields, their labels and the status group box;
        /// ShowInfo shows the same nine controls again.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public virtual Vulcan.__Usual HideInfo(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual R__u3003;
            ((Vulcan.VO.Control)this.oDCF_changed_by).Hide();
            ((Vulcan.VO.Control)this.oDCF_changed_time).Hide();
            ((Vulcan.VO.Control)this.oDCF_created_by).Hide();
            ((Vulcan.VO.Control)this.oDCF_created_time).Hide();
            ((Vulcan.VO.Control)this.oDCG_status).Hide();
            ((Vulcan.VO.Control)this.oDCL_last_changed).Hide();
            ((Vulcan.VO.Control)this.oDCL_created).Hide();
            ((Vulcan.VO.Control)this.oDCL_by).Hide();
            ((Vulcan.VO.Control)this.oDCL_date).Hide();
            R__u3003 = Vulcan.__Usual._NIL;
            return R__u3003;
        }

        /// <summary>
        /// Sets every label, group caption, check-box caption and tooltip from the language table;
        /// field labels get a trailing colon, and two of them pass through EscapeAmpersand.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public override void FillLanguage(params Vulcan.__Usual[] a)
        {
            ((Vulcan.VO.TextControl)this.oDCL_articelno).TextValue = (global::Library.Functions.EscapeAmpersand(Language.Language.GetLang("LANG_ARTICLE_NO") + ":"));
            ((Vulcan.VO.TextControl)this.oDCG_coding).TextValue = (Language.Language.GetLang("LANG_CODING"));
            ((Vulcan.VO.TextControl)this.oDCG_general).TextValue = (Language.Language.GetLang("LANG_GENERAL_MARKS"));
            ((Vulcan.VO.TextControl)this.oDCL_ArticleName).TextValue = (global::Library.Functions.EscapeAmpersand(Language.Language.GetLang("LANG_NAME") + ":"));
            ((Vulcan.VO.TextControl)this.oDCL_by).TextValue = (Language.Language.GetLang("LANG_BY"));
            ((Vulcan.VO.TextControl)this.oDCL_created).TextValue = (Language.Language.GetLang("LANG_CREATED"));
            ((Vulcan.VO.TextControl)this.oDCL_date).TextValue = (Language.Language.GetLang("LANG_DATETIME"));
            ((Vulcan.VO.TextControl)this.oDCL_gmdn).TextValue = (Language.Language.GetLang("LANG_NKKN") + ":");
            ((Vulcan.VO.TextControl)this.oDCL_last_changed).TextValue = (Language.Language.GetLang("LANG_LAST_CHANGED") + ":");
            ((Vulcan.VO.TextControl)this.oDCL_price).TextValue = (Language.Language.GetLang("LANG_PRICE") + ":");
            ((Vulcan.VO.TextControl)this.oDCL_PriceComment).TextValue = (Language.Language.GetLang("LANG_PRICE_COMMENT") + ":");
            ((Vulcan.VO.TextControl)this.oDCL_pricedate).TextValue = (Language.Language.GetLang("LANG_DATE") + ":");
            ((Vulcan.VO.TextControl)this.oDCL_reference).TextValue = (Language.Language.GetLang("LANG_REFERENCE") + ":");
            ((Vulcan.VO.TextControl)this.oDCL_responsibility).TextValue = (Language.Language.GetLang("LANG_RESPONSIBILITY") + ":");
            ((Vulcan.VO.TextControl)this.oDCL_tender).TextValue = (Language.Language.GetLang("LANG_TENDER_GROUP") + ":");
            ((Vulcan.VO.TextControl)this.oDCG_attachments).TextValue = (Language.Language.GetLang("LANG_ATTACHMENTS"));
            ((Vulcan.VO.TextControl)this.oDCL_budget_group).TextValue = (Language.Language.GetLang("LANG_BUDGETGROUP") + ":");
            ((Vulcan.VO.TextControl)this.oDCF_BIP).Caption = (Language.Language.GetLang("LANG_BIP"));
            ((Vulcan.VO.Control)this.oDCF_BIP).ToolTipText = (Language.Language.GetLang("LANG_BIP_TOOLTIP"));
            ((Vulcan.VO.TextControl)this.oDCF_to_be_drawn).Caption = (Language.Language.GetLang("LANG_TO_BE_DRAWN"));
            ((Vulcan.VO.TextControl)this.oDCL_bimid).TextValue = (Language.Language.GetLang("LANG_BIM_ID"));
        }

        /// <summary>
        /// Fills the responsibility and budget group combo boxes and selects the article's current
        /// values. Each responsibility entry is a pair of display name and code, and the code is
        /// matched against Article.Responsibility, trimmed and with StrEquals.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public virtual void FillResponsibility(params Vulcan.__Usual[] a)
        {
            Vulcan.__Array aResponsibilities;
            int nPos = 0;
            string cResp = "";
            string cBudgetGroup = "";
            string cName = "";
            Article oArticle = this.oArticle;
            aResponsibilities = new Vulcan.__Array();
            {
                System.Tuple<string, string> Responsibility;
                int step2 = -1;
                while (true)
                {
                    step2 = ((int)(step2 + 1));
                    if (!(step2 < this.oProject.User.WritableResponsibilitiesWithNamesForArticles.Length))
                        break;
                    Responsibility = this.oProject.User.WritableResponsibilitiesWithNamesForArticles[step2];
                    // Each combo entry is built as {name, code}, so column index 1 below is the
                    // code, not the name, even though it is read into cName.
                    VulcanRTFuncs.Functions.AAdd(aResponsibilities, (new Vulcan.__Array(Responsibility.Item2, Responsibility.Item1)));
                }
            }
            this.oDCF_responsibility.FillUsing(aResponsibilities);
            // The loop has no break, so if several entries match the last one is selected.
            cResp = oArticle.Responsibility;
            {
                int step2 = 1;
                while (true)
                {
                    if (!(step2 <= VulcanRTFuncs.Functions.ALen(aResponsibilities)))
                        break;
                    cName = (string)(aResponsibilities.__GetElement(new int[] {
                (step2 - 1),
                1}));
                    // Example: writable entries {"Sales","S"}, {"Build","B"} with cResp "B" give
                    // nPos 2.
                    if (global::Library.Functions.StrEquals(VulcanRTFuncs.Functions.AllTrim(cName), VulcanRTFuncs.Functions.AllTrim(cResp)))
                        nPos = step2;
                    step2 = ((int)(step2 + 1));
                }
            }
            // The article's responsibility is not one the user may write, so it is added at
            // position 1 with its readable name, found in ReadableResponsibilitiesWithNames, as
            // text and its code as value, then selected. When no readable name matches, the text
            // stays empty but the code is kept.
            if (nPos == 0)
            {
                string cReadName = string.Empty;
                System.Tuple<string, string> Resp;
                {
                    int step2 = -1;
                    while (true)
                    {
                        step2 = ((int)(step2 + 1));
                        if (!(step2 < this.oProject.User.ReadableResponsibilitiesWithNames.Length))
                            break;
                        Resp = this.oProject.User.ReadableResponsibilitiesWithNames[step2];
                        if (global::Library.Functions.StrEquals(VulcanRTFuncs.Functions.AllTrim(Resp.Item1), VulcanRTFuncs.Functions.AllTrim(cResp)))
                            cReadName = Resp.Item2;
                    }
                }
                // Inserting at position 1 pushes the writable entries down by one; nPos becomes 1
                // to point at the new entry.
                this.oDCF_responsibility.AddItem(cReadName, ((Vulcan.__Usual)1), cResp);
                nPos = ((int)(nPos + 1));
            }
            this.oDCF_responsibility.CurrentItemNo = ((Vulcan.__Usual)nPos);
            // The same local array is reused for the budget groups, so the matching below reads
            // column 1 of each budget group entry.
            aResponsibilities = this.oArticleManager.BudgetGroups;
            cBudgetGroup = oArticle.BudgetGroup;
            this.oDCF_budgetgroup.FillUsing(aResponsibilities);
            // A "none chosen" entry goes in at position 1, so each budget group sits one position
            // below its index in BudgetGroups.
            this.oDCF_budgetgroup.AddItem(Language.Language.GetLang("LANG_NON_CHOOSEN"), ((Vulcan.__Usual)1), "");
            // An empty budget group gives nPos 0, which selects position 1, the "none chosen"
            // entry.
            if (VulcanRTFuncs.Functions.Empty(cBudgetGroup))
            {
                nPos = 0;
            }
            else
            {
                {
                    int step2 = 1;
                    while (true)
                    {
                        if (!(step2 <= VulcanRTFuncs.Functions.ALen(aResponsibilities)))
                            break;
                        cName = (string)(aResponsibilities.__GetElement(new int[] {
                (step2 - 1),
                1}));
                        if (global::Library.Functions.StrEquals(VulcanRTFuncs.Functions.AllTrim(cName), VulcanRTFuncs.Functions.AllTrim(cBudgetGroup)))
                            nPos = step2;
                        step2 = ((int)(step2 + 1));
                    }
                }
            }
            // The +1 makes up for the inserted first entry: a group matched at index 2 of
            // BudgetGroups is item 3 in the combo box. Save subtracts the same 1.
            this.oDCF_budgetgroup.CurrentItemNo = ((Vulcan.__Usual)(nPos + 1));
        }

        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public virtual string GetArticleName(params Vulcan.__Usual[] a)
        {
            string cResult;
            cResult = ((string)this.oDCF_articlename.TextValue);
            return cResult;
        }

        /// <summary>
        /// Handler for the NKKN select button. It opens the NKKN list dialog and, when its Result
        /// is 1 and a selection exists, takes the selection's element 0 as the code, element 1 as
        /// the shown name and element 2 as the tooltip. The dialog is closed in every case.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public virtual void OpenNKKNGroups(params Vulcan.__Usual[] a)
        {
            NKKNListWindow oNKKNListWindow;
            Vulcan.__Array aNKKN;
            this.Pointer = new Vulcan.VO.Pointer(5);
            oNKKNListWindow = new NKKNListWindow(Vulcan.__Usual.op_Implicit(this), __Usual.op_Implicit(this.oProject));
            ((ResizableDialog)oNKKNListWindow).Show();
            if (((Vulcan.VO.DialogWindow)oNKKNListWindow).Result == ((Vulcan.__Usual)1))
            {
                // An empty selection leaves the current code and text unchanged.
                aNKKN = oNKKNListWindow.SelectedNKKN;
                if (!VulcanRTFuncs.Functions.Empty(aNKKN))
                {
                    ((Vulcan.VO.TextControl)this.oDCF_gmdn).TextValue = VulcanRTFuncs.Functions.AsString(aNKKN.__GetElement(1));
                    ((Vulcan.VO.Control)this.oDCF_gmdn).ToolTipText = VulcanRTFuncs.Functions.AsString(aNKKN.__GetElement(2));
                    this.cNKKNId = VulcanRTFuncs.Functions.AsString(aNKKN.__GetElement(0));
                }
            }
            ((ResizableDialog)oNKKNListWindow).Close();
            this.Pointer = new Vulcan.VO.Pointer(6);
        }

        /// <summary>
        /// Handler for the tender group select button. It opens the tree dialog and, when the
        /// Result is 1 and a group was picked, stores the group id and shows the name returned by
        /// the tendergroup_name SQL function for that id.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public virtual void OpenTenderGroups(params Vulcan.__Usual[] a)
        {
            this.Pointer = new Vulcan.VO.Pointer(5);
            {
                SQLQuery tendergroupsql;
                TenderGroupTreeDialog oTenderGroupTreeDialog = new TenderGroupTreeDialog(this, Vulcan.__Usual.op_Implicit(this.oProject));
                ((Vulcan.VO.DialogWindow)oTenderGroupTreeDialog).Show(((Vulcan.__Usual)3));
                if (((Vulcan.VO.DialogWindow)oTenderGroupTreeDialog).Result == ((Vulcan.__Usual)1))
                {
                    var TenderGroup = oTenderGroupTreeDialog.TenderGroup;
                    if (!VulcanRTFuncs.Functions.Empty(TenderGroup))
                    {
                        // The id is stored before the query runs; the text box is updated only
                        // when the query succeeds.
                        this.nTenderGroupID = TenderGroup.ID;
                        // The id is passed as a parameter for the single ? placeholder, and
                        // FieldGet(1) reads the first result column.
                        tendergroupsql = new SQLQuery(this.oProject.Connection, "SELECT tendergroup_name(?)", new Vulcan.__Array(TenderGroup.ID), this.oProject.Debug, false);
                        if (!tendergroupsql.Success)
                        {
                            tendergroupsql.Close();
                            return;
                        }
                        ((Vulcan.VO.TextControl)this.oDCF_tender).TextValue = VulcanRTFuncs.Functions.AsString(tendergroupsql.FieldGet(1));
                        tendergroupsql.Close();
                    }
                }
                ((Vulcan.VO.Window)oTenderGroupTreeDialog).Close();
                this.Pointer = new Vulcan.VO.Pointer(6);
            }
        }

        /// <summary>
        /// Runs once after the controls exist and must come before FillData, because FillData and
        /// FillResponsibility use the project and article manager set here. The Project arrives as
        /// uExtra, the fourth argument.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            "oWindow",
            "iCtlID",
            "oServer",
            "uExtra"})]
        public override Vulcan.__Usual PostInit(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual R__u3003;
            Vulcan.__Usual oWindow = ((Vulcan.__Usual)(a.Length > 0 ? a[0] : Vulcan.__Usual._NIL));
            Vulcan.__Usual iCtlID = ((Vulcan.__Usual)(a.Length > 1 ? a[1] : Vulcan.__Usual._NIL));
            Vulcan.__Usual oServer = ((Vulcan.__Usual)(a.Length > 2 ? a[2] : Vulcan.__Usual._NIL));
            Vulcan.__Usual uExtra = ((Vulcan.__Usual)(a.Length > 3 ? a[3] : Vulcan.__Usual._NIL));
            // The NKKN field and label are hidden, and the NKKN buttons are not created, when the
            // project does not show NKKN.
            this.oProject = (Project)(Vulcan.__Usual.ToObject(uExtra));
            if (!this.oProject.IsShowNKKN)
            {
                ((Vulcan.VO.Control)this.oDCF_gmdn).Hide(((Vulcan.__Usual)true));
                ((Vulcan.VO.Control)this.oDCL_gmdn).Hide(((Vulcan.__Usual)true));
            }
            if (this.oProject.IsShowNKKN)
            {
                // The select and clear buttons sit side by side next to the NKKN field, with a
                // second pair in the row below next to the tender field. Each button gets a symbol
                // that matches a handler method in this class.
                this.oSelectNKKNPB = new OpenButton(this, ((Vulcan.__Usual)12345), new Vulcan.VO.Point(570, 15), ((Vulcan.__Symbol) "OPENNKKNGROUPS"));
                ((Vulcan.VO.Control)this.oSelectNKKNPB).Show();
                // Each new NKKN button swaps tab order with the tender field, so moving through
                // fields with Tab does not skip them.
                global::Library.Functions.SwapTabStopOrder(this.oDCF_tender, ((Vulcan.VO.Control)this.oSelectNKKNPB));
                this.oClearNKKNPB = new ClearButton(this, ((Vulcan.__Usual)12346), new Vulcan.VO.Point(590, 15), ((Vulcan.__Symbol) "CLOSENKKNGROUPS"));
                ((Vulcan.VO.Control)this.oClearNKKNPB).Show();
                global::Library.Functions.SwapTabStopOrder(this.oDCF_tender, ((Vulcan.VO.Control)this.oClearNKKNPB));
            }
            this.oSelectTenderGroupPB = new OpenButton(this, ((Vulcan.__Usual)12124345), new Vulcan.VO.Point(570, 40), ((Vulcan.__Symbol) "OPENTENDERGROUPS"));
            ((Vulcan.VO.Control)this.oSelectTenderGroupPB).Show();
            this.oClearTenderGroupPB = new ClearButton(this, ((Vulcan.__Usual)1234456), new Vulcan.VO.Point(590, 40), ((Vulcan.__Symbol) "CLOSETENDERGROUPS"));
            ((Vulcan.VO.Control)this.oClearTenderGroupPB).Show();
            this.oProject = (Project)(Vulcan.__Usual.ToObject(uExtra));
            // BudgetGroups comes from this manager in both FillResponsibility and Save, so both
            // read the same array.
            this.oArticleManager = (ArticleManager)(object)this.oProject.ArticleManager;
            this.oDCF_placement.SetStyle(((Vulcan.__Usual)0x00800000u), true);
            this.oDCF_placement.SetExStyle(((Vulcan.__Usual)0x0200u), true);
            this.oDCF_placement.SetStyle(((Vulcan.__Usual)0x1000u), false);
            ((Vulcan.VO.Control)this.oDCF_articlename).SetFocus();
            ((Vulcan.VO.Edit)this.oDCF_tender).ReadOnly = (true);
            ((Vulcan.VO.Edit)this.oDCF_gmdn).ReadOnly = (true);
            // Captions are filled last, after every labelled control exists.
            this.FillLanguage();
            R__u3003 = Vulcan.__Usual.op_Implicit(this);
            return R__u3003;
        }

        /// <summary>
        /// Copies all control values and the stored NKKN and tender ids into the article and calls
        /// its Save. It returns true only when that save succeeds and lChanged was set, clearing
        /// the flag; an unchanged form is still saved but returns false.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public override bool Save(params Vulcan.__Usual[] a)
        {
            bool R__u3003;
            this.Pointer = new Vulcan.VO.Pointer(5);
            // These are written even when nothing changed, so the article always ends up holding
            // exactly what the controls show.
            this.oArticle.Name = ((string)this.oDCF_articlename.TextValue);
            this.oArticle.Price = ((double)this.oDCF_price.Value);
            this.oArticle.PriceComment = ((string)this.oDCF_PriceComment.TextValue);
            this.oArticle.PriceReference = ((string)this.oDCF_reference.TextValue);
            this.oArticle.BIP = ((bool)this.oDCF_BIP.Value);
            this.oArticle.NKKNGroupID = this.cNKKNId;
            this.oArticle.TenderLevel = this.nTenderGroupID;
            this.oArticle.TenderLevelText = (string)this.oDCF_tender.TextValue;
            this.oArticle.ToBeDrawn = ((bool)this.oDCF_to_be_drawn.Value);
            this.oArticle._BimID = ((string)this.oDCF_bimid.TextValue);
            // The chosen entry's value is its code, also for the unwritable entry that
            // FillResponsibility may have inserted at position 1.
            this.oArticle.Responsibility = (string)this.oDCF_responsibility.GetItemValue(this.oDCF_responsibility.CurrentItemNo);
            {
                Vulcan.__Array BudgetGroups = this.oArticleManager.BudgetGroups;
                // Item 1 is the "none chosen" entry that FillResponsibility inserted, which saves
                // as an empty budget group.
                if (this.oDCF_budgetgroup.CurrentItemNo == ((Vulcan.__Usual)1))
                {
                    this.oArticle.BudgetGroup = "";
                }
                else
                {
                    // Item n maps to BudgetGroups entry n - 1 (1-based), and the code is its
                    // column 1. For example, item 3 gives index 1 (0-based), the second group.
                    this.oArticle.BudgetGroup = (string)(BudgetGroups.__GetElement(new int[] {
                ((int)(this.oDCF_budgetgroup.CurrentItemNo - ((Vulcan.__Usual)1)) - 1),
                1}));
                }
                // A failed save shows a message and returns false, keeping lChanged set.
                if (!this.oArticle.Save())
                {
                    global::Library.Functions.ErrorMsgBox(Language.Language.GetLang("LANG_ERROR"), Language.Language.GetLang("LANG_NOT_SAVED"), ((Vulcan.VO.Window)this));
                    this.Pointer = new Vulcan.VO.Pointer(6);
                    return false;
                }
                // The return value tells the caller whether there were edits to save, not only
                // whether the save worked.
                if (this.lChanged)
                {
                    this.lChanged = false;
                    R__u3003 = true;
                }
                else
                {
                    R__u3003 = false;
                }
            }
            this.Pointer = new Vulcan.VO.Pointer(6);
            return R__u3003;
        }

        /// <summary>
        /// Sets the name from outside and marks the form changed, so the next Save returns true.
        /// </summary>
        public virtual void SetArticleName(string cName)
        {
            ((Vulcan.VO.TextControl)this.oDCF_articlename).TextValue = cName;
            this.lChanged = true;
        }

        /// <summary>
        /// Shows the nine controls that HideInfo hides.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public virtual Vulcan.__Usual ShowInfo(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual R__u3003;
            ((Vulcan.VO.Control)this.oDCF_changed_by).Show();
            ((Vulcan.VO.Control)this.oDCF_changed_time).Show();
            ((Vulcan.VO.Control)this.oDCF_created_by).Show();
            ((Vulcan.VO.Control)this.oDCF_created_time).Show();
            ((Vulcan.VO.Control)this.oDCG_status).Show();
            ((Vulcan.VO.Control)this.oDCL_last_changed).Show();
            ((Vulcan.VO.Control)this.oDCL_created).Show();
            ((Vulcan.VO.Control)this.oDCL_by).Show();
            ((Vulcan.VO.Control)this.oDCL_date).Show();
            R__u3003 = Vulcan.__Usual._NIL;
            return R__u3003;
        }

        /// <summary>
        /// Refreshes the changed-by, changed-time and price-date fields from the article, usually
        /// after a save, and leaves the form unchanged.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] {
            })]
        public override void UpdateLastChanged(params Vulcan.__Usual[] a)
        {
            // The inherited lFillingLastChangedInfo flag is raised only while these three fields
            // are written.
            this.lFillingLastChangedInfo = true;
            ((Vulcan.VO.TextControl)this.oDCF_changed_by).TextValue = (string)(this.oArticle.ChangedBy);
            ((Vulcan.VO.TextControl)this.oDCF_changed_time).TextValue = (string)(this.oArticle.Changed);
            ((Vulcan.VO.TextControl)this.oDCF_PriceDate).TextValue = (global::Library.Functions.FormatDateString(this.oArticle.PriceDate));
            this.lFillingLastChangedInfo = false;
            // Cleared after the writes, so the refreshed fields do not leave the form marked as
            // edited.
            this.lChanged = false;
        }
    }
}
