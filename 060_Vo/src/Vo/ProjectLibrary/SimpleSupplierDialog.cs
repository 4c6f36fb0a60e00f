#region Using Directives

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	public partial class SimpleSupplierDialog : DBItemDetailWindow
	{
		public SimpleSupplierDialog(params Vulcan.__Usual[] args) : base(args) { }


		protected Vulcan.VO.Control oFirstControl;
		#region METHODS

		/// <summary>
		/// Result 0 tells the caller that nothing was saved.
		/// </summary>
		[ClipperCallingConvention()]
        public virtual __Usual Cancel(params __Usual[] args)
        {
            // Cancel()
            EndDialog((__Usual)0);
            return __Usual._NIL;
        }

        /// <summary>
        /// Saves before ending with result 1, so callers that see result 1 can use the saved item.
        /// </summary>
        [ClipperCallingConvention()]
        public virtual __Usual OK(params __Usual[] args)
        {
            // OK()
            Save();
            EndDialog((__Usual)1);
            return __Usual._NIL;
        }

        #endregion METHODS

    }

}
