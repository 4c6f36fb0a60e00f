/*
 * Report fragment listing room columns. RoomFields starts as an empty list, so callers can add to
 * it right away.
 */
using System.Collections.Generic;

namespace Domain
{
    public class RoomListFragment : ReportFragment
    {
        public RoomListFragment()
        {
            RoomFields = new List<IReportField>();
        }

        public IList<IReportField> RoomFields { get; set; }
    }
}
