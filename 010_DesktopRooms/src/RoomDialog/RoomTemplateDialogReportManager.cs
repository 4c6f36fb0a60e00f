/*
 * Configures the report drop-down for room templates with its own report flag numbers; each report
 * is limited by "room-number=" plus the template's function number, so number 12 yields
 * "room-number=12".
 */
using System;
using Desktop.Common.Reports;
using Domain;
using Domain.Services.Reports;

namespace Desktop.Rooms.RoomDialog
{
    public class RoomTemplateDialogReportManager : ReportDropDownManagerBase<RoomTemplate>
    {
        public RoomTemplateDialogReportManager(IReportGenerator reportGenerator, Lazy<IReportDescriptorProvider> reportDescriptorProvider)
            : base(reportGenerator, reportDescriptorProvider)
        {
        }

        protected override string[] ReportFlagNumbers => new [] {"31", "44", "46", "47", "53", "55", "80", "90", "95", "98"}; 

        protected override Func<RoomTemplate, string> GetItemLimitationFunc => room => "room-number=" + room.RoomFunctionNumber;
    }
}
