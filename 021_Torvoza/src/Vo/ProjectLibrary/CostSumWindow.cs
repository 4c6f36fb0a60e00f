using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;

using static VulcanRTFuncs.Functions;

using Library;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;

using Languages;

namespace Vo.ProjectLibrary
{
	public class CostSumWindow : DBItemDetailWindow
	{
		public CostSumWindow(params Vulcan.__Usual[] args) : base(args) { }

		protected GUIElement	oValueBuy;
		protected GUIElement	oValueOption;
		protected GUIElement	oValueSum;


		
		/// <summary>
		/// Calculate sum and set in the controls
		/// </summary>
		[ClipperCallingConvention("oControlEvent")]
		public override __Usual EditChange(params __Usual[] args)
		{
			__Usual uReturn;
			

			__Usual oControlEvent = (args != null && args.Length>0) ? args[0] : __Usual._NIL;
			
			base.EditChange(oControlEvent);
			
			// All three elements and the sum control must exist, or the addition would dereference
			// null.
			if (!Empty(Vulcan.__Usual.op_Implicit((this.oValueSum))) 
				&& !Empty((__Usual)(this.oValueSum.Control))
				&& (!Empty(Vulcan.__Usual.op_Implicit((this.oValueOption)))) 
				&& (!Empty(Vulcan.__Usual.op_Implicit((this.oValueBuy)))))
			{
				// The sum is recalculated only when the buy or option control itself raised the
				// event; edits to the sum or other fields leave it unchanged.
				if ((__Usual)(this.oValueBuy.Control)== VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")
					|| (__Usual)(this.oValueOption.Control) == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"))
					this.oValueSum.Control.Value = this.oValueBuy.Control.Value + this.oValueOption.Control.Value;
			
				
			}
			uReturn = __Usual._NIL;
			return uReturn;
		}
		
		public override bool Load(DBRecord oItem, bool lForceReload)
		{
			bool uReturn;
			Tender tender=(Tender)(oItem);
			// Values are always reloaded, and lForceReload is ignored in favor of true, so the sum
			// reflects stored data.
			tender.LoadValues(true);
			uReturn = base.Load(oItem, true);
			return uReturn;
		}
		
		
		// end of Load
		[ClipperCallingConvention()]
		public override bool Save(params __Usual[] args)
		{
			bool uReturn;
				
			// Save's own result is ignored, and true is always returned.
			base.Save();
				
			// Load all informations again to calculate the changed sum situation
			Load(oItem, true);
			
			uReturn = true;
			return uReturn;
		}
		
	}// End of Class
}
