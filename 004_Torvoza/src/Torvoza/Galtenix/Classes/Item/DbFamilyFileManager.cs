/*
 * Moves an article's family file between a local folder and the file service. On the article's
 * first upload, it also links the new file to the article through a map row.
 */
using System;
using System.IO;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Classes.Item
{
    using Infrastructure.FileService;
    using DBUtil = Infrastructure.Data.DBUtil;

    public class DbFamilyFileManager
    {
        /// <summary>
        /// Saves under filePath with the stored document name and returns the download manager's
        /// result.
        /// </summary>
        public static bool DownloadFamilyFile( IAmPlannedArticleInAddOn article, string filePath, out string filename, IFileProgress fileProgress )
        {
            FileRecord familyFile = new ArticleFileRecordBuilder().GetItem( article.FamilyFileId );

            if ( familyFile == null )
                throw new ApplicationException( "File not found: " + article.FamilyFileId );

            string originalFilename = familyFile.GetAttribute( "document_name" ).StrValue;

            filename = System.IO.Path.Combine( filePath, originalFilename );

            // The progress range is the file's compressed size, and it is set only when a progress
            // sink is given.
            if(fileProgress != null)
                fileProgress.SetProgressRange( (int)familyFile.GetAttribute( "compressed_size" ).Value );

            return new FileDownloadManager(new FileServicePreferences(), fileProgress).Download(article.FamilyFileId, "article_file", filename);
        }

        public static bool UploadFamilyFile(IAmPlannedArticleInAddOn article, string filePath, string filename, IFileProgress fileProgress)
        {
            var fileExtension = Path.GetExtension(filePath);

            // The stored name takes the local file's extension, so a filePath of plan.rfa and a
            // filename of Door.txt give Door.rfa.
            filename = Path.ChangeExtension(filename, fileExtension);

            // Id 0 requests a new file, while an article that already has a file passes its
            // existing id.
            int newFileId = new FileUploadManager(new FileServicePreferences(), fileProgress)
                .Upload(article.HasFamilyFile ? article.FamilyFileId : 0, filename, "article_file", filePath);

            if (newFileId <= 0)
                return false;

            // Only an article without a prior file gets a map row and the new id, and true is
            // returned only on that path.
            if (!article.HasFamilyFile)
            {
                if (CSQLQuery.ExecuteNoneQuery("INSERT INTO article_file_map (fileid, article_id) VALUES (?, ?)", new object[] { newFileId, article.Id })) 
                {
                    article.SetFamilyFileId(newFileId);
                    return true;
                }
            }

            return false;
        }
    }
}
