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
		public MultiLineEditExpandTextDialog(params Vulcan.__Usual[] args) : base(args) { }

		protected ExpandTextDialigMLE oMLE;
		
		protected PushButton oCancelPB;
		
		protected PushButton oOKPB;
		
		/// <inheritdoc />
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public virtual __Usual Cancel( params __Usual[] args )
		{
			// A result of 0 means cancel and 1 means OK; callers tell the two apart by this
			// result.
			EndDialog( 0 );
			return __Usual._NIL;
		}

		/// <inheritdoc />
		public virtual MultiLineEdit MultiLineEdit
		{
			get
			{
				var result = oMLE;
				return result;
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
