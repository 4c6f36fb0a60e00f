/*
 * Pairs entity list parameters with a name; the search view uses the name as the suggestion tab's
 * header and the parameters to build that tab's list.
 */
using Frontend.Controls.WPF.Lists;
using Infrastructure.ORM;

namespace SYVARO.Articles.Dialogs
{
    public class NamedEntityParameters<TEntity> where TEntity : DbParametricItem, new()
    {
        public NamedEntityParameters(EntityParameters<TEntity> parameters, string name)
        {
            this.Parameters = parameters;
            this.Name = name;
        }

        public EntityParameters<TEntity> Parameters { get; private set; }
        public string Name { get; private set; }
    }
}
