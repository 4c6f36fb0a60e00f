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
    	/// <summary>
    	/// VO's Init(oOwner, oProject, oReport, oReportViewWindow) as ReportViewWindow.SelectReport makes a
    	/// report's pane (the report option dialog passes no view window): the report's name and description at
    	/// the top, under them the option fields of its flag (the report window cache's flag of its number, which
    	/// ReportManager reads and fills), and the button that runs the report (Choose).
    	/// </summary>
    	public ReportViewOptionWindow(params Vulcan.__Usual[] args) : base(args)
    	{
    	    oCurrentReport = (Report)__Usual.ToObject(args[2]);
    	    oReportViewWindow = args.Length > 3 ? __Usual.ToObject(args[3]) as ReportViewWindow : null;
    	    int nHeight = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height");
    	    int nWidth = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width");
    	    oHeading = new FixedText(this, -1, new Point(10, nHeight - 30), new Dimension(nWidth - 20, 25), "");
    	    oHeading.OwnerAlignment = 1152u;
    	    oMultiLine = new MultiLineEdit(this, -1, new Point(10, nHeight - 80), new Dimension(nWidth - 20, 45));
    	    oMultiLine.ReadOnly = true;
    	    oMultiLine.OwnerAlignment = 1152u;
    	    Heading = oCurrentReport.Name;
    	    Description = oCurrentReport.Description;
    	    cFlagNo = oCurrentReport.FlagNo;
    	    oFlagCache = System.Linq.Enumerable.FirstOrDefault(oProject.ReportWindowCache.Flags, f => f.FlagNo == cFlagNo);
    	    if (oFlagCache != null)
    	    {
    	        oDrawerProperties.TopSpacing = 90;
    	        DrawControls();
    	    }
    	    AppendButton(new HyperLabel(new __Symbol("CHOOSE"), Languages.Language.GetLang("LANG_GENERATE")), true);
    	}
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
