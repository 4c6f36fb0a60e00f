/*
 * Imports image files from a folder into the articles whose numbers appear in the file names.
 * DoActions gathers the files that match the image extensions and loads the article lookup once.
 * It resolves each file name to articles the same way the document importer does, then inserts the
 * image as a new picture on each matching article, with the comment text as its note. Existing
 * images can be deleted first, once per article per run. The dialog closes with result 1 only when
 * no error was logged and at least one image was inserted; otherwise it stays open after showing
 * the messages.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using System.Windows;
using VulcanRTFuncs;
using Desktop.Common.Dialogs.Legacy;

using Library;
using Torvoza.Galtenix.Classes;
using Language = Languages.Language;
using ArticleImporterDialog = Torvoza.Galtenix.Desktop.Articles.ArticleImporterDialog;

	public class ArticleImageImporterDialog : ArticleImporterDialog, IVulcanDialog {
		EventHandler<int> eDialogClosingEvent;
		public override EventHandler<int> DialogClosingEvent {
			get { return eDialogClosingEvent; }
			set { eDialogClosingEvent = value; }
		}
		public override void Focus() {
			SetFocus();
		}

		public ArticleImageImporterDialog(IntPtr oOwner, Torvoza.Galtenix.Classes.Project oProject)
			: base(oOwner, oProject) {
			Caption = Language.GetLang("LANG_IMPORT_ARTICLE_IMAGES");

			base.Initialize(Language.GetLang("LANG_DELETE_EXISTING_IMAGES"), Language.GetLang("LANG_IMAGE_IMPORT_IMAGE_COMMENT"));
		}

		public override IntPtr GetHandle() {
			return base.GetHandle();
		}

		public override string GetCaption() {
			return Caption;
		}

		/// <summary>
		/// Takes the first argument as the result code and raises DialogClosingEvent with it before
		/// base.EndDialog runs.
		/// </summary>
		public override Vulcan.__Usual EndDialog(params Vulcan.__Usual[] args) {
			Vulcan.__Usual nResult = default(Vulcan.__Usual);
			if (args != null && args.Length > 0)
				nResult = args[0];

			int result = (int)nResult;
			if (eDialogClosingEvent != null)
				eDialogClosingEvent(this, result);
			return base.EndDialog(nResult);
		}


		public override void DoActions() {
			string cArticleNrComplete = "";
			string cFile = "";
			Library.Functions.ShowWaitCursor();

			Vo.Library.ProgressBarDialog oPrg;
			Vulcan.__Array aArticles;
			Article oArticle;
			int nA, nAlen, iItem;

			HashSet<int> usedArticles = new HashSet<int>();
			MsgLogger oMsg = new MsgLogger();

			Vulcan.__Array aFiles = new Vulcan.__Array();
			// Only files with these semicolon-separated extensions are collected.
			_GetFiles((string)oGEFolderButton.Value, (bool)oGEIncludeSubDirs.Value, ".JPG;.JPEG;.GIF;.BMP;.TIFF;.TIF;.PNG", aFiles);
			string[] splitChars = new[] { (string)oGESplitChar.Control.TextValue };
			bool deleteExisting = (bool)oGEDeleteExisting.Value;
			nAlen = (int)aFiles.Length;

			oPrg = ShowProgress(true, nAlen);
			LoadArticleMaps();
			for (iItem = 1; iItem <= nAlen; iItem++) {
				if (lInProgress == false)
					break;

				cFile = (string)aFiles[iItem];
				oPrg.AdvanceAndProgress(cFile);
				cArticleNrComplete = System.IO.Path.GetFileNameWithoutExtension(cFile);
				aArticles = null;
				if (string.IsNullOrEmpty(splitChars[0]) == false) {
					foreach (string cArticleNr in cArticleNrComplete.Split(splitChars, StringSplitOptions.RemoveEmptyEntries)) {
						if (oAllArticles.ContainsKey(cArticleNr))
							aArticles = oAllArticles[cArticleNr] as Vulcan.__Array;
					}
				}
				else if (oAllArticles.ContainsKey(cArticleNrComplete)) {
					aArticles = oAllArticles[cArticleNrComplete] as Vulcan.__Array;
				}

				if (VulcanRTFuncs.Functions.Empty(aArticles)) {
					oMsg.LogErrNoRow(cArticleNrComplete + ": " + Language.GetLang("LANG_ARTICLENONOTFOUND") + ": " + cFile);
					continue;
				}

				for (nA = 1; nA <= aArticles.Length; nA++) {
					oArticle = (Article)__Usual.ToObject((Vulcan.__Usual)aArticles[nA]);

					// usedArticles holds the articles whose images were already cleared, so a
					// second file for the same article is added beside the first image instead of
					// wiping it.
					if (deleteExisting) {

						if (usedArticles.Contains(oArticle.ID) == false) {
							// If the delete fails, the article is not recorded and this file is
							// not inserted on it, so the next file for that article tries the
							// delete again.
							if (oArticle.DeleteImages() == false) {
								oMsg.LogErrNoRow("Unable to delete imaes on article: " + oArticle.ArticleNumber);
								continue;
							}
							else {
								usedArticles.Add(oArticle.ID);
							}
						}
					}

					var oUploadObject = oArticle.NewImageObjectInFront;

					// The note is set on every inserted image, even when the comment field is
					// empty.
					oUploadObject.Note = (string)oGEComment.Value;
					if (oUploadObject.InsertImage(cFile, oUploadObject._GetItemId(oArticle)) == false) {
						oMsg.LogErrNoRow(String.Format("{0}: {1}. {2}: {3}", Language.GetLang("LANG_ERROR_LOADING_IMAGE_FILE"), cFile, Language.GetLang("LANG_ARTICLE"), oArticle.ArticleNumber));
						continue;
					}
					// Counts one for each image inserted on an article.
					oMsg.IncreaseAffectedRows(1);
				}

			}

			Library.Functions.ShowNormalCursor();
			HideProgress();
			oMsg.ShowMessages(this, Caption, Library.Functions.StringMerge(Language.GetLang("LANG_IMPORT_IMAGES_COUNT"), oMsg.AffectedRows));
			if (oMsg.NoErrors == 0 && oMsg.AffectedRows > 0)
				EndDialog(1);
		}
	}
