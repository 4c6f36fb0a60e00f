using Vo.Library;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;

namespace Torvoza.Galtenix.Gui.ListWindow.PurchaseCost
{
	/// <summary>
	/// The TopPurchaseCostOptionWindow type
	/// </summary>
	public class TopPurchaseCostOptionWindow : Vulcan.VO.DialogWindow
	{
		public TopPurchaseCostOptionWindow(params Vulcan.__Usual[] args) : base(args) { }

		/// <summary>
		/// The list view
		/// </summary>
		protected TopPurchaseCostListWindow oListWin;

		/// <summary>
		/// The show option checkbox
		/// </summary>
		protected Vulcan.VO.CheckBox oShowOptionCostsCB;

		/// <summary>
		/// The manually entered budget checkbox
		/// </summary>
		protected Vulcan.VO.CheckBox oShowManuallyEnteredCostsCB;

		/// <summary>
		/// The show balance checkbox
		/// </summary>
		protected Vulcan.VO.CheckBox oShowBalanceCostsCB;

		/// <summary>
		/// The show owner costs checkbox
		/// </summary>
		protected Vulcan.VO.CheckBox oShowOwnerCostCB;

		/// <summary>
		/// Handle the active button
		/// </summary>
		/// <param name="a">List of arguments</param>
		/// <returns>Always NIL</returns>
		public override __Usual ButtonClick(params __Usual[] a)
		{
			// The control event is read from the first argument; with no arguments it is NIL and
			// the method returns early.
			var oCE = (a != null && a.Length > 0 ? a[0] : __Usual._NIL);

			// The base handler runs first, before any check of the list window.
			base.ButtonClick(oCE);

			// Without an event or a linked list window nothing is forwarded.
			if (VulcanRTFuncs.Functions.Empty(oCE) || VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oListWin)))
			{
				return __Usual._NIL;
			}

			// Show Option
			if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") == oShowOptionCostsCB)
			{
				oListWin.ShowOptionCosts(oShowOptionCostsCB.Value);
			}
			// Show Manuall Costs
			else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") == oShowManuallyEnteredCostsCB)
			{
				oListWin.ShowManuallyBudgetCosts(oShowManuallyEnteredCostsCB.Value);
			}
			else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") == oShowBalanceCostsCB)
			{
				oListWin.ShowBalanceCosts(oShowBalanceCostsCB.Value);
			}
			// Show Owner Costs
			else if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCE), "Control") == oShowOwnerCostCB)
			{
				oListWin.ShowOwnerCosts(oShowOwnerCostCB.Value);
			}

			return __Usual._NIL;
		}
	}
}
