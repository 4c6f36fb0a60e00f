/*
 * Row of the file relation, always editable, with no typed properties.
 */
using Torvoza.Galtenix.ORM;

namespace Torvoza.Galtenix.Classes.Item
{
    public class FileRecord : DbItem
    {
        public override bool IsEditable { get { return true; } }
        protected override string DbRelationName { get { return "file"; } }
   }
}
