/*
 * Supplies options for the cached room groups whose GroupType Id equals the roomGroupTypeId given
 * at construction, ordered by Name and labelled with it. Each GetAll call builds a fresh list of
 * fresh option objects, so earlier selections are not reflected. A group type with no groups
 * yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using IItemCache = Domain.Services.IItemCache;
using Infrastructure.Extensions;

namespace Desktop.Common.Filter.Views.ValueSelectors
{
    public class RoomGroupViewModelProvider : IValueViewModelProvider
    {
        private readonly IItemCache itemCache;
        private readonly int roomGroupTypeId;
        public RoomGroupViewModelProvider(IItemCache itemCache, int roomGroupTypeId)
        {
            this.itemCache = itemCache;
            this.roomGroupTypeId = roomGroupTypeId;
        }

        public IEnumerable<MultiSelectRelationValueViewModel> GetAll()
        {
            return new List<MultiSelectRelationValueViewModel>(
                itemCache.Items<RoomGroup>().Where(rg => rg.GroupType.Id == roomGroupTypeId).OrderBy(rg => rg.Name)
                .Select(rg => new MultiSelectRelationValueViewModel(rg, rg.Name))
            );
        }
    }
}
