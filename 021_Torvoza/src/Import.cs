/*
 * Checks for and installs ClickOnce updates of the running application, and builds two context
 * menus for article quantities. UpdateApplication stores a progress window and starts an
 * asynchronous update check. Its completion handler decides whether BeginUpdate runs, and
 * BeginUpdate's own handlers report download progress and the final result. The switch submenu
 * queries articles related to an occurrence and appends one action per permitted article, each
 * carrying the Article as cargo. The existing-equipment menu replaces the items it added before
 * with one action per ExistingArticle in the given array. Both menus number their appended items
 * from their own nMenuIDCount counter.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Library = Torvoza.Galtenix.Library;
using GaltenixClasses = Torvoza.Galtenix.Classes;

public class UpdateChecker
{
    
    /// <summary>
    /// Set by UpdateApplication and written to by the progress and completion handlers, which are
    /// only registered after it has been assigned.
    /// </summary>
    protected IProgressWin oProgress;
    
    /// <summary>
    /// Byte size reported by the last check that found an update.
    /// </summary>
    protected long sizeofUpdate;
    /// <summary>
    /// Only a network-deployed application can check for updates; otherwise a message box is shown
    /// and nothing else happens. The check is asynchronous, so this method returns before the
    /// result is known, and the outcome arrives through ad_CheckForUpdateCompleted. An
    /// InvalidOperationException from the deployment API is shown in the error dialog instead of
    /// propagating.
    /// </summary>
    public virtual void UpdateApplication(IProgressWin oProgressWin)
    {
        this.oProgress = oProgressWin;
        this.oProgress.AddProgLine(Languages.Language.GetLang("LANG_LOOKINGFORNEWVERSION"));
        try {
            if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed) {
                System.Deployment.Application.ApplicationDeployment ad = System.Deployment.Application.ApplicationDeployment.CurrentDeployment;
                ad.CheckForUpdateCompleted += new System.Deployment.Application.CheckForUpdateCompletedEventHandler(ad_CheckForUpdateCompleted);
                ad.CheckForUpdateProgressChanged += new System.Deployment.Application.DeploymentProgressChangedEventHandler(ad_CheckForUpdateProgressChanged);
                ad.CheckForUpdateAsync();
            }
            else
            {
                System.Windows.MessageBox.Show("This application can not be updated because it is not network deployed");
            }
        }
        catch (System.InvalidOperationException ex) {
            VulcanRTFuncs.Functions.ErrorDialog(ex);
        }
    }
    
    public virtual void ad_CheckForUpdateProgressChanged(object sender, System.Deployment.Application.DeploymentProgressChangedEventArgs e)
    {
        // Sizes are whole kilobytes by integer division, e.g. 1536 of 4096 bytes shows as 1K of
        // 4K.
        this.oProgress.AddProgLine(string.Format("{0:D}K of {1:D}K downloaded.", e.BytesCompleted / 1024, e.BytesTotal / 1024));
    }
    /// <summary>
    /// An error is handled before cancellation and availability. An optional update runs only if
    /// the user clicks OK, while a required one starts BeginUpdate after a notice with no choice.
    /// Exceptions thrown while prompting or starting the update are shown as a message rather than
    /// raised.
    /// </summary>
    public virtual void ad_CheckForUpdateCompleted(object sender, System.Deployment.Application.CheckForUpdateCompletedEventArgs e)
    {
        if (!(e.Error is null)) {
            System.Windows.MessageBox.Show("ERROR: Could not retrieve new version of the application. Reason: " + System.Environment.NewLine + e.Error.Message + System.Environment.NewLine + "Please report this error to the system administrator.");
        }
        else
        {
            // After a cancellation UpdateAvailable is not read.
            if (e.Cancelled)
            {
                System.Windows.MessageBox.Show("The update was cancelled.");
            }
            else if (e.UpdateAvailable)
            {
                this.sizeofUpdate = e.UpdateSizeBytes;
                try {
                    if (e.IsUpdateRequired == false) {
                        System.Windows.MessageBoxResult dr = System.Windows.MessageBox.Show(Languages.Language.GetLang("LANG_NEWVERSION"), Languages.Language.GetLang("LANG_UPGRADE"), System.Windows.MessageBoxButton.OKCancel);
                        if (dr == System.Windows.MessageBoxResult.OK) {
                            this.BeginUpdate();
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("A mandatory update is available for your application. We will install the update now, after which we will save all of your in-progress data and restart your application.");
                        this.BeginUpdate();
                    }
                }
                catch (System.Exception ex) {
                    System.Windows.MessageBox.Show("An error occurred during update: " + ex.Message);
                }
            }
            else
            {
                // The no-update outcome goes to the progress window rather than a message box.
                this.oProgress.AddProgLine(Languages.Language.GetLang("LANG_NO_NEW_VERSION_AVAILABLE"));
            }
        }
        
    }
    /// <summary>
    /// Final step of the update: cancellation is reported to the progress window, an error in a
    /// message box, and success with a restart prompt, because a ClickOnce update takes effect only
    /// after a restart.
    /// </summary>
    public virtual void ad_UpdateCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
    {
        // After a cancel, execution returns, so the restart message below is not shown.
        if (e.Cancelled) {
            this.oProgress.AddProgLine("The update was cancelled");
            return;
        }
        else if (!(e.Error is null)) {
            System.Windows.MessageBox.Show("ERROR: Could not install the latest version of the application. Reason: " + System.Environment.NewLine + e.Error.Message + System.Environment.NewLine + "Please report this error to the system administrator.");
            return;
        }
        System.Windows.MessageBox.Show("The application has been updated. Please restart the application for the changes to take effect", "Restart Application");
        
    }
    /// <summary>
    /// Starts the asynchronous download and install of the current deployment; the arguments are
    /// not read. Completion arrives through ad_UpdateCompleted and progress through
    /// ad_UpdateProgressChanged.
    /// </summary>
    protected virtual void BeginUpdate(params Vulcan.__Usual[] a)
    {
        System.Deployment.Application.ApplicationDeployment ad = System.Deployment.Application.ApplicationDeployment.CurrentDeployment;
        ad.UpdateCompleted += new System.ComponentModel.AsyncCompletedEventHandler(ad_UpdateCompleted);
        ad.UpdateProgressChanged += new System.Deployment.Application.DeploymentProgressChangedEventHandler(ad_UpdateProgressChanged);
        ad.UpdateAsync();
    }
    public virtual void ad_UpdateProgressChanged(object sender, System.Deployment.Application.DeploymentProgressChangedEventArgs e)
    {
        // Same kilobyte rounding as the check progress, plus the percentage, e.g. 2048 of 8192
        // bytes at 25 gives 2K out of 8K downloaded - 25% complete.
        this.oProgress.AddProgLine(
                    string.Format("{0:D}K out of {1:D}K downloaded - {2:D}% complete",
                    e.BytesCompleted / 1024,
                    e.BytesTotal / 1024,
                    e.ProgressPercentage));
    }
}
public class ArticleQuantitySwitchSubMenu:DynamicMenu
{
	public ArticleQuantitySwitchSubMenu(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// Last menu ID handed out by AppendSwitchArticleItem; each appended item takes the next value.
    /// </summary>
    protected int nMenuIDCount;
    /// <summary>
    /// Builds the submenu for one occurrence. It picks a WHERE clause by occurrence kind, then
    /// loads each matching article. It appends a switch item for every article the user may use at
    /// permission level 2, skipping the occurrence's own base article.
    /// </summary>
    public virtual void Recreate(ArticleOccurrence oAO)
    {
        Article oBaseArticle = oAO.Article;
        string cWhere = "";
        bool lFound = false;
        Vulcan.__Array aParams;

        // Only room occurrences flagged as SubArticle take the room branch; every other occurrence
        // takes the parent/child branch.
        bool lRoomArticleOrNode = (VulcanRTFuncs.Functions.IsInstanceOf(oAO, "ROOMARTICLEOCCURRENCE") && ((RoomArticleOccurrence)oAO).SubArticle);

        if (lRoomArticleOrNode) {
            // With a sub-category, the candidates are articles at that sub-category's level or any
            // level below it. The same ID fills both placeholders, e.g. SubCategoryId 5 binds 5
            // and 5.
            if (oAO.SubCategoryId != 0) {
                cWhere = " WHERE level_id IN (SELECT child_id FROM article_func_structure_tree_helper WHERE parent_id=(SELECT article_level_id FROM article_sub_category where id=?)) OR level_id=(SELECT article_level_id FROM article_sub_category where id=?) ";
                aParams = new Vulcan.__Array(oAO.SubCategoryId, oAO.SubCategoryId);
            }
            else
            {
                // Without a sub-category, the candidates are the children of the original
                // article's parent (or of the article itself when it has no parent), plus the
                // original article itself. Both placeholders take the occurrence ID.
                cWhere = " WHERE article_id IN (SELECT child_id FROM article_children WHERE parent_id = (SELECT COALESCE(parent_id, article_id) FROM article WHERE article_id=get_original_article_id(?))) OR article_id = get_original_article_id(?) ORDER BY article_func_no";
                aParams = new Vulcan.__Array(((RoomArticleOccurrence)oAO).OccurrenceID, ((RoomArticleOccurrence)oAO).OccurrenceID);
            }
        }
        else
        {
            // Other occurrences offer the base article's direct parents and direct children.
            cWhere = " WHERE article_id IN (SELECT parent_id FROM article_children WHERE child_id = ? UNION SELECT child_id FROM article_children WHERE parent_id = ?) ORDER BY article_func_no";
            aParams = new Vulcan.__Array(oBaseArticle.ID, oBaseArticle.ID);
        }

        Article oArticle;
        Vo.Library.SQLQuery qArticle = new Vo.Library.SQLQuery(this.oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " + cWhere, aParams, false);
        // If the query fails, no switch items are added, but non-room menus still get items 1389
        // and 1373 below.
        if (qArticle.Success) {
            while (!qArticle.EOF) {
                // lFound is set for every returned row, even one filtered out below, so the
                // separator can appear without a switch item above it.
                lFound = true;

                oArticle = new Article(qArticle.FieldGetIntByName("article_id"), this.oProject);
                oArticle.Load(qArticle);

                if (this.oProject.User.HasResponsibilityPermission(oArticle.Responsibility, 2) && oArticle.ID != oBaseArticle.ID)
                {
                    this.AppendSwitchArticleItem(oArticle);
                }

                qArticle.Skip();
            }
        }

        // Room sub-article menus hold only switch items. Others get items 1389 and 1373 with
        // separators, enabled only when the user holds permission level 1 on the base article's
        // responsibility.
        if (!lRoomArticleOrNode) {
            if (lFound)
            {
                this.AppendItem((Vulcan.__Usual)(-1), (Vulcan.__Usual)2);
            }

            this.AppendItem(1389);
            this.AppendItem((Vulcan.__Usual)(-1), (Vulcan.__Usual)2);
            this.AppendItem(1373);

            if (this.oProject.User.HasResponsibilityPermission(oBaseArticle.Responsibility, 1))
            {
                this.EnableItem(1373);
                this.EnableItem(1389);
            }
        }
    } // Recreate

    /// <summary>
    /// The label is the article number and name, with the BIM ID appended when it is non-empty,
    /// e.g. A100 - Pump - X7. The Article itself travels with the label as its cargo.
    /// </summary>
    public virtual void AppendSwitchArticleItem(Article oArticle)
    {
        GaltenixClasses.Action oAction;
        Vo.Library.HyperLabelWithCargo oHLWC;
        string cPrettifiedArticleLabel = "";
        cPrettifiedArticleLabel = oArticle.ArticleNumber + " - " + ((string)oArticle.Name);
        if (!VulcanRTFuncs.Functions.Empty(oArticle._BimID))
        {
            cPrettifiedArticleLabel = cPrettifiedArticleLabel + " - " + oArticle._BimID;
        }

        oHLWC = new Vo.Library.HyperLabelWithCargo(VulcanRTFuncs.Functions.String2Symbol("SwitchArticleWith"), cPrettifiedArticleLabel, Vulcan.__Usual._NIL, cPrettifiedArticleLabel);
        oHLWC.Cargo = Vulcan.__Usual.op_Implicit(oArticle);

        // The counter is bumped before use, so the Action and the EnableItem call below share the
        // new ID.
        this.nMenuIDCount = this.nMenuIDCount + 1;

        oAction = new GaltenixClasses.Action(this.nMenuIDCount, 132, 0, "", 3, this.nPermissionGroup, oHLWC);

        this.AppendItem(Vulcan.__Usual.op_Implicit(oAction));

        this.EnableItem(this.nMenuIDCount);
    } // AppendSwitchArticleItem
} // ArticleQuantitySwitchSubMenu
public class ArticleQuantityMenuExistingEquipment:_Menu
{
	public ArticleQuantityMenuExistingEquipment(params Vulcan.__Usual[] args) : base(args) { }

    
    /// <summary>
    /// IDs of the items this menu added in earlier rebuilds, used by the next RebuildFromArray to
    /// delete them.
    /// </summary>
    protected Vulcan.__Array aIds;
    
    protected int nMenuIDCount;
    /// <summary>
    /// Replaces the menu's earlier entries with one entry per ExistingArticle in a, or with a
    /// single placeholder when a is empty.
    /// </summary>
    public virtual void RebuildFromArray(Vulcan.__Array a)
    {
        uint n, nLimit;
        ExistingArticle oEA;
        
        GaltenixClasses.Action oAction;
        
        Vo.Library.HyperLabelWithCargo oHLWC;
        string cContents = "";
        // The loop counts from one as Vulcan arrays do, so element n is fetched at zero-based
        // index n - 1.
        for(n = 1; (n <= VulcanRTFuncs.Functions.ALen(this.aIds)); n = n + 1) {
            this.DeleteItem(this.aIds.__GetElement((int)n - 1));
        }
        nLimit = VulcanRTFuncs.Functions.ALen(a);
        if (nLimit==0) {
            // The placeholder's ID, as returned by Add, is recorded so that the next rebuild
            // removes it too.
            VulcanRTFuncs.Functions.AAdd(this.aIds, this.Add(Languages.Language.GetLang("LANG_NON_CHOOSEN"), new Vulcan.__Symbol("FOO"), 3, false, 3));
            
        }
        for(n = 1; (n <= nLimit); n = n + 1) {
            oEA = (ExistingArticle)Vulcan.__Usual.ToObject(a.__GetElement((int)n - 1));
            this.nMenuIDCount = this.nMenuIDCount + 1;
            
            // The slash appears only when both manufacturer and model are non-empty. E.g.
            // manufacturer M1 with an empty model gives M1, and the label becomes Name (M1)[R1].
            cContents = oEA.Manufacture + ((string)(VulcanRTFuncs.Functions.Empty(oEA.Manufacture)||VulcanRTFuncs.Functions.Empty(oEA.Model)? "" : "/")) + oEA.Model;
            oHLWC = new Vo.Library.HyperLabelWithCargo(new Vulcan.__Symbol("OPENEXISTINGARTICLE"), oEA.Name + ((string)(VulcanRTFuncs.Functions.Empty(cContents)? "" : " (" + cContents + ")")) + "[" + oEA.RegistrationNo + "]", Vulcan.__Usual._NIL, oEA.Name);
            oHLWC.Cargo = Vulcan.__Usual.op_Implicit(oEA);
            
            
            oAction = new GaltenixClasses.Action(this.nMenuIDCount, 132, 0, "", 3, 3, oHLWC);
            
            this.AppendItem(Vulcan.__Usual.op_Implicit(oAction));
            
            this.EnableItem(this.nMenuIDCount);
            // Each new ID is recorded for removal on the next rebuild.
            VulcanRTFuncs.Functions.AAdd(this.aIds, this.nMenuIDCount);
        }
    }

    // ArticleQuantityMenuExistingEquipment
}
