namespace Torvoza.Galtenix.Classes
{
    /// <summary>
    /// Holder på item classification entry data, som læses ind fra en fil eller datagrid
    /// </summary>
    public class ItemClassificationEntryData
    {
        private int nArticleId;
        private int nClassificationEntryId;
        private int nClassificationTypeId;
        private string cItemNumber;
        private bool lNewEntry;
        private bool lDeleted;
        /// <summary>
        /// Only the ClassificationEntryId setter sets this flag. NewEntry and Deleted do not touch
        /// it.
        /// </summary>
        private bool lHasChanged;

        /// <summary>
        /// Opretter et nyt <see cref="ItemClassificationEntryData"/> objekt
        /// </summary>
        /// <param name="nArticleId">Artikel-id</param>
        /// <param name="nClassificationTypeId">Klassifikationstype-id</param>
        /// <param name="cItemNumber">Henvisning til artikelnr. brugt til at vise hvilken artikel der forårsager evt. fejl</param>
        public ItemClassificationEntryData(int nArticleId, int nClassificationTypeId, string cItemNumber)
        {
            // The entry id stays 0 until ClassificationEntryId is set.
            this.nArticleId = nArticleId;
            this.nClassificationTypeId = nClassificationTypeId;
            this.cItemNumber = cItemNumber;
        }

        /// <summary>
        /// Opretter et nyt <see cref="ItemClassificationEntryData"/> objekt
        /// </summary>
        /// <param name="nArticleId">Artikel-id</param>
        /// <param name="nClassificationEntryId">Klassifikationspost-id</param>
        /// <param name="nClassificationTypeId">Klassifikationstype-id</param>
        /// <param name="cItemNumber">Henvisning til artikelnr. brugt til at vise hvilken artikel der forårsager evt. fejl</param>
        public ItemClassificationEntryData(int nArticleId, int nClassificationEntryId, int nClassificationTypeId, string cItemNumber)
        {
            // Setting the entry id here does not mark the object as changed.
            this.nArticleId = nArticleId;
            this.nClassificationEntryId = nClassificationEntryId;
            this.nClassificationTypeId = nClassificationTypeId;
            this.cItemNumber = cItemNumber;
        }

        /// <summary>
        /// Henter artikel-id
        /// </summary>
        public virtual int ArticleId
        {
            get { return nArticleId; }
        }

        /// <summary>
        /// Henter eller sætter klassifikationspostid
        /// </summary>
        public virtual int ClassificationEntryId
        {
            get { return nClassificationEntryId; }
            set
            {
                // Assigning the current value again does not count as a change. Setting 5 when the
                // value is already 5 leaves HasChanged false.
                if (nClassificationEntryId != value)
                {
                    nClassificationEntryId = value;
                    lHasChanged = true;
                }
            }
        }

        /// <summary>
        /// Henter klassifikationstype-id
        /// </summary>
        public virtual int ClassificationTypeId
        {
            get { return nClassificationTypeId; }
        }

        /// <summary>
        /// Henter parameter der indikerer om der er foretaget ændringer på objektet
        /// </summary>
        public virtual bool HasChanged
        {
            get { return lHasChanged; }
        }

        /// <summary>
        /// Henter artikelnr.
        /// </summary>
        public virtual string ItemNumber
        {
            get { return cItemNumber; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether entry is new.
        /// <value>True if entry is new.</value>
        /// </summary>
        public virtual bool NewEntry
        {
            get { return lNewEntry; }
            set { lNewEntry = value; }
        }


        /// <summary>
        /// Gets or sets a value indicating whether entry has been deleted.
        /// <value>True if entry has been deleted.</value>
        /// </summary>
        public virtual bool Deleted
        {
            get { return lDeleted; }
            set { lDeleted = value; }
        }
    }
}
