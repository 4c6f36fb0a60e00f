/*
 * Writes a note text to one picture's row, identified by id, with a single UPDATE; the stored note
 * is replaced, not appended to.
 */
using Torvoza.Galtenix.Library;

namespace SYVARO.Pictures.Services
{
    public class NoteSaver
    {
        private readonly int pictureId;
        private readonly string note;

        public NoteSaver(int pictureId, string note)
        {
            this.pictureId = pictureId;
            this.note = note;
        }

        public void Save()
        {
            CSQLQuery.ExecuteNoneQuery("UPDATE article_image SET note = ? WHERE id = ?",note, pictureId);
        }
    }
}
