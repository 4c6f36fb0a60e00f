/*
 * Base for report level records stored through the ORM: id, name, parent id and description.
 */
using Infrastructure.ORM;

namespace Domain
{
    public abstract class ReportLevelBase : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public int ParentId { get; set; }

        public string Description { get; set; }
    }
}
