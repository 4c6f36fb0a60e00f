/*
 * Item contract with read-only Id and Number, editable Name, write-only Level.
 */
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Classes.Item
{
    public interface IIndexedItem
    {
        int Id { get; }
        string Name { get; set; }
        string Number { get; }

        DbItem Level { set; }
    }
}
