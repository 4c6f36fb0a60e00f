using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Frontend.Controls.WPF;

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Agreement cost details where the sum field is kept at purchase value plus option value.
	/// </summary>
	public class AgreementCostSumWindow : DBItemDetailWindow
	{
		public AgreementCostSumWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected GUIElement oValueBuy;
        protected GUIElement oValueOption;
        protected GUIElement oValueSum;

		#region Basics

		[ClipperCallingConvention("oControlEvent")]
		public override __Usual EditChange(params __Usual[] a)
		{
			__Usual oControlEvent = default(__Usual);
			if (a != null && a.Length > 0) oControlEvent = a[0];
			base.EditChange(oControlEvent);
			
			// Edits can arrive before the value controls exist, so the sum is only written once
			// they are present.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oValueSum)) && 
				!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oValueSum.Control)) && 
				!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oValueOption)) && 
				!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oValueOption))
			)
			{
				// Only edits to the purchase or option field recompute the sum; editing the sum
				// itself leaves it as typed. For example purchase 1200 and option 300 give 1500.
				if (__Usual.op_Implicit(oValueBuy.Control) == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control") || __Usual.op_Implicit(oValueOption.Control) == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"))
				{
				oValueSum.Control.Value = oValueBuy.Control.Value + oValueOption.Control.Value;
				}
			}
			
			return __Usual._NIL;
		}

        /// <summary>
        /// Values are loaded and the reload forced so the fields show current amounts, not cached
        /// ones.
        /// </summary>
        public override bool Load(DBRecord oItem, bool lForceReload)
        {		
            var oAgreement = (Agreement)oItem;
            oAgreement.LoadValues( true);
            return base.Load(oItem, true);
        }

		#endregion
		
	}
}
