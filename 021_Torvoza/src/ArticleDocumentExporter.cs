/*
 * Exports every document attached to articles into a folder the user picks. An empty folder choice
 * returns before the wait cursor or the progress dialog appears. One query lists the articles that
 * have at least one row in article_file_map, ordered by article_func_no. The loop builds an
 * Article from each row and saves each of its files. A failed save or a cancel in the progress
 * dialog stops the whole export; the cursor is then restored and the dialog closed.
 */
using System;
using Vulcan;
using Vulcan.VO;
using System.Windows;
using VulcanRTFuncs;
using Desktop.Common.Dialogs.Legacy;

using Library;
using Torvoza.Galtenix.Classes;
using Language = Languages.Language;

	public class ArticleDocumentExporter {
		public static void DownloadFiles(Torvoza.Galtenix.Classes.Project oProject) {

			StandardFolderDialog sfd = new StandardFolderDialog(Vulcan.__Usual._NIL, Language.GetLang("LANG_CHOOSE_FOLDER")); 
			sfd.Show(); 

			Vulcan.__Usual folder = sfd.FolderName; 

			if (VulcanRTFuncs.Functions.Empty(folder)) {
				return;
			}

			Library.Functions.ShowWaitCursor();
			Vo.Library.ProgressBarMLDialog oPrg = new Vo.Library.ProgressBarMLDialog(Vulcan.__Usual._NIL, 600, 300, true, true);
			oPrg.Show(3);

			Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(oProject.Connection, @"SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code  WHERE article_id IN (SELECT article_id FROM article_file_map) ORDER BY article_func_no", null);
			if (query.Success == false) {
				query.Close();
				return;
			}
			oPrg.Range = new Range(1, query.RowCount);
			bool cancelOrError = false;
			while (query.EOF == false) {
				if (oPrg.IsCanceled || cancelOrError) {
					break;
				}

				Article article = new Article(Library.Functions.FromDBToInt(query.FieldGetByName("article_id")), oProject, query, true);
				oPrg.AppendProgress(article.ArticleNumber);

				var files = article.GetFiles();
				var file_count = files.Length;
				// Vulcan arrays are 1-based, so the index runs from 1 to file_count inclusive.
				for (uint ii = 1; ii <= file_count; ii++) {
					if (oPrg.IsCanceled) {
						break;
					}
					var file = (Torvoza.Galtenix.Classes.FileRecord)__Usual.ToObject(files[(int)ii]);

					oPrg.AppendProgress(file.Name);
					// The target name is the article number, a hyphen and the stored file name,
					// cleaned by GetValidFileName, so article A1 with spec.pdf becomes
					// <folder>\A1-spec.pdf. A false result sets cancelOrError, which the outer
					// loop checks before its next article.
					if (file.SaveAS(folder + "\\" + Infrastructure.FileSystemHelper.GetValidFileName(article.ArticleNumber + "-" + file.Name)) == false) {
						cancelOrError = true;
						break;
					}
					oPrg.AdvanceProgressSteps(1);
				}

				query.Skip();
			}

			Library.Functions.ShowNormalCursor();
			oPrg.EndDialog();
		}
	}
