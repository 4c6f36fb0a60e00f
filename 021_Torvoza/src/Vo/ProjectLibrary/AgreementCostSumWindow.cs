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
		/// <summary>
		/// VO's Init(oOwner, oProject) as AgreementTabWindow makes its VALUE page: the agreement's purchase and
		/// option value EditChange adds up, bound to the agreement's sums (labelled as the agreement mapper and cost
		/// list label them), and the sum Load and EditChange write, which no property stores; under them, shown only, the
		/// value of the agreement's articles that Load reloads (LoadValues), labelled as the cost lists label it.
		/// </summary>
		public AgreementCostSumWindow(params Vulcan.__Usual[] args) : base(args)
		{
			DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
			oValueBuy = new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20));
			oDrawer.Add(Languages.Language.GetLang("LANG_AGREEMENT_VALUE"), oContainer.bind(__Usual.op_Implicit(oValueBuy), new __Symbol("VALUE"), new __Symbol("SUMPURCHASE")));
			oValueOption = new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20));
			oDrawer.Add(Languages.Language.GetLang("LANG_AGREEMENT_VALUE_OPTION"), oContainer.bind(__Usual.op_Implicit(oValueOption), new __Symbol("VALUE"), new __Symbol("SUMOPTION")));
			oValueSum = new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20));
			oDrawer.Add(Languages.Language.GetLang("LANG_AGREEMENT_VALUE") + " (" + Languages.Language.GetLang("LANG_SUM") + ")", oValueSum);
			oDrawer.Add(Languages.Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_AGREEMENTS_BUY"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20))), new __Symbol("VALUE"), new __Symbol("VALUE")));
			oDrawer.Add(Languages.Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_AGREEMENTS_OPTION"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20))), new __Symbol("VALUE"), new __Symbol("VALUEOPTION")));
			oDrawer.Add(Languages.Language.GetLang("LANG_VALUE_OF_ARTICLES_IN_AGREEMENTS_BUY_OPTION"), oContainer.bindOnlyRead(__Usual.op_Implicit(new GUIElementNumeric(7, 0, new priceFieldSpec(), new Dimension(60, 20))), new __Symbol("VALUE"), new __Symbol("SUMVALUE")));
			Draw(__Usual.op_Implicit(oDrawer), new Point(10, CanvasArea.Height - 10));
		}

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
				!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oValueBuy))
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
        /// ones; the sum field then shows the purchase and option value loaded.
        /// </summary>
        public override bool Load(DBRecord oItem, bool lForceReload)
        {		
            var oAgreement = (Agreement)oItem;
            oAgreement.LoadValues( true);
            bool lRet = base.Load(oItem, true);
            oValueSum.Control.Value = oValueBuy.Control.Value + oValueOption.Control.Value;
            return lRet;
        }

		#endregion
		
	}
}
