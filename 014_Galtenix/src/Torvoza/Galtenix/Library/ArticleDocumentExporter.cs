/*
 * Exports the attached files of every article that has any to a folder the user picks.
 * DownloadFiles asks for the folder and queries all articles listed in article_file_map, ordered
 * by article_func_no. It builds an Article from each row and saves each of its files as "article
 * number-file name", passed through FileSystemHelper.GetValidFileName. A cancel in the progress
 * dialog, or the first failed save, ends the export. The arrow pointer is then restored and the
 * progress dialog closed.
 */
using System;
using System.Linq;
using Vulcan;
using Torvoza.Galtenix.Classes;
using Library;
using Vo.Library;
using Vulcan.VO;
using Torvoza.Galtenix.Language;
using Infrastructure;

namespace Torvoza.Galtenix.Library
{
    /// <summary>
    /// Eksportklasse for vedhæftede filer
    /// </summary>
    public class ArticleDocumentExporter
    {
        /// <summary>
        /// Metode til at hente filer for alle artikler i eksportlisten
        /// </summary>
        /// <param name="oProject">Henvisning til Projekt-objekt</param>
        public static void DownloadFiles(Project oProject)
        {
            StandardFolderDialog oDlg = new StandardFolderDialog(oProject.ShellWindow, Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_FOLDER"));
            oDlg.Show();
            var cExportFolder = oDlg.FolderName;

            // A cancelled or empty folder choice returns before the pointer or the progress dialog
            // is touched.
            if (cExportFolder.Empty())
                return;

            // Vis progressbar for det langsigtede download
            oProject.ShellWindow.Pointer = new Pointer(5); // wait.

            var oProgressBar = new ProgressBarMLDialog(oProject.ShellWindow, 600, 300, true, true);
            oProgressBar.Show(3);

            SQLQuery oQuery3;
            bool lDownloadFiles = false;

            // The WHERE clause limits rows to articles with at least one entry in
            // article_file_map, so articles without documents are never loaded.
            oQuery3 = new SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count "
            + " FROM article a "
            + "LEFT JOIN nkkn_group n ON a.nkkn_group=n.code "
            + " WHERE article_id IN (SELECT article_id FROM article_file_map) ORDER BY article_func_no", null);

            if (oQuery3.Success == false)
            {
                oQuery3.Close();

                return;
            }
            oProgressBar.Range = new Range(1, oQuery3.RowCount);

            while (oQuery3.EOF == false)
            {
                // lDownloadFiles is set only when a save fails; here it stops the row loop after
                // the inner loop breaks.
                if (oProgressBar.IsCanceled || lDownloadFiles)
                    break;

                Article oArticle1 = new Article(global::Library.Functions.FromDBToInt(oQuery3.FieldGetByName("article_id")), oProject, oQuery3, true);
                oProgressBar.AppendProgress(oArticle1.ArticleNumber);

                var files = oArticle1.GetFiles();

                for(var i = 1; i <= files.ALen(); i++)
                {
                    // Breaks only the file loop; the check at the top of the row loop then ends
                    // the export.
                    if (oProgressBar.IsCanceled)
                        break;

                    FileRecord oStdFile = (FileRecord)__Usual.ToObject(files[i-1]);

                    oProgressBar.AppendProgress(oStdFile.Name);

                    // E.g. article "A100" with file "spec.pdf" is saved as folder\A100-spec.pdf,
                    // after GetValidFileName has processed the combined name.
                    if (oStdFile.SaveAS(cExportFolder + @"\" + FileSystemHelper.GetValidFileName(oArticle1.ArticleNumber + @"-" + oStdFile.Name)) == false)
                    {
                        lDownloadFiles = true;

                        break;
                    }

                    oProgressBar.AdvanceProgressSteps(1);
                }

                // Moves to the next row; without it EOF would never become true.
                oQuery3.Skip(1);
            }

            oProject.ShellWindow.Pointer = new Pointer(6); // arrow.
            oProgressBar.EndDialog();
        }
    }
}
