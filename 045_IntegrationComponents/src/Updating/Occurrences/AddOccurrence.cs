/*
 * Command to create an occurrence for a room, article and system from a set of instance names,
 * which also give its quantity; Ranking is fixed at 10.
 */
using System.Collections.Generic;

namespace Integration.Components.Updating.Occurrences
{
    public class AddOccurrence : AggregatableSimplePlanCommand
    {
        public int RoomId { get; set; }
        public int ArticleId { get; set; }
        public int SystemId { get; set; }

        public IEnumerable<string> Instances { get; set; }

        public override int Ranking
        {
            get { return 10; }
        }
    }
}
