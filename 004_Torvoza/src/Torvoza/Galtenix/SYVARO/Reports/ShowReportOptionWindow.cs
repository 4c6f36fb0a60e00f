/*
 * Opens report option windows by invoking, through reflection, a named method on whatever object
 * is stored in the static VulcanWindowSource, which must be set before either Show is called.
 */
using Desktop.Common.Reports;

namespace Torvoza.Galtenix.SYVARO.Reports
{
    public class ShowReportOptionWindow : IShowReportOptionWindow
    {
        public static object VulcanWindowSource { get; set; }

        public void Show(int reportId, string optionMethodName, string optionMethodValue)
        {
            // The method is found by name on the runtime type; a null source or missing method
            // ends in an exception.
            VulcanWindowSource.GetType().GetMethod("ShowReportOptionWindowWithMethodResult")
                .Invoke(VulcanWindowSource, new object[]
                {
                    reportId,
                    optionMethodName,
                    optionMethodValue
                });
        }

        public void Show(int reportId, string options)
        {
            VulcanWindowSource.GetType().GetMethod("ShowReportOptionWindowWithExtraOptions")
                .Invoke(VulcanWindowSource, new object[]
                {
                    reportId,
                    options
                });
        }
    }
}
