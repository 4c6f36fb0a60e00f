/*
 * Loads the picture records of one article together with those inherited from its parent articles,
 * in display order. A single UNION query returns two groups. Parent pictures are flagged read-only
 * and have a localized suffix appended in parentheses to the uploader's name; the article's own
 * pictures are flagged writable. An optional ImageSorter then renumbers only the own pictures.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;
using Language = Torvoza.Galtenix.Language.Language;
using
    SYVARO.Pictures.Models;
using DataBase = Torvoza.Galtenix.Library.CSQLQuery;

namespace SYVARO.Pictures.Services
{
    public class ArticlePictureLoader
    {
        private readonly int articleId;
        private readonly ImageSorter imageSorter;

        public ArticlePictureLoader(int articleId, ImageSorter imageSorter)
        {
            this.articleId = articleId;
            this.imageSorter = imageSorter;
        }

        public IList<PictureInfo> GetPictures()
        {
            // Parameters bind in order: the suffix text, then the article id as child_id for the
            // parent lookup, then the article id for own pictures. ORDER BY readonly DESC puts
            // parent rows (true) first, and each group is ordered by position, then time.
            var queryResult = DataBase.ExecuteQuery(
                "("
                    + "(SELECT id, time, username,last_name ||', '|| first_name || ' (' || ? || ')' as full_name, note, position, true as readonly FROM article_image "
                    + "LEFT JOIN users USING (username) WHERE article_id IN (SELECT parent_id FROM article_children WHERE child_id = ?) ORDER BY position, time)"
                    + "UNION "
                    + "(SELECT id, time, username,last_name ||', '|| first_name as full_name, note, position, false as readonly FROM article_image "
                    + "LEFT JOIN users USING (username) WHERE article_id=? ORDER BY position, time))"
                    + " ORDER BY readonly DESC, position, time ",
                    Language.GetLang("LANG_FROM_PARENT"),
                    articleId,
                    articleId);

            List<PictureInfo> images = new List<PictureInfo>();

            // A failed query yields an empty list rather than an error.
            if (!queryResult.Success)
            {
                return images;
            }

            // Each row becomes one PictureInfo, and Skip advances the cursor until EOF.
            while (!queryResult.EOF)
            {
                images.Add(PictureInfo.FromRow(queryResult));
                queryResult.Skip();
            }

            // Without a sorter, the list is returned exactly as the database ordered it.
            if (imageSorter != null)
            {
                // Read-only parent pictures come first; only the article's own pictures are renumbered.
                images = images.Where(i => i.Readonly).Concat(imageSorter.EnsurePositionIntegrity(images.Where(i => !i.Readonly).ToList())).ToList();
            }
            return images;
        }
    }
}
