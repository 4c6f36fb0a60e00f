/*
 * Configures the report drop-down for rooms with its report flag numbers and a limitation string
 * per room; a room with function number 101 yields "room-number=101".
 */
using System;
using Desktop.Common.Reports;
using Domain;
using Domain.Services.Reports;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomDialogReportManager : ReportDropDownManagerBase<Room>
    {
        public RoomDialogReportManager(IReportGenerator reportGenerator, Lazy<IReportDescriptorProvider> reportDescriptorProvider)
            : base(reportGenerator, reportDescriptorProvider)
        {
        }

        protected override string[] ReportFlagNumbers => new [] {"19", "25", "94"}; 

        protected override Func<Room, string> GetItemLimitationFunc => room => "room-number=" + room.RoomFunctionNumber;
    }
}
