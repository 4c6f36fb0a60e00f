using Torvoza.Galtenix.Classes;
using Vulcan.VO;

namespace JrxmlUI
{
	public class ReportLevelWindow : DialogWindow
	{
		public ReportLevelWindow(params Vulcan.__Usual[] args) : base(args) { }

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
