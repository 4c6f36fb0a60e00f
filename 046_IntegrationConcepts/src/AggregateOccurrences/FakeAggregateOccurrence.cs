/*
 * A parametric database item that references one Article and one Room and holds nothing else.
 */
using Domain;
using Infrastructure.ORM;

namespace Integration.Concepts.AggregateOccurrences
{
    public sealed class FakeAggregateOccurrence : DbParametricItem
    {
        public Article Article { get; set; }

        public Room Room { get; set; }

        public FakeAggregateOccurrence()
        { }
    }
}
