/*
 * Imports document files from a chosen folder and attaches each one to the articles whose lookup
 * key matches its file name. DoActions collects the files and loads the base dialog's article
 * maps. For each file it resolves the name, optionally split into parts, to article records. For
 * each record it optionally deletes the article's existing files once per run, then either
 * replaces a stored file with the same name or uploads the file as a new one. The entered comment
 * becomes the file description. The dialog closes with result 1 after showing the log.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Library;
using Library;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Infrastructure;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Importer
{
    public class ArticleDocumentImporterDialog : ArticleImporterDialog
    {
        public ArticleDocumentImporterDialog(Vulcan.VO.Window oOwner, Torvoza.Galtenix.Classes.Project oProject)
            : base(oOwner, oProject)
        {
            Caption = Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_ARTICLE_DOCUMENTS");
            Initialize(Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETE_EXISTING_DOCUMENTS"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DESCRIPTION"));
        }

        public override void DoActions()
        {
            Torvoza.Galtenix.Classes.MsgLogger oLogger = new Torvoza.Galtenix.Classes.MsgLogger();

            // Shows the wait pointer (5) while files are processed; pointer 6 restores the arrow
            // after the loop.
            Pointer = new Pointer(5);

            string cArticleName = "";
            string cFilePath = "";
            var oFilesArray = new __Array();
            // _GetFiles fills oFilesArray in place; the extension filter here is empty, where the
            // image importer passes a list of image extensions.
            _GetFiles(oGEFolderButton.Value, oGEIncludeSubDirs.Value, "", oFilesArray);

            // Wrapped in a one-element array for the string.Split overload that takes
            // StringSplitOptions; an empty split text disables splitting below.
            string[] splitChar = { oGESplitChar.Control.TextValue };

            string comment = oGEComment.Control.TextValue;
            bool deleteExisting = oGEDeleteExisting.Value;
            // Holds the Article objects already cleared in this run, so a second file for the same
            // article does not delete a file uploaded moments earlier.
            var clearedArticles = new HashSet<Article>();


            uint nFiles = oFilesArray.ALen();
            var oProgress = ShowProgress(true, (int)nFiles);
            LoadArticleMaps();
            
            // One-based to match the count from ALen; every index subtracts one.
            for (var i = 1; i <= nFiles; i++)
            {
                // Stops early once lInProgress is false; the files not yet processed are skipped,
                // but the summary is still shown.
                if (lInProgress == false)
                    break;

                cFilePath = (string)oFilesArray[i - 1];

                oProgress.AdvanceAndProgress(cFilePath);

                cArticleName = Path.GetFileNameWithoutExtension(cFilePath);

                __Array aRec = null;

                if (splitChar[0] != "")
                {
                    // When several parts match, the last matching part wins; e.g. with split "_",
                    // the name "A1_B2" uses the records for B2 if both A1 and B2 are keys.
                    foreach(var split in cArticleName.Split(splitChar, StringSplitOptions.RemoveEmptyEntries))
                        if(oAllArticles.ContainsKey(split))
                            aRec = oAllArticles[split];

                }
                else if (oAllArticles.ContainsKey(cArticleName))
                    aRec = oAllArticles[cArticleName];


                // No match leaves aRec null, so the file is logged as having no article and
                // skipped.
                if (aRec.Empty())
                {
                    oLogger.LogErrNoRow(cArticleName + ": " + Torvoza.Galtenix.Language.Language.GetLang("LANG_ARTICLENONOTFOUND") + ": " + cFilePath);
                    continue;
                }

                // One name can map to several article records, and the file is attached to each of
                // them.
                for (var j = 1; j <= aRec.ALen(); j++)
                {
                    Article oArticle = (Article)__Usual.ToObject(aRec[j - 1]);

                    var existingFiles = oArticle.GetFiles();

                    // Runs only once per article in a run.
                    if (deleteExisting && clearedArticles.Add(oArticle))
                    {
                        for (var nFile = 1; nFile <= existingFiles.ALen(); nFile++)
                        {
                            // Slet alle eksisterende filer
                            FileRecord oFile4 = (FileRecord)__Usual.ToObject(existingFiles[nFile - 1]);
                            
                            oFile4.Delete();
                            
                            oLogger.LogInfo(oArticle.ArticleNumber
                                        + ": "
                                        + Torvoza.Galtenix.Language.Language.GetLang("LANG_DELETEDFILE") + " " + oFile4.Name);
                        }

                        // Emptying the list stops the same-name search from finding a just-deleted
                        // file, so the file is uploaded as new instead of replaced.
                        existingFiles = new __Array();
                    }

                    // Søg efter fil med samme navn som filen, der loades.
                    int nFoundFile = 0;
                    // AScan gives the 1-based position of the first stored file whose Name equals
                    // the imported file name with its extension, or 0 if there is none; e.g.
                    // position 3 is read as existingFiles[2].
                    nFoundFile = (int)existingFiles.AScan(x => ((dynamic)x).Name == Path.GetFileName(cFilePath));

                    FileRecord oFile3;
                    if (nFoundFile > 0)
                    {
                        oFile3 = (FileRecord)__Usual.ToObject(existingFiles[nFoundFile - 1]);
                        if (oFile3.ReplaceFile(cFilePath) == false)
                        {
                            oLogger.LogErrNoRow("Error occurred, file not uploaded: " + cFilePath);
                            // continue moves on to the next article record of the same file, and
                            // the failure is not counted as an affected row.
                            continue;
                        }
                        else
                            oLogger.LogInfo(oArticle.ArticleNumber
                                        + ": "
                                        + Torvoza.Galtenix.Language.Language.GetLang("LANG_REPLACEDFILE") + " " + cFilePath);
                    }
                    else
                    {
                        oFile3 = oArticle.NewFile();
                        if (oFile3.UploadFile(cFilePath) == false)
                        {
                            oLogger.LogErrNoRow("Error occurred, file not uploaded: " + cFilePath);
                            continue;
                        }
                        else
                            oLogger.LogInfo(oArticle.ArticleNumber
                                        + ": "
                                        + Torvoza.Galtenix.Language.Language.GetLang("LANG_UPLOADEDFILE") + " " + cFilePath);
                    }
                    // Counted once per article record that got the file, so one file attached to
                    // two articles adds two.
                    oLogger.IncreaseAffectedRows();

                    // The description is written only when a comment was entered, and it needs its
                    // own Save after the upload.
                    if (!comment.Empty())
                    {
                        oFile3.Description = comment;
                        oFile3.Save();
                    }
                }

            }
            Pointer = new Pointer(6);
            HideProgress();

            oLogger.ShowMessages(this, Caption, Torvoza.Galtenix.Language.Language.GetLang("LANG_IMPORT_DOCUMENTS_COUNT").StringMerge(oLogger.AffectedRows));

            // Closes with result 1 even if errors were logged, unlike the image importer.
            EndDialog(1);
        }
    }
}
