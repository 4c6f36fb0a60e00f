/*
 * Exports every article image as a JPEG file into a folder the user picks. It follows the same
 * path as the document exporter: the folder choice, then one query over the articles that have at
 * least one row in article_image, then a loop that builds an Article per row and saves each of its
 * Images. A cancel in the progress dialog stops the run, after which the cursor is restored and
 * the dialog closed.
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
using FabPaintLib = EvmeTro.FabPaintLib;

	public class ArticleImageExporter {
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

			Vo.Library.SQLQuery query = new Vo.Library.SQLQuery(oProject.Connection, @"SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code  WHERE article_id IN (SELECT article_id FROM article_image) ORDER BY article_func_no", null);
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

				var images = article.Images;
				var image_count = images.Length;
				// Vulcan arrays are 1-based, so the index runs from 1 to image_count inclusive.
				for (uint ii = 1; ii <= image_count; ii++) {
					if (oPrg.IsCanceled) {
						break;
					}
					var image = (ArticlePicture)__Usual.ToObject(images[(int)ii]);

                    FabPaintLib oPic = image.GetImage();
                    // Only the article number, hyphen and image Position pass through
                    // GetValidFileName, and .jpg is appended afterwards, so article A1 at position
                    // 2 becomes <folder>\A1-2.jpg.
                    oPic.SaveAsJPEG(folder + "\\" + Infrastructure.FileSystemHelper.GetValidFileName(article.ArticleNumber + "-" + VulcanRTFuncs.Functions.AsString(image.Position)) + ".jpg");

					oPrg.AdvanceProgressSteps(1);
				}

				query.Skip();
			}

			Library.Functions.ShowNormalCursor();
			oPrg.EndDialog();
		}
	}
