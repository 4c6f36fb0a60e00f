/*
 * Holds one tdb_export_view row. The mapper fills Id from unique_id and links Room and
 * ProjectEntity through their foreign keys.
 */
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;


namespace Desktop.Reports.CustomSources
{
  namespace Midafen
    {
    internal class MidafenSystemOrComponent : DbParametricItem
        {
        public Room Room { get; private set; }
        public string Id { get; private set; }
        public ProjectEntity ProjectEntity { get; private set; }
        }
    }
}
