/*
 * Enumerable collection of planned occurrence info that carries an overall request status.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Integration.Components.Concepts;

namespace Integration.Components
{
    public class PlannedOccurrencesInfo : IEnumerable<PlannedOccurrenceInfo>
    {
        private IEnumerable<PlannedOccurrenceInfo> items;

        public IEnumerable<PlannedOccurrenceInfo> Items
        {
            // Returns an empty sequence rather than null when nothing has been assigned.
            get { return items ?? Enumerable.Empty<PlannedOccurrenceInfo>(); }
            // ToList materialises the assigned sequence, so repeated enumeration does not re-run a
            // deferred query; null becomes an empty list.
            set { items = (value ?? Enumerable.Empty<PlannedOccurrenceInfo>()).ToList();}
        }

        public RequestStatus Status { get; set; }

        public IEnumerator<PlannedOccurrenceInfo> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
