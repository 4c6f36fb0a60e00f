/*
 * Contract for creating, deleting and listing change lists, with each write reporting success as a
 * bool.
 */
using System.Collections.Generic;

namespace Domain.Services.ChangeLists
{
    public interface IChangeListProvider
    {
        bool CreateChangelist(ChangeList itemToPersist);
        bool DeleteChangeList(ChangeList itemToDelete);
        IEnumerable<ChangeList> GetChangeLists();
    }
}
