/*
 * Holds a tender row as loaded by TenderMapper from the tender table.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Data;

namespace Domain
{
    public class Tender : DbParametricItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public bool Locked { get; private set; }
        public TenderGroup TenderGroup { get; set; }

        /// <summary>
        /// Always inserts " - ", unlike Product.NumberAndName; a null Number gives " - Name".
        /// </summary>
        public string NumberAndName => Number + " - " + Name;
    }
}
