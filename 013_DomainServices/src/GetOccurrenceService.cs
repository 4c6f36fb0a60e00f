/*
 * Looks up a single Occurrence, either by numeric id or by classification number, by building a
 * DbFilter and reading through the injected item builder.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using System.Linq;

namespace Domain.Services
{
    public class GetOccurrenceService : IGetOccurrenceService
    {
        private readonly IDbItemBuilder<Occurrence> reader;

        public GetOccurrenceService(IDbItemBuilder<Occurrence> reader, IDbItemMapper<Occurrence> mapper)
        {
            this.reader = reader;
        }

        public Occurrence GetByOccurrenceId(string occurrenceId)
        {
            int id;
            // Input that does not parse as an int, such as "12a", returns null without querying.
            if (!int.TryParse(occurrenceId, out id))
                return null;

            var filter = DbFilter.For<Occurrence>(f => f.Where(o => o.Id).IsEqualTo(id));
            // FirstOrDefault gives null when nothing matches and the first row when several do.
            return reader.GetItems(filter).FirstOrDefault();
        }

        public Occurrence GetByOccurrenceNumber(string number)
        {
            // The number is matched as a string exactly as given, with no parsing.
            var filter = DbFilter.For<Occurrence>(f => f.Where(o => o.ClassificationNumber).IsEqualTo(number));
            return reader.GetItems(filter).FirstOrDefault();
        }
    }
}
