/*
 * Opens a larger, resizable editor over an existing multi-line edit, copying in that edit's text
 * and selection, with OK and Cancel buttons. The base dialog gets only the owner and the modal
 * flag, which defaults to true. OK ends the dialog with 1 and Cancel with 0. The MultiLineEdit
 * property exposes the inner editor so its text can be read after the dialog closes.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Languages;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Dialog for MultiLineEdits
	/// </summary>
	public class MultiLineEditExpandTextDialog : Vo.Library.ResizableDialog
	{
		/// <summary>
		/// VO's Init(oOwner, oEdit, lModal) as a multi-line edit opens it on F2: a larger editor
		/// holding the edit's text and selection, with OK and Cancel.
		/// </summary>
		public MultiLineEditExpandTextDialog(params Vulcan.__Usual[] args)
			: base(args.Length < 2 ? args : new __Usual[] { args[0], __Usual._NIL, args.Length > 2 ? args[2] : (__Usual)true })
		{
			// With fewer than two arguments there is no edit, so no controls are built and oMLE
			// stays null.
			if (args.Length < 2)
			{
				return;
			}
			MultiLineEdit oEdit = (MultiLineEdit)__Usual.ToObject(args[1]);
			this.Size = new Dimension(600, 400);
			oMLE = new ExpandTextDialigMLE(this, -1, new Point(10, 40), new Dimension(580, 350));
			oMLE.CurrentText = oEdit.CurrentText;
			oMLE.Selection = oEdit.Selection;
			oMLE.Show();
			oOKPB = new PushButton(this, 1, new Point(410, 10), new Dimension(80, 20));
			// The symbols OK and CANCEL match the names of the OK and Cancel methods below.
			oOKPB.HyperLabel = new HyperLabel(new __Symbol("OK"), Language.GetLang("LANG_OK"));
			oOKPB.Show();
			oCancelPB = new PushButton(this, 2, new Point(500, 10), new Dimension(80, 20));
			oCancelPB.HyperLabel = new HyperLabel(new __Symbol("CANCEL"), Language.GetLang("LANG_CANCEL"));
			oCancelPB.Show();
		}

		protected ExpandTextDialigMLE oMLE;
		
		protected PushButton oCancelPB;
		
		protected PushButton oOKPB;
		
		/// <inheritdoc />
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual __Usual Cancel( params __Usual[] args )
		{
			EndDialog( 0 );
			return __Usual._NIL;
		}

		/// <inheritdoc />
		public virtual MultiLineEdit MultiLineEdit
		{
			get
			{
				return oMLE;
			}
		}
		
		/// <inheritdoc />
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual __Usual OK( params __Usual[] args )
		{
			EndDialog( 1 );
			return __Usual._NIL;
		}

	}
	
}
