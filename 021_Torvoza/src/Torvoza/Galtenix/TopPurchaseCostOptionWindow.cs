/*
 * Forwards clicks on four checkboxes to a cost list window. ButtonClick runs the base handling
 * first. Then, when both an event and a list window are present, it matches the event's Control
 * against each checkbox and passes that checkbox's Value to the matching Show method. The Show
 * method rebuilds and reloads the list only if the value changed.
 */
namespace Torvoza.galteNix
{
    using Vulcan;
    using Vulcan.Internal;
    using Vulcan.VO;
    using VulcanRTFuncs;

    public class TopPurchaseCostOptionWindow : Vulcan.VO.DialogWindow
    {
        [ClipperCallingConvention(new string[] { "oCE" })]
        public override __Usual ButtonClick(params __Usual[] a)
        {
            __Usual iftest;
            __Usual oCE = default(__Usual);
            if (a != null && a.Length > 0)
            {
                oCE = a[0];
            }
            // The base handler runs before forwarding, so the checkbox's Value read below reflects
            // the click.
            base.ButtonClick(new __Usual[] { oCE });
            // With no event or no list window the click is not forwarded and NIL is returned.
            if (Functions.Empty(oCE) || Functions.Empty(__Usual.op_Implicit(this.oListWin)))
            {
                iftest = __Usual._NIL;
            }
            else
            {
                object oEvent = __Usual.ToObject(oCE);
                // The checks are tried in turn, and at most one Show method runs per click.
                if (Functions.IVarGet(oEvent, "Control") == (__Usual) this.oShowOptionCostsCB)
                {
                    this.oListWin.ShowOptionCosts(this.oShowOptionCostsCB.Value);
                }
                else
                {
                    if (Functions.IVarGet(oEvent, "Control") == (__Usual) this.oShowManuallyEnteredCostsCB)
                    {
                        this.oListWin.ShowManuallyBudgetCosts(this.oShowManuallyEnteredCostsCB.Value);
                    }
                    else
                    {
                         if (Functions.IVarGet(oEvent, "Control") == (__Usual) this.oShowBalanceCostsCB)
                         {
                            this.oListWin.ShowBalanceCosts(this.oShowBalanceCostsCB.Value);
                         }
                         else
                         {
                             if (Functions.IVarGet(oEvent, "Control") == (__Usual) this.oShowOwnerCostCB)
                             {
                                 this.oListWin.ShowOwnerCosts(this.oShowOwnerCostCB.Value);
                             }
                         }
                    }
                }
                // NIL is returned on every path.
                iftest = __Usual._NIL;
            }
            return iftest;
        }

        /// <summary>
        /// The list window that receives the checkbox values. While it is empty, clicks do nothing
        /// further.
        /// </summary>
        protected TopPurchaseCostListWindow oListWin;

        /// <summary>
        /// Each checkbox maps to exactly one Show method of the list window.
        /// </summary>
        protected Vulcan.VO.CheckBox oShowOptionCostsCB;

        protected Vulcan.VO.CheckBox oShowManuallyEnteredCostsCB;

        protected Vulcan.VO.CheckBox oShowBalanceCostsCB;

        protected Vulcan.VO.CheckBox oShowOwnerCostCB;
    }
}
