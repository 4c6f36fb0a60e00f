/*
 * Imports document files from a folder into the articles whose numbers appear in the file names.
 * DoActions collects the files and loads the article lookup once through LoadArticleMaps. For each
 * file it resolves the matching articles, then either replaces a same-named file on each article
 * or uploads the file as a new one. The options are read from controls of the base class, and the
 * constructor's Initialize call supplies the labels for the delete and comment options. Results go
 * to a MsgLogger and are shown at the end, and the dialog then closes with result 1 whether or not
 * errors were logged.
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

public class ArticleDocumentImporterDialog : ArticleImporterDialog, IVulcanDialog {

	EventHandler<int> eDialogClosingEvent;
	public override EventHandler<int> DialogClosingEvent {
		get { return eDialogClosingEvent; }
		set { eDialogClosingEvent = value; }
	}
	public override void Focus() {
		SetFocus();
	}

	public ArticleDocumentImporterDialog(IntPtr oOwner, Torvoza.Galtenix.Classes.Project oProject)
		: base(oOwner, oProject) {
		Caption = Language.GetLang("LANG_IMPORT_ARTICLE_DOCUMENTS");

		base.Initialize(Language.GetLang("LANG_DELETE_EXISTING_DOCUMENTS"), Language.GetLang("LANG_DESCRIPTION"));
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
		string cFilePath = "";
		Library.Functions.ShowWaitCursor();

		Vo.Library.ProgressBarDialog oPrg;
		Vulcan.__Array aArticles;
		Article oArticle;
		int nA, iItem;

		MsgLogger oMsg = new MsgLogger();

		Vulcan.__Array aFiles = new Vulcan.__Array();
		// An empty extension filter is passed here, while the image importer passes a list of
		// image extensions.
		_GetFiles((string)oGEFolderButton.Value, (bool)oGEIncludeSubDirs.Value, "", aFiles);
		string[] splitChars = new[] { (string)oGESplitChar.Control.TextValue };
		string Comment = (string)oGEComment.Control.TextValue;
		bool deleteExisting = (bool)oGEDeleteExisting.Value;
		HashSet<int> usedArticles = new HashSet<int>();

		uint aFilesLen = aFiles.Length;
		oPrg = ShowProgress(true, (int)aFilesLen);
		LoadArticleMaps();
		// lInProgress is checked before each file, so a stop takes effect between files, not in
		// the middle of one.
		for (iItem = 1; iItem <= aFilesLen; iItem++) {
			if (lInProgress == false)
				break;

			cFilePath = (string)aFiles[iItem];
			oPrg.AdvanceAndProgress(cFilePath);
			cArticleNrComplete = System.IO.Path.GetFileNameWithoutExtension(cFilePath);
			aArticles = null;
			// With a split character set, every token of the name is looked up and the last token
			// found wins. With "_" as the split character, the name A1_A2 yields A1 and A2, and if
			// both exist only A2's articles are used. Without a split character, the whole name
			// must match a key.
			if (string.IsNullOrEmpty(splitChars[0]) == false) {
				foreach (string cArticleNr in cArticleNrComplete.Split(splitChars, StringSplitOptions.RemoveEmptyEntries)) {
					if (oAllArticles.ContainsKey(cArticleNr))
						aArticles = oAllArticles[cArticleNr] as Vulcan.__Array;
				}
			}
			else if (oAllArticles.ContainsKey(cArticleNrComplete)) {
				aArticles = oAllArticles[cArticleNrComplete] as Vulcan.__Array;
			}

			// A name with no matching key is logged as an error, and the file is skipped.
			if (VulcanRTFuncs.Functions.Empty(aArticles)) {
				oMsg.LogErrNoRow(cArticleNrComplete + ": " + Language.GetLang("LANG_ARTICLENONOTFOUND") + ": " + cFilePath);
				continue;
			}

			// One key can map to several articles, and the file is attached to each of them.
			for (nA = 1; nA <= aArticles.Length; nA++) {
				oArticle = (Article)__Usual.ToObject((Vulcan.__Usual)aArticles[nA]);

				FileRecord oFileObject;
				var aOldFiles = oArticle.GetFiles();

				// As in the image importer, an article's files are deleted only once per run.
				if (deleteExisting && usedArticles.Add(oArticle.ID)) {
					foreach (__Usual u in aOldFiles) {
						var f = (FileRecord)__Usual.ToObject(u);
						f.Delete();
						oMsg.LogInfo(oArticle.ArticleNumber + ": " + Language.GetLang("LANG_DELETEDFILE") + " " + f.Name);
					}
					aOldFiles = new Vulcan.__Array();
				}

				int iOldFile = 0;
				// Looks for an attached file whose name equals the imported file name with its
				// extension. After a delete the list is empty, so the file is then always uploaded
				// as new.
				for (int iOld = 1; iOld <= aOldFiles.Length; iOld++) {
					if (Library.Functions.StrEquals(((FileRecord)__Usual.ToObject(aOldFiles[iOld])).Name, Path.GetFileName(cFilePath))) {
						iOldFile = iOld;
						break;
					}
				}

				if (iOldFile > 0) {
					oFileObject = (FileRecord)__Usual.ToObject(aOldFiles[iOldFile]);
					if (oFileObject.ReplaceFile(cFilePath, false) == false) {
						oMsg.LogErrNoRow("Error occurred, file not uploaded: " + cFilePath);
						// On failure this article gets no count and no comment, and the loop goes
						// on with the next article.
						continue;
					}
					oMsg.LogInfo(oArticle.ArticleNumber + ": " + Language.GetLang("LANG_REPLACEDFILE") + " " + cFilePath);
				}
				else {
					oFileObject = oArticle.NewFile();
					if (oFileObject.UploadFile(cFilePath, false) == false) {
						oMsg.LogErrNoRow("Error occurred, file not uploaded: " + cFilePath);
						continue;
					}
					oMsg.LogInfo(oArticle.ArticleNumber + ": " + Language.GetLang("LANG_UPLOADEDFILE") + " " + cFilePath);
				}
				// Counts once per article that received the file, so one file matched to three
				// articles adds 3.
				oMsg.IncreaseAffectedRows(1);
				// An empty comment leaves the description as it is; otherwise the comment is
				// written and saved after the upload.
				if (VulcanRTFuncs.Functions.Empty(Comment) == false) {
					oFileObject.Description = Comment;
					oFileObject.Save();
				}
			}
		}
		Library.Functions.ShowNormalCursor();
		HideProgress();
		oMsg.ShowMessages(this, Caption, Library.Functions.StringMerge(Language.GetLang("LANG_IMPORT_DOCUMENTS_COUNT"), oMsg.AffectedRows));
		EndDialog(1);
	}
}
