/*
 * Inserts an empty picture row for an article at the next free position and reads it back as a
 * writable PictureInfo.
 */
using System;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
using SYVARO.Pictures.Models;

namespace SYVARO.Pictures.Services
{
    public class PictureCreator
    {
        private readonly int articleId;

        public PictureCreator(int articleId)
        {
            this.articleId = articleId;
        }

        public PictureInfo Create()
        {
            // The new position is the article's highest position plus 1, or 1 when it has none, so
            // positions 1, 2, 4 give 5. RETURNING id supplies the new row's key.
            var imageId = Convert.ToInt32(CSQLQuery.ExecuteScalar("INSERT INTO article_image (article_id, position) VALUES (?, (SELECT COALESCE(max(position), 0) + 1 FROM article_image WHERE article_id = ?)) RETURNING id", articleId, articleId));
            var queryResult = CSQLQuery.ExecuteQuery(
                ProjectBase.CurrentInstance.Connection,
                "SELECT id, time, username,last_name ||', '|| first_name as full_name, note, position, false as readonly FROM article_image "
                    + "LEFT JOIN users USING (username) WHERE id=? LIMIT 1", imageId);
            PictureInfo info = null;
            // LIMIT 1 allows at most one row; when none comes back, null is returned.
            while (!queryResult.EOF)
            {
                info = PictureInfo.FromRow(queryResult);
                queryResult.Skip();
            }

            return info;
        }
    }
}
