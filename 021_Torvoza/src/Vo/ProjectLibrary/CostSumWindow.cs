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
		/// <summary>
		/// VO's Init(oOwner, oProject): the tender's budget and budget option EditChange adds up, bound to the
		/// tender's budget properties (labelled as the tender mapper labels them), and the sum Load and EditChange write, which no
		/// property stores; under them, shown only, the value of the tender's articles that Load reloads
		/// (LoadValues) and Save reloads after a change, labelled as the cost lists label it.
		/// </summary>
		public CostSumWindow(params Vulcan.__Usual[] args) : base(args)
		{
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			oValueBuy = new GUIElementNumeric(7, 0, new Vo.Library.priceFieldSpec(), new Dimension(60, 20));
			oDrawer.Add(Language.GetLang("LANG_TENDER_COST_BUDGET"), oContainer.bind(__Usual.op_Implicit(oValueBuy), new __Symbol("VALUE"), new __Symbol("BUDGETPRICE")));
			oValueOption = new GUIElementNumeric(7, 0, new Vo.Library.priceFieldSpec(), new Dimension(60, 20));
			oDrawer.Add(Language.GetLang("LANG_TENDER_COST_BUDGET_OPTION"), oContainer.bind(__Usual.op_Implicit(oValueOption), new __Symbol("VALUE"), new __Symbol("BUDGETPRICEOPTION")));
			oValueSum = new GUIElementNumeric(7, 0, new Vo.Library.priceFieldSpec(), new Dimension(60, 20));
			oDrawer.Add(Language.GetLang("LANG_TENDER_COST_BUDGET") + " (" + Language.GetLang("LANG_SUM") + ")", oValueSum);
			oDrawer.Add(Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_TENDER_BUY"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementNumeric(7, 0, new Vo.Library.priceFieldSpec(), new Dimension(60, 20))), new __Symbol("VALUE"), new __Symbol("VALUE")));
			oDrawer.Add(Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_TENDER_OPTION"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementNumeric(7, 0, new Vo.Library.priceFieldSpec(), new Dimension(60, 20))), new __Symbol("VALUE"), new __Symbol("VALUEOPTION")));
			oDrawer.Add(Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_TENDER_BUY_OPTION"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementNumeric(7, 0, new Vo.Library.priceFieldSpec(), new Dimension(60, 20))), new __Symbol("VALUE"), new __Symbol("SUMVALUE")));
			Draw(__Usual.op_Implicit(oDrawer), new Point(10, CanvasArea.Height - 10));
		}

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
			this.oValueSum.Control.Value = this.oValueBuy.Control.Value + this.oValueOption.Control.Value;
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
