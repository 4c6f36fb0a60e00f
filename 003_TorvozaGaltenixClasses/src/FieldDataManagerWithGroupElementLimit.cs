/*
 * Adds a group element that subclasses can use to narrow their data; setting it clears lDataLoaded
 * so the next _Get reloads, while the values already loaded stay until then.
 */
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    public abstract class FieldDataManagerWithGroupElementLimit : FieldDataManager
    {
        protected GroupElementCache oLimitToElement;

        public FieldDataManagerWithGroupElementLimit(Project oProject) : base(oProject)
        {
        }

        public virtual GroupElementCache LimitToGroupElementCache
        {
            set
            {
                lDataLoaded = false;
                oLimitToElement = value;
            }
        }
    }
}
