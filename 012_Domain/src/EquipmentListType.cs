/*
 * Holds a list type's name, type tag, position, responsibility names and categories flag, and uses
 * the database Id as its object identity.
 */
using System.Collections.Generic;
using Infrastructure.ORM;

namespace Domain
{
    /// <summary>
    /// Artikelkapitel/-Kategorie
    /// </summary>
    [global::System.Diagnostics.DebuggerDisplay("Id = {Id}, Name = {Name}")]
    public class EquipmentListType : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Type { get; set; }

        public int Position { get; set; }

        public IList<string> Responsibilities { get; set; }

        public bool HasCategories { get; set; }

        /// <summary>
        /// This is an exact, case-sensitive comparison, so "finish" or a null Type yields false.
        /// </summary>
        public bool IsFinishesType => Type == "Finish";

        /// <summary>
        /// Two instances with the same Id report the same ObjectId.
        /// </summary>
        protected override object ObjectId
        {
            get
            {
                return Id;
            }
        }
    }
}
