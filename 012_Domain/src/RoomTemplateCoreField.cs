/*
 * A database item describing one room template core field, with its ordering position and
 * read-only flag.
 */
namespace Domain
{
    using Infrastructure.ORM;

    public class RoomTemplateCoreField : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int Position { get; set; }

        public bool IsReadOnly { get; set; }
    }
}
