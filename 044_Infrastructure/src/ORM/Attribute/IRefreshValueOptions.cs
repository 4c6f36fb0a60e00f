/*
 * Refreshes the value options for a set of parametric items at once.
 */
using System.Collections.Generic;

namespace Infrastructure.ORM.Attribute
{
    public interface IRefreshValueOptions
    {
        void RefreshValueOptions(IEnumerable<IParametricItem> forItems);
    }
}
