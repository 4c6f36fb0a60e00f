/*
 * Immutable pairing of a display title with the DbFilter that selects templates of that type.
 */
namespace Desktop.Rooms.RoomTemplates
{
    using Infrastructure.ORM;

    public class TemplateType
    {
        public TemplateType(string typeTitle, DbFilter templateFilter)
        {
            this.TypeTitle = typeTitle;
            this.TemplateFilter = templateFilter;
        }

        public string TypeTitle { get; }

        public DbFilter TemplateFilter { get; }
    }
}
