/*
 * Names an Rds view filter type and marks whether it is a default view or a user view.
 */
using Infrastructure.ORM;

namespace Domain
{
    public class RdsViewFilterType : DbParametricItem
    {
        public string Name { get; set; }
        public bool DefaultView { get; set; }
        public bool UserView { get; set; }
    }
}
