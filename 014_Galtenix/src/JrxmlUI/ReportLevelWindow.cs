using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace JrxmlUI
{
	public class ReportLevelWindow : DialogWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as ReportViewWindow makes the pane it shows for a chosen level: the level's
		/// name (Heading) over its description (Description), shown only.
		/// </summary>
		public ReportLevelWindow(params Vulcan.__Usual[] args) : base(args)
		{
			oProject = (Project)Vulcan.__Usual.ToObject(args[1]);
			int nHeight = (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Height");
			int nWidth = (int)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(CanvasArea), "Width");
			oHeading = new FixedText(this, -1, new Point(20, nHeight - 35), new Dimension(nWidth - 40, 30), "");
			oHeading.OwnerAlignment = 1152u;
			oMultiLine = new MultiLineEdit(this, -1, new Point(20, 10), new Dimension(nWidth - 40, nHeight - 55));
			oMultiLine.ReadOnly = true;
			oMultiLine.OwnerAlignment = 1408u;
		}

		protected FixedText oHeading;

		protected Project oProject;

		protected FixedIcon oFixedIcon;

		protected MultiLineEdit oMultiLine;

		/// <summary>
		/// Description and Heading can only be set; they fill the description box and the heading
		/// label.
		/// </summary>
		public virtual string Description
		{
			set
			{
				oMultiLine.CurrentText = value;
			}
		}

		public virtual string Heading
		{
			set
			{
				oHeading.TextValue = value;
			}
		}
	}
}
