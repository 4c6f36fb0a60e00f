/*
 * Defines FakeAggregateOccurrence, a parametric item holding one Article and one Room, and its
 * database mapper. The mapper passes "fake" to its base and binds both properties through
 * BelongsTo links named "fake_article" and "fake_room".
 */
using Infrastructure.ORM;
using Domain;

namespace Integration.Concepts.AggregateOccurrence
{
    public class FakeAggregatedMapper : DbItemMapper<FakeAggregateOccurrence>
    {
        public FakeAggregatedMapper()
            : base("fake")
        {
            BelongsTo<Article>("fake_article").BindTo(x => x.Article);
            BelongsTo<Room>("fake_room").BindTo(x => x.Room);
        }
    }

    public sealed class FakeAggregateOccurrence : DbParametricItem
    {
        public Article Article
        {
            get;
            set;
        }

        public Room Room
        {
            get;
            set;
        }
    }
}
