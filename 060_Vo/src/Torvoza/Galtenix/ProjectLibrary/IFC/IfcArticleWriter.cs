/*
 * Pushes project articles into an IFC model through an EDM connection and exports them to IFC
 * files. Callers pick a scope: explicit articles, articles by id, or an article level with its
 * descendant levels. The export and sync entry points funnel into _DoIfcSync, which updates the
 * project and then calls _IfcSyncArticles once for an article set or once per level.
 * _IfcSyncArticles resolves the articles, writes their type rows through _IfcSyncArticleCore and
 * refreshes specification data per article, advancing a shared progress dialog. The exports open a
 * temporary model into the inherited oConnection, sync, download to a file and close the model in
 * a finally block, while UpdateArticles and UpdateArticleSpec work from the array set through
 * LimitToArticles.
 */
using System;
using Library;

namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
    
    /// <summary>
    /// Class IfcArticleWriter
    /// </summary>
    public class IfcArticleWriter : IFCWriter
    {
        /// <summary>
        /// array containing instances of <see cref="Classes.Article">Classes.Article</see> or an empty array
        /// </summary>
        protected Vulcan.__Array aLimitToArticles;
        
        /// <summary>
        /// initializer
        /// </summary>
        /// <param name="oProject">a <see cref="Classes.Project">Classes.Project</see> class instance</param>
        public IfcArticleWriter(Torvoza.Galtenix.Classes.ProjectBase oProject) : 
                base((Torvoza.Galtenix.Classes.Project)(oProject))
        {
        }
        
        /// <summary>
        /// initializer
        /// </summary>
        /// <param name="oProject">a <see cref="Classes.Project">Classes.Project</see> class instance</param>
        public IfcArticleWriter(Torvoza.Galtenix.Classes.Project oProject) : 
                base(oProject)
        {
        }
        
        /// <summary>
        /// ifc sync articles, levels or all articles
        /// </summary>
        /// <param name="aArticleLevels">array containing instances of <see cref="Classes.ArticleLevel">Classes.ArticleLevel</see>class or and empty array</param>
        /// <param name="aOnlyArticles">array containing instances of <see cref="Classes.Article">Classes.Article</see> or an empty array</param>
		/// <param name="oEDMIConnection">a <see cref="Vo.Library.EDMIConnection"></see> class instance</param>
		/// <param name="lOnlyToBeDrawnArticles">a <see cref="Vulcan.__Logic"></see> variable indicating if to export only to be drawn articles</param>
		/// <param name="lUseProgress">a <see cref="Vulcan.__Logic"></see> variable inidcating if progress bar must be shown</param>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        private bool _DoIfcSync(Vulcan.__Array aArticleLevels, Vulcan.__Array aOnlyArticles, 
                Vo.Library.EDMIConnection oEDMIConnection, bool lOnlyToBeDrawnArticles, 
                [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lUseProgress = true)
        {
            // oProgressBar stays default (null) when lUseProgress is false; every later use is
            // guarded by an Empty check, so this method and _IfcSyncArticles run the same with or
            // without a dialog.
            Vo.Library.ProgressBarDialog oProgressBar = default;
            bool lRetVal;
            // The connection and its Query must both be non-empty before anything is touched;
            // otherwise an error box is shown and false is returned without updating the project.
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oEDMIConnection)))) || 
                    VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oEDMIConnection.Query))))) {
                new Vulcan.VO.ErrorBox(((Vulcan.__Usual)(Vulcan.__Usual._NIL)), ((Vulcan.__Usual)("Not connected to EDM"))).Show();
                lRetVal = false;
            } else if (VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(aArticleLevels))) && 
                    VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(aOnlyArticles)))) {
                // At least one array must carry elements; IfcSyncArticlesById reaches this branch
                // with an empty article array when none of its ids matched, and then gets false.
                global::Library.Functions.DebugOutput(((Vulcan.__Usual)("ERROR: must give at least one article or level")));
                lRetVal = false;
            } else {
                // Progress range is one unit for the project step plus two per _IfcSyncArticles
                // call. An article array is synced in one call (1 + 2 = 3); levels get one call
                // each, so three levels give 1 + 3 * 2 = 7. The two units match the two-unit skip
                // _IfcSyncArticles makes for an empty level.
                int aProgTotal = 1;
                // When articles are given, levels are ignored, even if both arrays are filled; the
                // same preference is applied again below.
                if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(aOnlyArticles)))) {
                    aProgTotal = (aProgTotal + 2);
                } else {
                    aProgTotal = (aProgTotal + ((int)VulcanRTFuncs.Functions.ALen(aArticleLevels) * 2));
                }
                if (lUseProgress) {
                    oProgressBar = new Vo.Library.ProgressBarDialog(((Vulcan.__Usual)(Vulcan.__Usual._NIL)));
                    oProgressBar.Icon = new Vulcan.VO.Icon(((Vulcan.__Usual)(new global::Resource_IDT_HOUR_GLASS())), ((Vulcan.__Usual)(Vulcan.__Usual._NIL)), ((Vulcan.__Usual)(16)), ((Vulcan.__Usual)(16)));
                    oProgressBar.Show(((Vulcan.__Usual)(3)));
                    // The range starts at 0 and UnitSize is 1, so each advance consumes one of the
                    // units counted above.
                    oProgressBar.Range = new Vulcan.VO.Range(((Vulcan.__Usual)(0)), ((Vulcan.__Usual)(aProgTotal)));
                    oProgressBar.UnitSize = 1;
                }
                if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(oProgressBar)))) {
                    // Consumes the single project unit before _UpdateProject runs.
                    oProgressBar.AdvanceAndProgress(Torvoza.Galtenix.Language.Language.GetLang("LANG_PROJECT"));
                }
                // _UpdateProject(false) runs before any article data; if it fails the dialog is
                // closed with 0 and no articles are synced.
                if (!_UpdateProject(false)) {
                    if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(oProgressBar)))) {
                        oProgressBar.EndDialog(((Vulcan.__Usual)(0)));
                    }
                    lRetVal = false;
                } else {
                    if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(aOnlyArticles)))) {
                        // Article path: a single call with a null level, so _IfcSyncArticles
                        // builds an article_id OR-list instead of a level filter. A failure closes
                        // the dialog and returns false directly.
                        if (!_IfcSyncArticles(aOnlyArticles, null, lOnlyToBeDrawnArticles, oProgressBar)) {
                            if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(oProgressBar)))) {
                                oProgressBar.EndDialog(((Vulcan.__Usual)(0)));
                            }
                            return false;
                        }
                    } else {
                        // Level path: the loop counts from 1 and converts with aL - 1 for the
                        // zero-based __GetElement. Levels run in array order and the first failing
                        // level stops the loop, leaving earlier levels already written to the
                        // model.
                        int aLvlCount = (int)VulcanRTFuncs.Functions.ALen(aArticleLevels);
                        for (int aL = 1; aL <= aLvlCount; aL++) {
                            if (!_IfcSyncArticles(null, ((Torvoza.Galtenix.Classes.ArticleLevel)(Vulcan.__Usual.ToObject(aArticleLevels.__GetElement(aL - 1)))), lOnlyToBeDrawnArticles, oProgressBar)) {
                                if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(oProgressBar)))) {
                                    oProgressBar.EndDialog(((Vulcan.__Usual)(0)));
                                }
                                return false;
                            }
                        }
                    }
                    // Success closes the dialog with 1; every failure path above closes it with 0.
                    if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(oProgressBar)))) {
                        oProgressBar.EndDialog(((Vulcan.__Usual)(1)));
                    }
                    lRetVal = true;
                }
            }
            return lRetVal;
        }
        
        /// <summary>
        /// update ifc for a article
        /// </summary>
        /// <param name="cLimitWhereClause">a <see cref="System.String">System.String</see> value for limit</param>
        /// <param name="aWhereParams">parameters for limit</param>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        public virtual bool _IfcSyncArticleCore(string cLimitWhereClause, Vulcan.__Array aWhereParams)
        {
            // The column list depends on project flags: nkkn_group only when IsShowNKKN, the
            // ns3420 columns only when IsShowNS3420ForArticle, so the row shape sent to the model
            // follows project settings.
            string cQStr = "";
            bool lRetVal;
            cQStr = "SELECT article_func_no,name,price,price_date,price_comment,price_reference,responsibility,";
            if (oProject.IsShowNKKN) {
                cQStr += "nkkn_group,";
            }
            // A null bip is turned into FALSE, so the model receives a definite flag.
            cQStr += "COALESCE(bip,FALSE) as bip,budget_group,spesification_note,to_be_drawn,";
            if (oProject.IsShowNS3420ForArticle) {
                cQStr += "ns3420_code,ns3420_revision,ns3420_text,ns3420_sub_text,ns3420_runno, ";
            }
            // A null bim_id falls back to article_func_no. The table is aliased a, so the
            // a.level_id and a.article_id clauses built in _IfcSyncArticles fit this query.
            cQStr += "COALESCE(bim_id, article_func_no) as bim_id FROM article a ";
            // An empty clause leaves the query unfiltered over the whole article table. The clause
            // text follows "WHERE " directly and ORDER BY follows the clause directly, so the
            // caller's clause supplies the spacing.
            if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(cLimitWhereClause)))) {
                cQStr += ("WHERE " + cLimitWhereClause);
            }
            cQStr += "ORDER BY article_func_no";
            // The rows, the positional aWhereParams and the target and function names go to the
            // inherited _UpdateModelUsingQueryFunction, whose result becomes this method's result.
            lRetVal = _UpdateModelUsingQueryFunction(cQStr, aWhereParams, "galteNix.galteNix_article", new Vulcan.__Array(new Vulcan.__Usual[0]), "UpdateOrCreateIfcFurnitureTypes");
            return lRetVal;
        }
        
        /// <summary>
        /// update ifc for article, require article ids or article level
        /// </summary>
        /// <param name="aArticles">a <see cref="Classes.Article">Classes.Article</see> array</param>
        /// <param name="oArticleLevel">a<see cref="Classes.ArticleLevel">Classes.ArticleLevel</see>class instance</param>
		/// <param name="lOnlyToBeDrawnArticles">a <see cref="Vulcan.__Logic"></see> indicating if to sync only to be drawn articles</param>
		/// <param name="oProgress">a <see cref="Vo.Library.ProgressBarDialog"></see> class instance</param>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        public virtual bool _IfcSyncArticles(Vulcan.__Array aArticles, Torvoza.Galtenix.Classes.ArticleLevel oArticleLevel, bool lOnlyToBeDrawnArticles, Vo.Library.ProgressBarDialog oProgress)
        {
            // cWhereClause feeds _IfcSyncArticleCore and is built next to the level query below;
            // both apply the same to_be_drawn filter, so the articles whose specs are updated
            // match the rows sent to the model.
            string cWhereClause = "";
            string cQStr = "";
            Vulcan.__Array aWhereParams = new Vulcan.__Array(new Vulcan.__Usual[0]);
            cWhereClause = "";
            // The filter clause carries no placeholder, so aWhereParams only ever holds the level
            // id or article ids.
            if (lOnlyToBeDrawnArticles) {
                cWhereClause = (cWhereClause + " to_be_drawn IS TRUE ");
            }
            aWhereParams = new Vulcan.__Array(new Vulcan.__Usual[0]);
            // Level path. With the filter on, the clause becomes " to_be_drawn IS TRUE  AND
            // a.level_id = ? " with params [level ID].
            if (!VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oArticleLevel))))) {
                if (VulcanRTFuncs.Functions.SLen(cWhereClause) != 0) {
                    cWhereClause += " AND ";
                }
                cWhereClause += " a.level_id = ? ";
                VulcanRTFuncs.Functions.AAdd(aWhereParams, ((Vulcan.__Usual)(oArticleLevel.ID)));
                // Any incoming aArticles is discarded; the level's articles are loaded from the
                // database so the spec loop below has objects with ID and BimID.
                aArticles = new Vulcan.__Array(new Vulcan.__Usual[0]);
                // Each row, including the joined nkkn columns, the tender level name and the
                // has_docs and image_count subqueries, is handed to the Article constructor
                // together with the open query.
                cQStr = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " + " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " + " WHERE a.level_id=? ";
                if (lOnlyToBeDrawnArticles) {
                    cQStr += " AND to_be_drawn IS TRUE ";
                }
                cQStr += " ORDER BY article_func_no ";
                // The level id is passed in its own parameter array here, separate from
                // aWhereParams. A failed query is closed and returns false before any model write.
                Vo.Library.SQLQuery oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQStr, new Vulcan.__Array(new Vulcan.__Usual[] { ((Vulcan.__Usual)(oArticleLevel.ID)) }));
                if (!oQuery.Success) {
                    oQuery.Close();
                    return false;
                }
                // Each row becomes an Article built from the current cursor position; Skip(1)
                // advances until EOF.
                while (!oQuery.EOF) {
                    Torvoza.Galtenix.Classes.Article oArticle = new Torvoza.Galtenix.Classes.Article((int)(oQuery.FieldGetByName("article_id")), oProject, oQuery, true);
                    VulcanRTFuncs.Functions.AAdd(aArticles, (Vulcan.__Usual.op_Implicit((oArticle))));
                    oQuery.Skip(1);
                }
                oQuery.Close();
            } else {
                // Article path: one placeholder per article. Three articles give " (a.article_id=?
                // OR a.article_id=? OR a.article_id=?)", and AEval appends their Id values in the
                // same order. aArticles must hold at least one element, since its length minus one
                // sets the repeat count.
                if (VulcanRTFuncs.Functions.SLen(cWhereClause) != 0) {
                    cWhereClause += " AND ";
                }
                cWhereClause += (" (a.article_id=? " + (VulcanRTFuncs.Functions.Replicate(" OR a.article_id=?", (VulcanRTFuncs.Functions.ALen(aArticles) - 1))) + ")");
                VulcanRTFuncs.Functions.AEval(aArticles, new AddIdToParamsCodeblock(aWhereParams));
            }
            Vulcan.__Array aArticlesCache = aArticles;
            uint aArtCount = VulcanRTFuncs.Functions.ALen(aArticlesCache);
            // With a progress dialog, an empty level skips both of its units and returns true
            // without touching the model. Without a dialog the shortcut is not taken and the core
            // sync runs with the same filter.
            if (aArtCount == 0) {
                if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(oProgress)))) {
                    oProgress.Position = (oProgress.Position + 2);
                    return true;
                }
            }
            // Model rows are written before spec data; a failure returns before the progress
            // advance and before any spec update.
            if (!_IfcSyncArticleCore(cWhereClause, aWhereParams)) {
                return false;
            }
            if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(oProgress)))) {
                // Second of the two units belonging to this call.
                oProgress.AdvanceAndProgress(Torvoza.Galtenix.Language.Language.GetLang("LANG_SPESIFICATION"));
            }
            // Spec flags are fetched once and reused for every article in the loop.
            Vulcan.__Array aSpecsToDelete = _GetSpecFlagsToDelete("article");
            // Articles are processed in list order, and the first _UpdateSpecData failure returns
            // false, leaving earlier articles' specs updated. ID and BimID come from the cached
            // objects; on the level path these are the values just read from the database.
            for (uint i = 1; i <= aArtCount; i++) {
                Torvoza.Galtenix.Classes.Article oArticle = (Torvoza.Galtenix.Classes.Article)(Vulcan.__Usual.ToObject(aArticlesCache.__GetElement((int)(i - 1))));
                if (!_UpdateSpecData("article", aSpecsToDelete, ((Vulcan.__Usual)(oArticle.ID)), ((Vulcan.__Usual)(oArticle.BimID)), false)) {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// export article to ifc file
        /// </summary>
        /// <param name="aArticles">a <see cref="Classes.Article">Classes.Article</see> array</param>
        /// <param name="cFilePath">file to export to</param>
		/// <param name="lAsXML">a <see cref="Vulcan.__Logic"></see> variable indicating if to export as xml</param>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        public virtual bool ExportArticles(Vulcan.__Array aArticles, string cFilePath, bool lAsXML)
        {
            bool lRetVal;
            // The temporary model opened here replaces the inherited oConnection for the rest of
            // the export. Open failures of either exception type are shown in an error box and
            // fall through to the Empty check.
            EDMTempConnectionManager oTempConnection = new EDMTempConnectionManager(oProject);
            try {
                oConnection = oTempConnection.OpenTemporaryModel();
            }
            catch (EdmManagerException e) {
                global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message);
            }
            catch (Torvoza.Galtenix.Library.EdmException e) {
                global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message, null);
            }
            // Without a connection there is no sync and no file; false is returned.
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oConnection))))) {
                lRetVal = false;
            } else {
                try {
                    // Articles are synced into the temporary model without the to_be_drawn filter
                    // and with a progress dialog; the file is written only after a successful
                    // sync.
                    if (!_DoIfcSync(null, aArticles, oConnection, false, true)) {
                        return false;
                    }
                    // lAsXML selects the file format handed to the download.
                    if (!oTempConnection.DownloadTemporaryModelToFile(cFilePath, lAsXML)) {
                        return false;
                    }
                    return true;
                }
                catch (EdmManagerException e) {
                    global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message);
                }
                catch (Torvoza.Galtenix.Library.EdmException e) {
                    global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message, null);
                } finally {
                    try {
                        oTempConnection.CloseTemporaryModel();
                    }
                    catch (EdmManagerException e) {
                        global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message);
                    }
                    catch (Torvoza.Galtenix.Library.EdmException e) {
                        global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message, null);
                    }
                }
                // Reached only when an exception was caught in the try; the returns inside it skip
                // this line.
                lRetVal = false;
            }
            return lRetVal;
        }
        
        /// <summary>
        /// export all from a level to an ifc file
        /// </summary>
        /// <param name="oArticleLevel">a <see cref="Classes.ArticleLevel">Classes.ArticleLevel</see> class instance</param>
        /// <param name="cFilePath">file to export to</param>
		/// <param name="lAsXML">a <see cref="Vulcan.__Logic"></see> variable indicating if to export as xml</param>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        public virtual bool ExportLevel(Torvoza.Galtenix.Classes.ArticleLevel oArticleLevel, string cFilePath, bool lAsXML)
        {
            bool lRetVal;
            Vulcan.__Array aLevels;
            EDMTempConnectionManager oTempConnection = new EDMTempConnectionManager(oProject);
            // An empty level returns false before any temporary model is opened.
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oArticleLevel))))) {
                lRetVal = false;
            } else {
                // The level comes first, then RecursiveGetChildrenLevelsOfType appends its
                // descendant levels of type ARTICLELEVEL into the same array; _DoIfcSync syncs
                // them in that order, two progress units each.
                aLevels = new Vulcan.__Array(new Vulcan.__Usual[0]);
                VulcanRTFuncs.Functions.AAdd(aLevels, (Vulcan.__Usual.op_Implicit((oArticleLevel))));
                oArticleLevel.RecursiveGetChildrenLevelsOfType(aLevels, new Vulcan.__Symbol("ARTICLELEVEL"));
                try {
                    // As in ExportArticles, the temporary model replaces oConnection and open
                    // failures are shown and fall through to the Empty check.
                    oConnection = oTempConnection.OpenTemporaryModel();
                }
                catch (EdmManagerException e) {
                    global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message);
                }
                catch (Torvoza.Galtenix.Library.EdmException e) {
                    global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message, null);
                }
                if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oConnection))))) {
                    lRetVal = false;
                } else {
                    try {
                        // Unlike IfcSyncLevel, this export includes articles not flagged
                        // to_be_drawn.
                        if (!_DoIfcSync(aLevels, null, oConnection, false, true)) {
                            return false;
                        }
                        if (!oTempConnection.DownloadTemporaryModelToFile(cFilePath, lAsXML)) {
                            return false;
                        }
                        return true;
                    }
                    catch (EdmManagerException e) {
                        global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message);
                    }
                    catch (Torvoza.Galtenix.Library.EdmException e) {
                        global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message, null);
                    } finally {
                        try {
                            oTempConnection.CloseTemporaryModel();
                        }
                        catch (EdmManagerException e) {
                            global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message);
                        }
                        catch (Torvoza.Galtenix.Library.EdmException e) {
                            global::Library.Functions.ErrorMsgBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"), e.Message, null);
                        }
                    }
                    // Reached only after a caught exception in the try.
                    lRetVal = false;
                }
            }
            return lRetVal;
        }
        
        /// <summary>
        /// update ifc for articles by id
        /// </summary>
        /// <param name="aIds">an array of ids</param>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        public virtual bool IfcSyncArticlesById(object[] aIds)
        {
            bool lRetVal;
            // A null or empty id list counts as success with nothing done.
            if (aIds == null || aIds.Length == 0) {
                return true;
            }
            // One placeholder per id; three ids give "(a.article_id=?  OR a.article_id=? OR
            // a.article_id=?)", and aIds supplies the values positionally. Rows come back ordered
            // by article_func_no, not in id order.
            string cQStr = ("SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " + " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " + " WHERE " + " (a.article_id=? ") + (VulcanRTFuncs.Functions.Replicate(" OR a.article_id=?", (uint)(aIds.Length - 1))) + ") ORDER BY a.article_func_no";
            Vo.Library.SQLQuery oQuery = Vo.Library.SQLQuery.ExecuteQuery(oProject.Connection, cQStr, aIds, false);
            Vulcan.__Array aArticles = new Vulcan.__Array(new Vulcan.__Usual[0]);
            if (!oQuery.Success) {
                oQuery.Close();
                lRetVal = false;
            } else {
                while (!oQuery.EOF) {
                    // An Article is built from each row; the query is closed before syncing.
                    VulcanRTFuncs.Functions.AAdd(aArticles, (Vulcan.__Usual.op_Implicit((new Torvoza.Galtenix.Classes.Article((int)(oQuery.FieldGetByName("article_id")), oProject, oQuery, true)))));
                    oQuery.Skip(1);
                }
                oQuery.Close();
                // Syncs through the project's EDM connection without the to_be_drawn filter and
                // without a progress dialog. If no id matched, the empty array makes _DoIfcSync
                // return false.
                lRetVal = _DoIfcSync(null, aArticles, oProject.EDM, false, false);
            }
            return lRetVal;
        }
        
        /// <summary>
        /// update ifc from a article level
        /// </summary>
        /// <param name="oArticleLevel">a <see cref="Classes.ArticleLevel">Classes.ArticleLevel</see> class instance</param>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        public virtual bool IfcSyncLevel(Torvoza.Galtenix.Classes.ArticleLevel oArticleLevel)
        {
            bool lRetVal;
            Vulcan.__Array aLevels;
            // An empty level returns false with nothing synced.
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oArticleLevel))))) {
                return false;
            }
            aLevels = new Vulcan.__Array(new Vulcan.__Usual[0]);
            VulcanRTFuncs.Functions.AAdd(aLevels, (Vulcan.__Usual.op_Implicit((oArticleLevel))));
            oArticleLevel.RecursiveGetChildrenLevelsOfType(aLevels, new Vulcan.__Symbol("ARTICLELEVEL"));
            // Syncs only to_be_drawn articles through the project's EDM connection, with a
            // progress dialog.
            lRetVal = _DoIfcSync(aLevels, null, oProject.EDM, true, true);
            return lRetVal;
        }
        
        /// <summary>
        /// update ifc for articles
        /// </summary>
        /// <param name="aArticles">a <see cref="Classes.Article">Classes.Article</see> array</param>
		/// <param name="lShowProgress">a <see cref="Vulcan.__Logic"></see> variable indicating if to show progress</param>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        public virtual bool IfcSyncArticles(Vulcan.__Array aArticles, [Vulcan.Internal.DefaultParameterValue(true, 0)] bool lShowProgress = true)
        {
            // Always restricted to to_be_drawn articles; the caller decides whether progress is
            // shown.
            return _DoIfcSync(null, aArticles, oProject.EDM, true, lShowProgress);
        }
        
        /// <summary>
        /// array to limit ifc articles to
        /// </summary>
        public virtual Vulcan.__Array LimitToArticles
        {
            set
            {
                // Stored as given with no getter; UpdateArticles reads the Id of each element and
                // UpdateArticleSpec uses the Article objects themselves.
                aLimitToArticles = ((Vulcan.__Array)(value));
            }
        }
        
        /// <summary>
        /// link element type and article, update ifc
        /// </summary>
        /// <param name="oElementType">a <see cref="Classes.IfcElementType">Classes.IfcElementType</see> instance</param>
        /// <param name="oArticle">a <see cref="Classes.Article">Classes.Article</see> instance</param>
		/// <param name="lNewArticle">a <see cref="Vulcan.__Logic"></see> variable indicating if a new article</param>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        public virtual bool LinkElementTypeAndArticle(Torvoza.Galtenix.Classes.IfcElementType oElementType, Torvoza.Galtenix.Classes.Article oArticle, bool lNewArticle)
        {
            bool lRetVal;
            Vo.Library.IfcConfigurationAttribute oConfigAttr;
            // The IFC configuration is read from the inherited oConnection.
            Vo.Library.IfcConfiguration oConfig = oConnection.Configuration;
            if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oElementType))))) {
                global::Library.Functions.DebugOutput(((Vulcan.__Usual)("ERROR: unable to sync - empty element type")));
                lRetVal = false;
            } else if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oArticle))))) {
                global::Library.Functions.DebugOutput(((Vulcan.__Usual)("ERROR: Unable to sync - empty article")));
                lRetVal = false;
            } else {
                // The configured select statement for IfcElementType/ArticleNumber names the
                // attribute that receives the article number.
                oConfigAttr = oConfig.GetAttribute("IfcElementType", "ArticleNumber");
                if (VulcanRTFuncs.Functions.Empty((Vulcan.__Usual.op_Implicit((oConfigAttr))))) {
                    // The localized message gets the entity name, attribute name and configuration
                    // name merged in.
                    new Vulcan.VO.ErrorBox(((Vulcan.__Usual)(Vulcan.__Usual._NIL)), ((Vulcan.__Usual)(global::Library.Functions.StringMergeArray(Torvoza.Galtenix.Language.Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new Vulcan.__Array(new Vulcan.__Usual[] { ((Vulcan.__Usual)("IfcElementType")), ((Vulcan.__Usual)("ArticleNumber")), ((Vulcan.__Usual)(oConfig.Name)) }))))).Show();
                    lRetVal = false;
                } else if (VulcanRTFuncs.Functions.InStr(oConfigAttr.SelectStatement, ".")) {
                    new Vulcan.VO.ErrorBox(((Vulcan.__Usual)(Vulcan.__Usual._NIL)), ((Vulcan.__Usual)("Could not write to a complex EDM expression."))).Show();
                    lRetVal = false;
                } else {
                    // The article number is written to the element type in the model first, then
                    // the database objects are updated.
                    SetAttributeValue(oElementType.ID, oConfigAttr.SelectStatement, ((Vulcan.__Usual)(oArticle.ArticleNumber)));
                    // The article is reloaded before appending, so the element type is added to
                    // its current list; an empty list is replaced by a one-element array instead.
                    oArticle.Load(null);
                    if (VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(oArticle.IfcElementTypes)))) {
                        oArticle.IfcElementTypes = new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual.op_Implicit((oElementType))) });
                    } else {
                        VulcanRTFuncs.Functions.AAdd(oArticle.IfcElementTypes, (Vulcan.__Usual.op_Implicit((oElementType))));
                    }
                    // Both sides of the link are saved: the element type with _Save(!lNewArticle),
                    // which passes true for an existing article and false for a new one, then the
                    // article.
                    oElementType.Article = oArticle;
                    oElementType._Save(!lNewArticle);
                    oArticle.Save();
                    // The article is reloaded after saving and synced alone, without the
                    // to_be_drawn filter or a progress dialog, so its IFC type and spec data
                    // follow the new link.
                    oArticle.Load(null);
                    lRetVal = _IfcSyncArticles(new Vulcan.__Array(new Vulcan.__Usual[] { (Vulcan.__Usual.op_Implicit((oArticle))) }), null, false, null);
                }
            }
            return lRetVal;
        }
        
        /// <summary>
        /// update ifc for changed articles
        /// </summary>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual bool UpdateArticles(params Vulcan.__Usual[] a)
        {
            bool lRetVal;
            string cQstr = "";
            // The params argument is not read; the scope comes from aLimitToArticles. Unlike
            // _IfcSyncArticleCore, this column list always includes the nkkn and ns3420 columns
            // and has no bim_id column.
            cQstr = "SELECT article_func_no,name,price,price_date,price_comment,price_reference,responsibility,nkkn_group,bip,budget_group,spesification_note,to_be_drawn,ns3420_code,ns3420_revision,ns3420_text,ns3420_sub_text,ns3420_runno FROM article ";
            // Only to_be_drawn articles are considered, whether a limit is set or not.
            cQstr += " WHERE to_be_drawn IS TRUE ";
            Vulcan.__Array aQueryParams = new Vulcan.__Array(new Vulcan.__Usual[0]);
            // An empty limit array sends every to_be_drawn article. Two limited articles give "
            // AND (article_id=?  OR article_id=?)", and AEval appends their Id values in that
            // order.
            uint aArtCount = VulcanRTFuncs.Functions.ALen(aLimitToArticles);
            if (aArtCount != 0) {
                cQstr += (" AND (article_id=? " + (VulcanRTFuncs.Functions.Replicate(" OR article_id=?", (aArtCount - 1))) + ")");
                VulcanRTFuncs.Functions.AEval(aLimitToArticles, new AddIdToParamsCodeblock(aQueryParams));
            }
            cQstr += " ORDER BY article_func_no";
            // Same model target and update function as _IfcSyncArticleCore.
            lRetVal = _UpdateModelUsingQueryFunction(cQstr, aQueryParams, "galteNix.galteNix_article", new Vulcan.__Array(new Vulcan.__Usual[0]), "UpdateOrCreateIfcFurnitureTypes");
            return lRetVal;
        }
        
        /// <summary>
        /// update spesification info for articles
        /// </summary>
        /// <returns>a <see cref="Vulcan.__Logic">Vulcan.__Logic</see> variable indicating success</returns>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public virtual bool UpdateArticleSpec(params Vulcan.__Usual[] a)
        {
            bool lRetVal;
            Vo.Library.SQLQuery oQuery;
            int nArticleId;
            string cBimId = "";
            Vulcan.__Array aSpecsToDelete = new Vulcan.__Array(new Vulcan.__Usual[0]);
            // Spec flags are fetched once up front for whichever branch runs.
            aSpecsToDelete = _GetSpecFlagsToDelete("article");
            // With a limit set, only the given objects are used, filtered by their ToBeDrawn
            // property; the _UpdateSpecData results are ignored and the method returns true.
            if (!VulcanRTFuncs.Functions.Empty(((Vulcan.__Usual)(aLimitToArticles)))) {
                uint aArtCount = VulcanRTFuncs.Functions.ALen(aLimitToArticles);
                for (uint nArt = 1; nArt <= aArtCount; nArt++) {
                    Torvoza.Galtenix.Classes.Article oArt = (Torvoza.Galtenix.Classes.Article)(Vulcan.__Usual.ToObject(aLimitToArticles.__GetElement((int)(nArt - 1))));
                    if (oArt.ToBeDrawn) {
                        _UpdateSpecData("article", aSpecsToDelete, ((Vulcan.__Usual)(oArt.ID)), ((Vulcan.__Usual)(oArt.BimID)), false);
                    }
                }
                lRetVal = true;
            } else {
                // Without a limit, every to_be_drawn article is read, and bimid falls back to
                // article_func_no as in _IfcSyncArticleCore. Only a failed query yields false;
                // per-article spec results are ignored.
                oQuery = new Vo.Library.SQLQuery(oProject.Connection, "select a.article_id, a.article_func_no, COALESCE(a.bim_id, a.article_func_no) AS bimid, a.name FROM article a " + " WHERE to_be_drawn IS TRUE ORDER BY article_func_no", new Vulcan.__Array(new Vulcan.__Usual[0]));
                if (!oQuery.Success) {
                    oQuery.Close();
                    return false;
                }
                while (!oQuery.EOF) {
                    nArticleId = global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id"));
                    cBimId = ((string)(oQuery.FieldGetByName("bimid")));
                    global::Library.Functions.DebugOutput(((Vulcan.__Usual)("Updating article spec for id: ")), ((Vulcan.__Usual)(nArticleId)), ((Vulcan.__Usual)(" - ")), ((Vulcan.__Usual)(cBimId)));
                    _UpdateSpecData("article", aSpecsToDelete, ((Vulcan.__Usual)(nArticleId)), ((Vulcan.__Usual)(cBimId)), false);
                    oQuery.Skip(1);
                }
                oQuery.Close();
                lRetVal = true;
            }
            return lRetVal;
        }
        
        /// <summary>
        /// codeblock adding the Id of each evaluated element to a parameter array
        /// </summary>
        private sealed class AddIdToParamsCodeblock : Vulcan.Codeblock
        {
            /// <summary>
            /// The caller's array, held by reference, so Eval appends straight into it.
            /// </summary>
            private Vulcan.__Array aParams;
            
            /// <summary>
            /// base(1) declares a single block parameter, matching the element AEval passes.
            /// </summary>
            internal AddIdToParamsCodeblock(Vulcan.__Array aTargetParams) : base(1)
            {
                aParams = aTargetParams;
            }
            
            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a)
            {
                // The element's Id instance variable is fetched by name at run time, and each call
                // appends one value, so AEval over N elements appends N ids in array order,
                // matching the placeholder order. The AAdd result is returned as the block's
                // value.
                Vulcan.__Usual uElement = Vulcan.Codeblock._BlockArg(a, 0);
                return VulcanRTFuncs.Functions.AAdd(aParams, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(uElement), "Id"));
            }
        }
    }
}
