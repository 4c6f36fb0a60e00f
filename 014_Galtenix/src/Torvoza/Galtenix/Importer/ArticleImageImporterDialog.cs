/*
 * Imports image files from a chosen folder into the articles whose lookup key matches each file
 * name. It follows the same flow as the document importer: collect files filtered to common image
 * extensions, load the article maps, and resolve each file name, optionally split into parts, to
 * article records. For each record it can delete the article's images once per run, then inserts
 * the new image with the entered comment as its note. The dialog closes with result 1 only when no
 * errors were logged and at least one image was inserted, so a failed run leaves it open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Library;
using Library;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Infrastructure;
using Torvoza.Galtenix.Language;
using Frontend.Controls.WPF;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Shapes;
using MahApps.Metro.Controls;
using Integration.Excel;
using Vo.ProjectLibrary;

namespace Torvoza.Galtenix.Importer
{
	/// <summary>
	/// Importerer billeder og associerer dem med artikler.
	/// </summary>
    public class ArticleImageImporterDialog : ArticleImporterDialog
	{
        public ArticleImageImporterDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject)
            : base(oOwner, oProject)
        {
            Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_ARTICLE_IMAGES");
            Initialize(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_EXISTING_IMAGES"), Torvoza.Galtenix.Language.Language.GetLang("LANG_IMAGE_IMPORT_IMAGE_COMMENT"));
        }

        // ---------------------------------------------------------------------
        public override void DoActions()
        {
            Torvoza.Galtenix.Classes.MsgLogger oLogger = new Torvoza.Galtenix.Classes.MsgLogger();
            string cArticleName = "";
            string cFilePath = "";

            Pointer = new Pointer(5);

            // Ids of articles whose images were already deleted in this run, so each article is
            // cleared at most once, before its first new image.
            HashSet<int> oImagesDeletedFromArticleId = new HashSet<int>();

            var oFilesArray = new __Array();
            // Only files with these extensions are collected; the document importer passes an
            // empty filter instead.
            _GetFiles(oGEFolderButton.Value, oGEIncludeSubDirs.Value, ".JPG;.JPEG;.GIF;.BMP;.TIFF;.TIF;.PNG", oFilesArray);

            string[] splitChar = { oGESplitChar.Control.TextValue };

            bool deleteExisting = oGEDeleteExisting.Value;

            // One-based loop bound; every index subtracts one.
            int nTotal = (int)oFilesArray.ALen();
            var oProgress = ShowProgress(true, nTotal);
            LoadArticleMaps();
            
            for (var i = 1; i <= nTotal; i++)
            {
                // Stops early once lInProgress is false; the summary is still shown for the files
                // done so far.
                if (lInProgress == false)
                    break;
                cFilePath = (string)oFilesArray[i - 1];

                oProgress.AdvanceAndProgress(cFilePath);

                cArticleName = System.IO.Path.GetFileNameWithoutExtension(cFilePath);

                // ---- articlelookup
                __Array aRec = null;

                if (splitChar[0] != "")
                {
                    // When several parts match, the last matching part wins; e.g. with split "-",
                    // the name "A1-B2" uses B2's records if both are keys.
                    foreach(var split in cArticleName.Split(splitChar, StringSplitOptions.RemoveEmptyEntries))
                        if(oAllArticles.ContainsKey(split))
                            aRec = oAllArticles[split];
                }
                else if (oAllArticles.ContainsKey(cArticleName))
                    aRec = oAllArticles[cArticleName];
                
                // No match leaves aRec null, so the file is logged and skipped.
                if (aRec.Empty())
                {
                    oLogger.LogErrNoRow(cArticleName + ": " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLENONOTFOUND") + ": " + cFilePath);
                    continue;
                }


                for (var j = 1; j <= aRec.ALen(); j++)
                {
                    Article oArticle = (Article)__Usual.ToObject(aRec[j - 1]);


                    // A failed delete does not record the id, so this article gets no image now,
                    // and deletion is tried again for the next file that maps to it.
                    if (deleteExisting && oImagesDeletedFromArticleId.Contains(oArticle.ID) == false)
                    {
                        if(oArticle.DeleteImages() == false)
                        {
                            oLogger.LogErrNoRow("Unable to delete imaes on article: " + oArticle.ArticleNumber);
                            continue;
                        }
                        
                        oImagesDeletedFromArticleId.Add(oArticle.ID);
                    }

                    DBItemPicture oImage = oArticle.NewImageObjectInFront;

                    // Every image in the run gets the same note, even an empty one.
                    oImage.Note = (string)oGEComment.Value;

                    // A failed insert is logged with both the file and the article number, and it
                    // is not counted.
                    if (oImage.InsertImage(cFilePath, oImage._GetItemId(oArticle)) == false)
                    {
                        oLogger.LogErrNoRow(Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR_LOADING_IMAGE_FILE") + ": " + cFilePath + ". " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLE") + ": " + oArticle.ArticleNumber);
                        continue;
                    }

                    // Counted per article record, so one file inserted into two articles adds two.
                    oLogger.IncreaseAffectedRows();
                }

            }
            Pointer = new Pointer(6);
            HideProgress();

            oLogger.ShowMessages(this, Caption, Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_IMAGES_COUNT").StringMerge(oLogger.AffectedRows));

            // Any logged error, including a failed lookup or a failed delete, keeps the dialog
            // open, as does a run that inserted nothing.
            if (oLogger.NoErrors == 0 && oLogger.AffectedRows > 0)
                EndDialog(1);
        }

    }
}
