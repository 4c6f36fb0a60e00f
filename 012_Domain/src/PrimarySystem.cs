/*
 * Holds one primary system's id, number, name, run number and linked system component occurrence;
 * Label joins number and name.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class PrimarySystem : DbParametricItem
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string Name { get; set; }
        public string RunNo { get; set; }
        public Occurrence SystemComponent { get; set; }

        public string Label => Number + " " + Name;
    }
}
