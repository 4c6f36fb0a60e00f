/*
 * Caches, per permission level, the classification entries a user may set, grouped by
 * classification type and ordered by code. The first request for a level loads the entries through
 * a filtered builder, then adds a null item for each type the view lists with a null id. Any add,
 * edit or delete of an entry through a mediator clears the whole cache.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Domain;
using Domain.Services;
using Frontend.Infrastructure.Notification;
using Infrastructure.Caching;
using Infrastructure.Data;
using Infrastructure.ORM;
using Desktop.Common.Perspective;

namespace Desktop.Common
{
    public class UserClassificationEntriesCache : IUserClassificationEntriesCache
    {
        private readonly NamedCache<PermissionLevel, System.Lazy<Dictionary<int, List<ClassificationEntry>>>> cache;
        private readonly ISqlExecuter executer;

        public UserClassificationEntriesCache(ISqlExecuter executer, GetCurrentUserName currentUser)
        {
            // The cache name includes the current user name, so each user gets a separate named
            // cache.
            cache = NamedCache.GetOrCreate<PermissionLevel, System.Lazy<Dictionary<int, List<ClassificationEntry>>>>("UserClassificationEntriesCache" + currentUser());
            this.executer = executer;

            MediatorList.Instance.MediatorCreated += m => OnMediatorCreated(m);
            MediatorList.Instance.MediatorRemoved += m => OnMediatorRemoved(m);
        }

        public IEnumerable<ClassificationEntry> AvailableClassificationEntries(int forClassificationTypeId, PermissionLevel forPermissionLevel)
        {
            // A fresh Lazy is built on each call but only the stored one runs;
            // ExecutionAndPublication makes concurrent first callers share one fetch.
            var lazy = new System.Lazy<Dictionary<int, List<ClassificationEntry>>>(() => FetchAvailableClassificationEntries(forPermissionLevel), LazyThreadSafetyMode.ExecutionAndPublication);
            var availableClassificationEntries = cache.GetOrAdd(forPermissionLevel, lazy).Value;

            if (availableClassificationEntries.TryGetValue(forClassificationTypeId, out var result))
            {
                // Callers get a read-only wrapper, not the cached list; a type with nothing
                // allowed yields an empty sequence.
                return result.AsReadOnly();
            }

            return Enumerable.Empty<ClassificationEntry>();
        }

        public void Clear()
        {
            cache.Clear();
        }

        private Dictionary<int, List<ClassificationEntry>> FetchAvailableClassificationEntries(PermissionLevel forPermissionLevel)
        {
            var dict = DbItemBuilder<ClassificationEntry>.CreateInternal(new ClassificationEntryMapper(), executer)
                .Filter(ClassificationEntryFilters.GetUserClassificationFilter(forPermissionLevel))
                .Including(i => i.ClassificationType)
                .Get()
                .ToList()
                .GroupBy(ent => ent.ClassificationType.Id)
                .ToDictionary(g => g.Key, g => g.OrderBy(e => e.Code).ToList());

            // Each row with a null id puts a null at the head of its type's list, so a type with
            // entries A, B becomes null, A, B; a type with no entries gets a list holding only
            // null.
            var res = executer.Query("SELECT * FROM classification_entry_user_can_set_view WHERE permission <= :permission AND id IS NULL")
                .Arg("permission", (int) forPermissionLevel)
                .ExecuteQuery();

            while (!res.EOF)
            {
                var typeId = res.FieldGetIntByName("type_id");

                if (dict.ContainsKey(typeId))
                {
                    dict[typeId].Insert(0, null);
                }
                else
                {
                    dict.Add(typeId, new List<ClassificationEntry> {null});
                }

                // Advances to the next row; without it the loop would never end.
                res.Skip(1);
            }

            return dict;
        }

        private void OnMediatorCreated(Mediator mediator)
        {
            mediator.For<ClassificationEntry>().Add.After += entries => Clear();
            mediator.For<ClassificationEntry>().Delete.After += entries => Clear();
            mediator.For<ClassificationEntry>().Edit.After += entries => Clear();
        }

        private void OnMediatorRemoved(Mediator mediator)
        {
            mediator.For<ClassificationEntry>().Add.RemoveHandlersFor(this);
            mediator.For<ClassificationEntry>().Delete.RemoveHandlersFor(this);
            mediator.For<ClassificationEntry>().Edit.RemoveHandlersFor(this);
        }
    }
}
