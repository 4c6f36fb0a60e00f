using ReportOptionWindow = Torvoza.Galtenix.SubClasses.ReportOptionWindow;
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
    public class ReportViewOptionWindow : ReportOptionWindow
    {
    	public ReportViewOptionWindow(params Vulcan.__Usual[] args) : base(args) { }
        protected FixedIcon oFixedIcon;
        protected FixedText oHeading;
        protected MultiLineEdit oMultiLine;
        protected ReportViewWindow oReportViewWindow;
        protected Report oCurrentReport;
        protected bool lChooseButton;

        [ClipperCallingConvention(new string[] { })]
        public virtual void Choose(params __Usual[] a)
        {
            // Base placeholder that only writes a debug line; subclasses such as the export window
            // replace it to do the actual work.
            global::Library.Functions.DebugOutput(new __Usual[] { "Please overwrite" });
        }

        public virtual string Description
        {
            // Write-only: the description goes straight into the multi-line edit and is never read
            // back from here.
            [MethodImpl(MethodImplOptions.NoOptimization)] set
            {
                this.oMultiLine.CurrentText = value;
            }
        }

        public virtual string Heading
        {
            [MethodImpl(MethodImplOptions.NoOptimization)] set
            {
                this.oHeading.TextValue = value;
            }
        }

        /// <summary>
        /// Only records the flag; nothing in this class shows or hides a button from it.
        /// </summary>
        public virtual void ShowChooseButton(bool lShow)
        {
            this.lChooseButton = lShow;
        }
    }
}
