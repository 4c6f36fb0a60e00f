using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

namespace Vo.Library
{
	public partial class _DialogSingleLineEdit: SingleLineEdit
	{
		/// <summary>
		/// Passes each key release to ad along with this control before the normal handling.
		/// </summary>
		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual KeyUp(params __Usual[] args)
		{
			__Usual oE = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			global::Library.Functions.ad(oE, this);
			return base.KeyUp(oE);
		}
	}
}
