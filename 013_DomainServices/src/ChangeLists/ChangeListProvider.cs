/*
 * Thin data-access wrapper for change lists: reads go through the injected item builder, and
 * creates and deletes go through the injected persister. The persister's success flag is returned
 * unchanged.
 */
using System.Collections.Generic;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;

namespace Domain.Services.ChangeLists
{
    sealed class ChangeListProvider : IChangeListProvider
    {
        private readonly IDbItemPersister<ChangeList> persister;
        private readonly IDbItemBuilder<ChangeList> builder;

        public ChangeListProvider
        (
            IDbItemPersister<ChangeList> persister,
            IDbItemBuilder<ChangeList> builder
        )
        {
            this.persister = persister;
            this.builder = builder;
        }

        public bool DeleteChangeList(ChangeList itemToDelete)
        {
            return persister.Delete(itemToDelete);
        }

        public IEnumerable<ChangeList> GetChangeLists()
        {
            return builder.Get();
        }

        public bool CreateChangelist(ChangeList itemToPersist)
        {
            // Only creation checks for null and throws on it. DeleteChangeList hands its argument
            // to the persister as it is.
            itemToPersist.ThrowIfNull(nameof(itemToPersist));
            return persister.Save(itemToPersist);
        }
    }
}
