/*
 * A rightSLE that passes each KeyUp event, together with the control itself, to
 * Library.Functions.ProcLog before the usual key handling; a call with no arguments passes a
 * default event.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Vo.Library
{
	public partial class _DialogRightSLE: rightSLE
	{
		public _DialogRightSLE(params __Usual[] args) : base(args) { }

		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual KeyUp(params __Usual[] args)
		{
			__Usual oE = default(__Usual);
			if (args != null && args.Length > 0)
			{
				oE = args[0];
			}
			global::Library.Functions.ProcLog(oE, __Usual.op_Implicit(this));
			return base.KeyUp(oE);
		}
	}
}
