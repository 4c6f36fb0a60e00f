using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using GUI = VulcanVOGUIClasses.Functions;

namespace Vo.Library
{
	public partial class ProgressDialog: DialogWindow
	{
		/// <summary>
		/// VO's Init(oOwner [, nWidth, nHeight]) as the long-running windows create it: a modeless
		/// dialog (300 x 100 unless sized) with the one line of status text.
		/// </summary>
		public ProgressDialog(params __Usual[] args) : base(args.Length == 0 ? args : new __Usual[] { args[0], __Usual._NIL, false })
		{
			if (args.Length == 0)
			{
				return;
			}
			int nWidth = args.Length > 1 && args[1].IsNumeric ? (int)args[1] : 300;
			int nHeight = args.Length > 2 && args[2].IsNumeric ? (int)args[2] : 100;
			this.Size = new Dimension(nWidth, nHeight);
			oFT = new FixedText(this, -1, new Point(10, 10), new Dimension(nWidth - 20, 20));
			oFT.Show();
		}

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
