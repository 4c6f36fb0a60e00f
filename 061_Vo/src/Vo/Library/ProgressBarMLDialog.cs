/*
 * Modeless progress window with a bar, a read-only text log and a Cancel button. Only the owner
 * goes to the base DialogWindow, and the other arguments are read here. The bar stays hidden until
 * Range is first set. A caller learns of a cancel by polling IsCanceled, which the Cancel method
 * sets.
 */
using System;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using RT = VulcanRTFuncs.Functions;

namespace Vo.Library
{
	public partial class ProgressBarMLDialog: DialogWindow
	{
		/// <summary>
		/// VO's Init(oOwner, nWidth, nHeight, lCancel, lApplyLineFeedInAppendProgress) as the
		/// exporters and the rule run create it: a modeless dialog with the text log under the bar
		/// (shown once a range is set) and a Cancel button, enabled when lCancel.
		/// </summary>
		public ProgressBarMLDialog(params __Usual[] args) : base(args.Length == 0 ? args : new __Usual[] { args[0], __Usual._NIL, false })
		{
			if (args.Length == 0)
			{
				return;
			}
			// Missing or non-numeric sizes fall back to 600 x 300. The log then starts at y 70
			// with height nHeight - 110, which is 190 for the default.
			int nWidth = args.Length > 1 && args[1].IsNumeric ? (int)args[1] : 600;
			int nHeight = args.Length > 2 && args[2].IsNumeric ? (int)args[2] : 300;
			this.Size = new Dimension(nWidth, nHeight);
			lApplyLineFeedInAppendProgress = args.Length > 4 && RT.IsLogic(args[4]) && (bool)args[4];
			oProgressBar = new ProgressBar(this, -1, new Point(10, 40), new Dimension(nWidth - 20, 20));
			oMLE = new MultiLineEdit(this, -1, new Point(10, 70), new Dimension(nWidth - 20, nHeight - 110));
			oMLE.ReadOnly = true;
			oMLE.Show();
			oCancelButton = new PushButton(this, 2, new Point(nWidth - 100, 10), new Dimension(80, 20));
			oCancelButton.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Languages.Language.GetLang("LANG_CANCEL"));
			oCancelButton.Show();
			// The Cancel button starts disabled unless the fourth argument is a logical true;
			// EnableCancelButton can turn it on later.
			if (!(args.Length > 3 && RT.IsLogic(args[3]) && (bool)args[3]))
			{
				oCancelButton.Disable();
			}
		}

		protected PushButton oCancelButton;

		protected bool lAborted;

		protected ProgressBar oProgressBar;

		protected MultiLineEdit oMLE;

		protected bool lApplyLineFeedInAppendProgress;

		[ClipperCallingConvention(new string[] { })]
		public virtual void AdvanceProgress(params __Usual[] args)
		{
			oProgressBar.Advance();
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void Cancel(params __Usual[] args)
		{
			lAborted = true;
			oCancelButton.Disable();
		}

		public virtual bool IsCanceled
		{
			get { return lAborted; }
		}

		public virtual void AdvanceProgressSteps(int nSteps)
		{
			// Moves the bar directly by nSteps, independent of the unit size of 1 that Range sets.
			oProgressBar.Position = oProgressBar.Position + nSteps;
		}

		public virtual int Position
		{
			set { oProgressBar.Position = value; }
		}

		public virtual void AppendProgress(string cText)
		{
			// With the line-feed option, a CRLF separates new text from existing text, but none is
			// placed before the first entry; without the option, texts run together.
			if (lApplyLineFeedInAppendProgress && !RT.Empty(oMLE.TextValue))
			{
				oMLE.TextValue = oMLE.TextValue + ("\r\n" + cText);
			}
			else
			{
				oMLE.TextValue = oMLE.TextValue + cText;
			}
			oMLE.ScrollVertical(oMLE.LineCount);
		}

		[ClipperCallingConvention(new string[] { })]
		public virtual void EnableCancelButton(params __Usual[] args)
		{
			oCancelButton.Enable();
		}

		[ClipperCallingConvention(new string[] { })]
		public override __Usual ExecModal(params __Usual[] args)
		{
			// Returns at once without a modal loop, so the dialog stays modeless.
			return __Usual._NIL;
		}

		public virtual string ProgressText
		{
			set { oMLE.TextValue = value; }
		}

		public virtual Vulcan.VO.Range Range
		{
			set
			{
				if (!oProgressBar.IsVisible())
				{
					oProgressBar.Show();
				}
				oProgressBar.Range = value;
				oProgressBar.UnitSize = 1;
			}
		}
	}
}
