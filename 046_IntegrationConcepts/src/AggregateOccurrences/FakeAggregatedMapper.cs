/*
 * Maps FakeAggregateOccurrence by passing "fake" to the base mapper and binds its Article and Room
 * properties through belongs-to relations named fake_article and fake_room.
 */
using Domain;
using Infrastructure.ORM;

namespace Integration.Concepts.AggregateOccurrences
{
    public class FakeAggregatedMapper : DbItemMapper<FakeAggregateOccurrence>
    {
        public FakeAggregatedMapper() : base("fake")
        {
            BelongsTo<Article>("fake_article")
                .BindTo(x => x.Article);

            BelongsTo<Room>("fake_room")
                .BindTo(x => x.Room);
        }
    }
}
