using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using GUI = VulcanVOGUIClasses.Functions;

namespace Vo.Library
{
	public partial class ProgressDialog: DialogWindow
	{
		public ProgressDialog(params __Usual[] args) : base(args) { }

		/// <summary>
		/// Shows one line of status text, replaced on each call.
		/// </summary>
		protected FixedText oFT;

		public virtual void AppendProgress(string cText)
		{
			oFT.TextValue = cText;
			// Pumps pending messages so the new text is painted during long work on the UI thread.
			GUI.ApplicationExec(1);
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual ExecModal(params __Usual[] args)
		{
			return __Usual._NIL;
		}
	}
}
