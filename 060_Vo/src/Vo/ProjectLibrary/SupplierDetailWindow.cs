/*
 * The supplier form used as a tab page: whenever the page gains focus, it passes the focus
 * straight to the name field that the base constructor stored in oFirstControl.
 */
#region Using Directives

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	public class SupplierDetailWindow : SimpleSupplierDialog
	{
		public SupplierDetailWindow(params Vulcan.__Usual[] args) : base(args) { }

        [ClipperCallingConvention("oFCE")]
        public override __Usual FocusChange(params __Usual[] args)
        {
            __Usual oFCE = default(__Usual);

            // FocusChange(oFCE)
            if (args != null && args.Length > 0)
                oFCE = args[0];
            if ((bool)IVarGet(__Usual.ToObject(oFCE), "GotFocus"))
                oFirstControl.SetFocus();
            return __Usual._NIL;
        }
    }

}
