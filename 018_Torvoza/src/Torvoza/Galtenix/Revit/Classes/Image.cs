/*
 * Stores image files for an article as database rows and deletes image rows by id, building the
 * SQL text with FormatWith.
 */
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Library;
using System.IO;
using Infrastructure.Extensions;


namespace Torvoza.Galtenix.Revit.Classes
{
    public class Image
    {
        public static void UploadImagesToDb(int articleId, IEnumerable<string> files)
        {
            int pos = 0;
            foreach (var filePath in files)
            {
                var preview = File.ReadAllBytes(filePath);
                // Positions follow the enumeration order of files, so the first file gets 0, the
                // second 1, and so on; each file is read whole into memory.
                CSQLQuery.ExecuteNoneQuery("INSERT INTO {0} ({1}, note, image, position) VALUES (?,?,?,?)".FormatWith("article_image", "article_id"), articleId, "From Revit", preview, pos++);
            }
        }

        public static void DeleteImagesInDb(IEnumerable<int> ids, string imageTable, string imageTableIdAttrib)
        {
            // Returns early for an empty list, since "IN ()" with no values is not valid SQL.
            if (ids != null && !ids.Any())
                return;
            CSQLQuery.ExecuteNoneQuery("DELETE FROM {0} WHERE {1} IN ({2})".FormatWith(imageTable, imageTableIdAttrib, string.Join(", ", ids)));
        }
    }


}
