/*
 * Runs a report as an XML export from its options pane. Choose overrides the base Choose, which
 * only writes a debug message: it builds an XmlExportManager on the window's project and passes it
 * this window and the current report's StaticChoices.
 */
namespace Vulcan.Vo
{
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using Torvoza.Galtenix.Classes;
    using vc = Vulcan.Vo;

    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class ReportViewExportOptionWindow : ReportViewOptionWindow
    {
        public ReportViewExportOptionWindow(params Vulcan.__Usual[] args) : base(args) { }

        [ClipperCallingConvention(new string[] { })]
        public override void Choose(params __Usual[] a)
        {
            XmlExportManager manager = new XmlExportManager(new __Usual[] { Vulcan.__Usual.op_Implicit(this.oProject) });
            manager.RunReport(this, this.oCurrentReport.StaticChoices);
        }
    }
}
