/*
 * Base dialog for importing files that belong to articles, built on FileImportDialog. Initialize
 * lays out a folder section and an options section. Subclasses supply the labels for the
 * delete-existing and comment options and implement DoActions. LoadArticleMaps reads the
 * identification choice from the combo box built by Initialize, so it needs Initialize to have run
 * first. It then fills oAllArticles with every article, grouped under the chosen identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Vulcan.VO;
using Vo = Vulcan.VO;
using Vulcan;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vo.Library;
using Vulcan.Internal;
using Languages;

namespace Torvoza.Galtenix.Desktop.Articles
{
    using Language = Languages.Language;
    public abstract class ArticleImporterDialog: FileImportDialog
    {


        protected GUIElementComboBox oArticleOptions;
        protected GUIElementLogical oGEDeleteExisting;
        protected GUIElementText oGESplitChar ;
        protected GUIElementText oGEComment;
        /// <summary>
        /// Maps an identifier value to an array of Article objects. An array is used because
        /// several articles can share the same number, name, BIM id or reference.
        /// </summary>
        protected Dictionary<string, __Array> oAllArticles;

        public abstract override void DoActions();

        /// <summary>
        /// These localized strings serve both as combo box entries and as the values that
        /// LoadArticleMaps compares against. Both uses must therefore read the same text.
        /// </summary>
        private string OPTION_ARTICLE_BIM_ID = Language.GetLang("LANG_BIM_ID");
        private string OPTION_ARTICLE_NAME = Language.GetLang("LANG_NAME");
        private string OPTION_ARTICLE_NUMBER = Language.GetLang("LANG_ARTICLE_NO");
        private string OPTION_ARTICLE_REFERENCE = Language.GetLang("LANG_REFERENCE");

        public ArticleImporterDialog(IntPtr oOwner, Project oProject)
            : base(oOwner, oProject)
        {
        }

        protected void Initialize(string cDeleteExistingLabel, string cCommentLabel)
        {
            this.Size = new Dimension(500, 300);
            oProject = oProject;

            int nEditWidth = 250;
            int nScroll = 22;

            // Example: for a canvas width of 480, nLeft = 480 - 250 - 22 - 10 = 198. This value is
            // used as the width of the folder button and the comment field, not as a position.
            int nLeft = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "width") - nEditWidth - nScroll - 10);
            DrawerProperties oProperties = new DrawerProperties();
            oProperties.ColumnWidth = new __Array(new __Usual[] { nEditWidth });
            oProperties.DrawBorder = true;
            oProperties.BorderLabel = Language.GetLang("LANG_FOLDER");
            DynamicGUIDrawer oDynGUIDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oProperties));
            oDynGUIDrawer.Add(Language.GetLang("LANG_SELECT_FOLDER"), oGEFolderButton = new GUIElementButton(
                "ChooseFolder", 2, "", "", new Dimension(nLeft, 20)));
            oDynGUIDrawer.Add(Language.GetLang("LANG_INCLUDE_SUB_DIRECTORIES"), oGEIncludeSubDirs = new GUIElementLogical());
            // The returned BoundingBox lets the second section be drawn directly after the first,
            // starting at its left edge and offset by 10 from its bottom.
            BoundingBox oReturn = oDynGUIDrawer.Draw(this, new Point(5, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Top") - 10));

            oProperties.BorderLabel = Language.GetLang("LANG_SELECT_OPTIONS");
            oDynGUIDrawer = new DynamicGUIDrawer(__Usual.op_Implicit(oProperties));

            __Array aArticleOptions = new __Array();
            // Each entry holds the same string as display text and as value. Article number is
            // listed first and is also the default.
            VulcanRTFuncs.Functions.AAdd(aArticleOptions, new __Array(OPTION_ARTICLE_NUMBER, OPTION_ARTICLE_NUMBER));
            VulcanRTFuncs.Functions.AAdd(aArticleOptions, new __Array(OPTION_ARTICLE_NAME, OPTION_ARTICLE_NAME));
            VulcanRTFuncs.Functions.AAdd(aArticleOptions, new __Array(OPTION_ARTICLE_BIM_ID, OPTION_ARTICLE_BIM_ID));
            VulcanRTFuncs.Functions.AAdd(aArticleOptions, new __Array(OPTION_ARTICLE_REFERENCE, OPTION_ARTICLE_REFERENCE));

            oArticleOptions = new GUIElementComboBox(aArticleOptions, 4, new Dimension(210, 20), "", false);
            oArticleOptions.DefaultVal = OPTION_ARTICLE_NUMBER;
            oDynGUIDrawer.Add(Language.GetLang("LANG_IDENTIFICATION_OPTION_FOR_ARTICLE"), oArticleOptions);

            oDynGUIDrawer.Add(Language.GetLang("LANG_SPLIT_CHAR"), oGESplitChar = new GUIElementText(new Dimension(20, 20)));
            oDynGUIDrawer.Add(cDeleteExistingLabel, oGEDeleteExisting = new GUIElementLogical());
            oDynGUIDrawer.Add(cCommentLabel, oGEComment = new GUIElementText(new Dimension(nLeft, 20)));
            oDynGUIDrawer.Draw(this, new Point(oReturn.Left, oReturn.Bottom-10));


            AddButtons(false);
            
        }

       
        /// <summary>
        /// A failed query returns silently and leaves oAllArticles as a new, empty dictionary.
        /// </summary>
        protected virtual void LoadArticleMaps()
        {
            SQLQuery oQuery;
            oAllArticles = new Dictionary<string, __Array>();
            string cValue = "";
            string cSelectedOption = (string)((Vulcan.VO.ComboBox)this.oArticleOptions.Control).CurrentItem;
            oQuery = new SQLQuery(oProject.Connection, @"SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count " +
                " FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code " +
                " ORDER BY article_func_no", (__Array)null);

            if (!oQuery.Success)
            {
                oQuery.Close();
                return;
            }
            while (!oQuery.EOF)
            {
                // The Article is built from the current query row, so advancing the query happens
                // only after the key has been read.
                Article oArticle = new Article(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id")), oProject, oQuery, true);

                // If the selected item matches none of the four options, cValue keeps the value
                // from the previous row, which is "" before the first row.
                if (cSelectedOption == OPTION_ARTICLE_NUMBER)
                {
                    cValue = oArticle.ArticleNumber;
                }
                else if (cSelectedOption == OPTION_ARTICLE_NAME)
                {
                    cValue = oArticle.Name;
                }
                else if (cSelectedOption == OPTION_ARTICLE_BIM_ID)
                {
                    cValue = oArticle.BimID;
                }
                else if (cSelectedOption == OPTION_ARTICLE_REFERENCE)
                {
                    cValue = oArticle.PriceReference;
                }

                // Articles with an equal key are appended to the existing array. For example, two
                // articles both numbered "100" end up in one two-element array under "100".
                if (oAllArticles.ContainsKey(cValue))
                {
                    VulcanRTFuncs.Functions.AAdd(oAllArticles[cValue], __Usual.op_Implicit(oArticle));
                }
                else
                {
                    this.oAllArticles.Add(cValue, new __Array(new __Usual[] { __Usual.op_Implicit(oArticle) }));
                }

                oQuery.Skip(1);
            }
            oQuery.Close();
        }

    }

}
