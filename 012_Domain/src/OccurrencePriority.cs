/*
 * A priority record holding a short key, a description and a combined display text.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class OccurrencePriority : DbParametricItem
    {
        public string Priority { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Joins the two with " - ", so "A" and "Urgent" give "A - Urgent", while a null
        /// Description leaves "A - ".
        /// </summary>
        public string PriorityDescription => Priority + " - " + Description;
    }
}
