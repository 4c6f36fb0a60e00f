/*
 * Shows three price fields for a tender group: the budget to buy, the budget for the option, and
 * their sum. The sum is kept equal to the first two added together. EditChange recomputes it when
 * either input changes, and Load recomputes it after the base class has loaded the record.
 */
using Vo.Library;
using System.Windows.Forms;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.SQL;
using Domain;
using Languages;
using VulcanRTFuncs;

namespace Vo.ProjectLibrary
{
    /// <summary>
    ///    The TenderGroupValueDetailWindow class.
    /// </summary>
    public class TenderGroupValueDetailWindow : Vo.ProjectLibrary.DBItemDetailWindow
    {
        /// <summary>
        /// VO's Init(oOwner, oProject) as TenderGroupTabWindow makes its VALUE page: the budget, budget option and
        /// budget sum EditChange and Load add up. They are bound to nothing: a tender group has no budget property (nor
        /// does its table), so the page only adds up what is typed.
        /// </summary>
        public TenderGroupValueDetailWindow(params Vulcan.__Usual[] args) : base(args)
        {
            string cBudget = Language.GetLang("LANG_TENDER_COST_BUDGET");
            // The drawer collects the three labelled fields, and Draw lays them out starting from
            // point (10, CanvasArea.Height - 10).
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            oGUIElementBudget = new Vo.ProjectLibrary.GUIElementNumeric(7, 0, new Vo.Library.priceFieldSpec(), new Vulcan.VO.Dimension(60, 20));
            oDrawer.Add(cBudget + " (" + Language.GetLang("LANG_BUY") + ")", oGUIElementBudget);
            oGUIElementBudgetOption = new Vo.ProjectLibrary.GUIElementNumeric(7, 0, new Vo.Library.priceFieldSpec(), new Vulcan.VO.Dimension(60, 20));
            oDrawer.Add(cBudget + " (" + Language.GetLang("LANG_OPTION") + ")", oGUIElementBudgetOption);
            oGUIElementBudgetSum = new Vo.ProjectLibrary.GUIElementNumeric(7, 0, new Vo.Library.priceFieldSpec(), new Vulcan.VO.Dimension(60, 20));
            oDrawer.Add(cBudget + " (" + Language.GetLang("LANG_SUM") + ")", oGUIElementBudgetSum);
            Draw(Vulcan.__Usual.op_Implicit(oDrawer), new Vulcan.VO.Point(10, CanvasArea.Height - 10));
        }

        protected Vo.ProjectLibrary.GUIElementNumeric oGUIElementBudget;
        protected Vo.ProjectLibrary.GUIElementNumeric oGUIElementBudgetOption;
        protected Vo.ProjectLibrary.GUIElementNumeric oGUIElementBudgetSum;
        public override Vulcan.__Usual EditChange(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual r;
            Vulcan.__Usual oControlEvent = default(Vulcan.__Usual);
            if (a != null)
            {
                if (a.Length > 0)
                {
                    oControlEvent = (Vulcan.__Usual)(a[0]);
                }
            }
            base.EditChange(oControlEvent);
            // The sum is written only when all three elements and the sum's control exist, and the
            // event came from the budget or the option control. Typing into the sum field itself
            // leaves it as typed. Example: budget 1000 and option 250 give a sum of 1250.
            if (!Functions.Empty(Vulcan.__Usual.op_Implicit(oGUIElementBudgetSum)) && !Functions.Empty(Vulcan.__Usual.op_Implicit(((Vo.ProjectLibrary.GUIElement)(oGUIElementBudgetSum)).Control))
                    && !Functions.Empty(Vulcan.__Usual.op_Implicit(oGUIElementBudget))
                    && !Functions.Empty(Vulcan.__Usual.op_Implicit(oGUIElementBudgetOption)) 
                    && (Vulcan.__Usual.op_Implicit(((Vo.ProjectLibrary.GUIElement)(oGUIElementBudget)).Control) == Functions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control") || Vulcan.__Usual.op_Implicit(((Vo.ProjectLibrary.GUIElement)(oGUIElementBudgetOption)).Control) == Functions.IVarGet(Vulcan.__Usual.ToObject(oControlEvent), "Control")))
            {
                oGUIElementBudgetSum.Control.Value = (Vulcan.__Usual)(oGUIElementBudget.Control.Value + oGUIElementBudgetOption.Control.Value);
            }
            r = Vulcan.__Usual._NIL;
            return r;
        }

        public override bool Load(DBRecord oItem, bool lForceReload)
        {
            bool lRet = base.Load(oItem, lForceReload);
            // Unlike EditChange, this line makes no checks, so the three elements and their
            // controls must exist by the time Load runs.
            oGUIElementBudgetSum.Control.Value = (Vulcan.__Usual)(oGUIElementBudget.Control.Value + oGUIElementBudgetOption.Control.Value);
            return lRet;
        }
    }
}
