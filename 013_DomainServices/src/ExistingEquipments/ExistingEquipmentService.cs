/*
 * Loads the existing equipment entries that match an occurrence's article, room and quantity, with
 * Room and Article included in the results.
 */
using System.Collections.Generic;
using System.Linq;
using Infrastructure.ORM;

namespace Domain.Services.ExistingEquipments
{
    public class ExistingEquipmentService : IExistingEquipmentService
    {
        private readonly IDbItemBuilderFactory mapperBuilderFactory;

        public ExistingEquipmentService(IDbItemBuilderFactory mapperBuilderFactory)
        {
            this.mapperBuilderFactory = mapperBuilderFactory;
        }

        public IEnumerable<ExistingEquipment> GetExistingEquipmentForOccurrence(Occurrence occ)
        {
            // An occurrence without an article, room or quantity id cannot be matched, so an empty
            // list is returned without querying.
            if (occ == null || occ.ArticleId == 0 || occ.RoomId == 0 || !occ.QuantityId.HasValue)
            {
                return new List<ExistingEquipment>();
            }

            var articleFilter = DbFilter.For<ExistingEquipment>(i => i.Where(p => p.Article.Id).IsEqualTo(occ.ArticleId));
            var roomFilter = DbFilter.For<ExistingEquipment>(i => i.Where(p => p.Room.Id).IsEqualTo(occ.RoomId));
            var quantityFilter = DbFilter.For<ExistingEquipment>(i => i.Where(p => p.QuantityId).IsEqualTo(occ.QuantityId.Value));

            // All three conditions must hold; e.g. article 5, room 7 and quantity 2 only returns
            // equipment with exactly those three values.
            var filter = articleFilter.And(roomFilter).And(quantityFilter);
            return mapperBuilderFactory.Get<ExistingEquipment>()
                .Filter(filter)
                .Including(i => i.Room)
                .Including(i => i.Article)
                .Get();
        }
    }
}
