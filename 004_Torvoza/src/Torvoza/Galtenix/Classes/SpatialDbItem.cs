/*
 * Abstract base for database items that have an id, a name, a number, and an image table with its
 * id attribute.
 */
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Classes
{
    public abstract class SpatialDbItem : DbItem
    {
        public abstract int Id { get; }

        public abstract string Name { get; set; }

        public abstract string Number { get; }

        public abstract string ImageTable { get; }

        public abstract string ImageTableIdAttrib { get; }
    }
}
