/*
 * Asks the user for a folder, then saves every image of every article that has at least one row in
 * article_image there as a JPEG file, showing progress and allowing cancel. Control runs from the
 * folder dialog to one SQL query, then row by row to an Article, then image by image to a file
 * write, with the progress dialog updated along the way. If no folder is chosen, nothing else
 * happens.
 */
using System;
using System.Linq;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using Infrastructure;
using Library;
using Vo.Library;
using FabPaintLib = EvmeTro.FabPaintLib;

namespace Torvoza.Galtenix.Classes
{
	public class ArticleImageExporter
	{
		// Methods
		public static void DownloadFiles(Project oProject)
		{
			SQLQuery oQuery = null;
			bool lCanceled = false;
			
			StandardFolderDialog oFolderDiag = new StandardFolderDialog(new __Usual[]
			{
				(__Usual) oProject.@ShellWindow,
				(__Usual) Torvoza.Galtenix.Language.Language.GetLang("LANG_CHOOSE_FOLDER")
			});
			oFolderDiag.Show(new __Usual[0]);
			// An empty FolderName means the user picked no folder, so the cursor, progress dialog
			// and query are never touched.
			if (!(VulcanRTFuncs.Functions.Empty(oFolderDiag.FolderName)))
			{
				oProject.@ShellWindow.@Pointer = (__Usual)(new Pointer(new __Usual[1] { (__Usual)5 }));
				ProgressBarMLDialog oDiag = new ProgressBarMLDialog(new __Usual[5]
				{
					(__Usual) oProject.@ShellWindow,
					(__Usual) 600,
					(__Usual) 300,
					(__Usual) true,
					(__Usual) true
				});
				oDiag.Show(new __Usual[1] { (__Usual) 3 });
				// The IN subquery limits the rows to articles that have images, ordered by
				// article_func_no. The query is passed on to the Article constructor below along
				// with the id.
				oQuery = new SQLQuery(oProject.Connection, "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code  WHERE article_id IN (SELECT article_id FROM article_image) ORDER BY article_func_no", null);
				if (oQuery.@Success)
				{
					// The range runs from 1 to the number of article rows returned.
					oDiag.Range = new Range(new __Usual[2] { (__Usual)1, (__Usual) oQuery.@RowCount });
					while (!(oQuery.@EOF))
					{
						if (oDiag.@IsCanceled || lCanceled)
						{
							break;
						}
						Article oArticle = new Article(global::Library.Functions.FromDBToInt(oQuery.FieldGetByName("article_id")), oProject, oQuery, true);
						oDiag.AppendProgress(oArticle.@ArticleNumber);
						
						__Array aImages = oArticle.@Images;
						uint nImages = VulcanRTFuncs.Functions.ALen(aImages);
						
						// ALen counts from 1 while __GetElement is 0-based, so image i is read at
						// index i-1.
						for (uint i = 1; (i <= nImages); i++)
						{
							{
								if (oDiag.@IsCanceled)
								{
									break;
								}
								ArticlePicture oImage = (ArticlePicture) __Usual.ToObject(aImages.__GetElement(((int) i) - 1));
								FabPaintLib img = oImage.@GetImage();
								// The file is the folder plus a name made valid from
								// "ArticleNumber-Position" plus ".jpg". For example, article
								// "A100" with image position 2 becomes "<folder>\A100-2.jpg". Only
								// the name part goes through GetValidFileName.
								img.SaveAsJPEG(VulcanRTFuncs.Functions.AsString(oFolderDiag.@FolderName) + "\\" + Infrastructure.FileSystemHelper.GetValidFileName(oArticle.@ArticleNumber + "-" + VulcanRTFuncs.Functions.AsString(oImage.@Position)) + ".jpg");
								oDiag.AdvanceProgressSteps(1);
							}
						}
						oQuery.Skip(1);
					}
					// The pointer is reset and the dialog is ended only on the successful-query
					// path.
					oProject.@ShellWindow.@Pointer = (__Usual)(new Pointer(new __Usual[1] { (__Usual)6 }));
					oDiag.EndDialog(new __Usual[0]);
				}
				else
				{
					// When the query fails, it is closed and the method returns.
					oQuery.Close();
					return;
				}
			}
		}
	}
}
