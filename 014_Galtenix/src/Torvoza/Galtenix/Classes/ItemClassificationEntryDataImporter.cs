/*
 * Queues ItemClassificationEntryData objects and writes them to the article_classification table
 * as one batched, parameterised SQL script. Callers add entries with AddEntryData and then call
 * Save. Save turns each entry into an INSERT, DELETE or UPDATE according to its flags, and appends
 * the values to one shared parameter array in placeholder order. It runs the whole script as a
 * single query. A failure is logged against the first entry's item number, and a success marks the
 * logger's current row as affected.
 */
using System.Collections.Generic;
using System.Linq;
using Vulcan;
using Library;
using Torvoza.Galtenix.Library;
using Vo.Library;
using Torvoza.Galtenix.Language;

namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Sørger for at læse data ind, som ligger i <see cref="ItemClassificationEntryData"/> objekter, og gemme dataen i databasen
    /// </summary>
    public class ItemClassificationEntryDataImporter
    {
        /// <summary>
        /// Entries in the order AddEntryData received them; Save reads this list but does not clear
        /// it.
        /// </summary>
        private IList<ItemClassificationEntryData> oEntryDataList;

        /// <summary>
        /// Opretter et nyt objekt
        /// </summary>
        public ItemClassificationEntryDataImporter(params __Usual[] args)
        {
            oEntryDataList = new List<ItemClassificationEntryData>();
        }

        /// <summary>
        /// Tilføjer et entry til liste over entries der skal læses fra databasen
        /// </summary>
        /// <param name="oEntryData">Et <see cref="ItemClassificationEntryData"/> objekt der holder på data som skal gemmes</param>
        public virtual void AddEntryData(ItemClassificationEntryData oEntryData)
        {
            oEntryDataList.Add(oEntryData);
        }

        /// <summary>
        /// Gemmer data i databasen
        /// </summary>
        public virtual void Save(Project oProject, MsgLoggerShowsMessagesBase oLogger)
        {
            // An empty list returns before any SQL is built, so nothing is logged.
            if (!oEntryDataList.Any())
                return;

            SQLQuery oQuery;
            string cSql = "";
            __Array aParams = new __Array();

            foreach (ItemClassificationEntryData entryData in oEntryDataList)
            {
                // Flags are checked in priority order: a new entry is inserted even if Deleted or
                // HasChanged is also set, and a deleted entry is removed even if it changed; an
                // entry with none of the three flags adds nothing.
                if (entryData.NewEntry)
                {
                    cSql += "INSERT INTO article_classification (article_id, classification_entry_id, classification_type_id) VALUES (?, ?, ?); ";
                    // Values are appended in the same order as the ? placeholders so the array
                    // stays aligned with the growing script; e.g. one insert followed by one
                    // delete gives five values: article, entry, type, article, type.
                    aParams.AAdd(entryData.ArticleId);
                    aParams.AAdd(entryData.ClassificationEntryId);
                    aParams.AAdd(entryData.ClassificationTypeId);
                }
                else if (entryData.Deleted)
                {
                    // Matches on article and type only, so every row for that pair is removed,
                    // whatever its entry id.
                    cSql += "DELETE FROM article_classification WHERE article_id = ? AND classification_type_id = ?; ";
                    aParams.AAdd(entryData.ArticleId);
                    aParams.AAdd(entryData.ClassificationTypeId);
                }
                else if (entryData.HasChanged)
                {
                    cSql += "UPDATE article_classification SET classification_entry_id = ? WHERE article_id = ? AND classification_type_id = ?; ";
                    aParams.AAdd(entryData.ClassificationEntryId);
                    aParams.AAdd(entryData.ArticleId);
                    aParams.AAdd(entryData.ClassificationTypeId);
                }
            }

            // Reached when entries exist but none is new, deleted or changed; no query runs and
            // the logger is left untouched.
            if (cSql.Empty())
                return;


            oQuery = new SQLQuery(oProject.Connection, cSql, aParams, false);
            if (oQuery.Success == false)
            {
                // Only the first queued entry's item number is named, even when the failed batch
                // covers several entries.
                oLogger.LogErr(string.Format(Torvoza.Galtenix.Language.Language.GetLang("LANG_FAILED_TO_SAVE_ITEM_CLASSIFICATION_ENTRIES"), oEntryDataList[0].ItemNumber));
                return;
            }

            oQuery.Close();
            // Set only after the query succeeded and was closed.
            oLogger.CurrentRowAffected = true;
        }
    }
}
