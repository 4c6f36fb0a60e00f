namespace Torvoza.Galtenix.Addins.MergeEquipment
{
    using Torvoza.Galtenix.Classes.Item;
    using AddIns;
    using Integration.Concepts.Model;
    using System;

    /// <summary>
    /// Represents an extension of <see cref="PlannedOccurrence"/> with additional
    /// properties needed for the proper occurrence 
    /// </summary>
    public class PlannedOccurrenceExtended : PlannedOccurrence
    {
        /// <summary>
        /// The constructor is private, so instances can only be made through Create, which
        /// guarantees an article id is present.
        /// </summary>
        private PlannedOccurrenceExtended(RoomArticleOccurrence source, int articleId, int grossQuantity) : base(articleId, grossQuantity)
        {
            this.Source = source;
        }

        /// <summary>
        /// Gets the source of the planned occurrence
        /// </summary>
        /// <value>Source of the planned occurrence (current room based occurrence)</value>
        public RoomArticleOccurrence Source { get; private set; }

        /// <summary>
        /// Creates a new planned occurrence base on the room article occurrence
        /// </summary>
        /// <param name="source">Room article occurrence</param>
        /// <returns>A new instance of the planned occurrence with given source</returns>
        public static PlannedOccurrenceExtended Create(RoomArticleOccurrence source)
        {
            // PlannedOccurrence needs an int article id, so an occurrence without one is rejected
            // instead of being given a default. A null source throws NullReferenceException here.
            if (!source.ArticleId.HasValue)
            {
                throw new ApplicationException(string.Format(
                    "The {0} of type {1} should have {2} property defined.", 
                    "source", 
                    "RoomArticleOccurrence",
                    "ArticleId"));
            }

            // The article id and the gross quantity are copied at creation, so later changes on
            // Source are not reflected in the base values.
            return new PlannedOccurrenceExtended(source, source.ArticleId.Value, source.GrossQuantity);
        }
    }
}
