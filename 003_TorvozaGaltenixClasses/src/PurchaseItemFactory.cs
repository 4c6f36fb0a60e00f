/*
 * Creates a child tender group under a tree node. It asks the user for a number and a name, saves
 * the new TenderGroup and returns it. It returns null when the user cancels or when the save
 * fails.
 */
using System;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using Vulcan.Internal;
using Vulcan;
using Vulcan.VO;
using Library;
using Vo.Library;
using Languages;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class PurchaseItemFactory : LevelItemFactory
    {

        public PurchaseItemFactory()
        {
        }

        /// <summary>
        /// Arguments are positional: parent, project and group type. Any missing trailing argument
        /// keeps its default value.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConventionAttribute(new string[] { "oParent", "oProject", "nType" })]
        public override LevelItem CreateChild(params Vulcan.__Usual[] args)
        {
            Vulcan.__Usual oParent = default;
            Vulcan.__Usual oProject = default;
            Vulcan.__Usual uType = default;
            if (args != null && args.Length > 0)
            {
                oParent = args[0];
                if (args.Length > 1)
                {
                    oProject = args[1];
                    if (args.Length > 2)
                    {
                        uType = args[2];
                    }
                }
            }
            TenderGroup oTG = null;
            string cNo = "";
            string cName = "";
            Vulcan.__Array aResult;
            bool lAsk = true;
            // The loop repeats only when the number is empty. Every other path clears lAsk after
            // one pass.
            while (lAsk)
            {
                DialogWindowStarter oStarter = new DialogWindowStarter();
                // cNo and cName are passed as the initial values, so after an empty-number error
                // the dialog reopens with what the user typed.
                oStarter.Start(2, Language.GetLang("LANG_ADD_LEVEL"), new Vulcan.__Array(new Vulcan.__Usual[] { Language.GetLang("LANG_NUMBER"), Language.GetLang("LANG_NAME") }), new Vulcan.__Array(new Vulcan.__Usual[] { "C", "C" }), new Vulcan.__Array(new Vulcan.__Usual[] { cNo, cName }), false, new Vulcan.__Array(new Vulcan.__Usual[] { 50, 120 }), new Vulcan.__Array(new Vulcan.__Usual[] { 100, 100 }));
                // A result of 1 continues with the entered values. Any other result goes to the
                // else branch, and the method returns null.
                if (((Vulcan.VO.DialogWindow) oStarter.DialogWindow).Result == 1)
                {
                    aResult = oStarter.DialogWindow.Values;
                    cNo = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(aResult.__GetElement(0)));
                    cName = VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(aResult.__GetElement(1)));
                    // Only the number is required; an empty name is accepted.
                    if (VulcanRTFuncs.Functions.Empty(cNo))
                    {
                        ((Vulcan.VO.TextBox) new ErrorBox(new Vulcan.__Usual[] { Vulcan.__Usual._NIL, Language.GetLang("LANG_YOU_MUST_ENTER_NUMBER") })).Show(new Vulcan.__Usual[0]);
                        continue;
                    }
                    // The group is constructed with id 0 and is stored by the Save call below.
                    oTG = new TenderGroup(0, cName, (Project)__Usual.ToObject(oProject));
                    oTG.Type = (int) uType;
                    oTG.No = cNo;
                    oTG.Parent = (LevelItem) Vulcan.__Usual.ToObject(oParent);
                    if (!oTG.Save())
                    {
                        oTG = null;
                    }
                    else if (uType == 2 && VulcanRTFuncs.Functions.IsInstanceOf(Vulcan.__Usual.ToObject(oParent), "TENDERGROUP"))
                    {
                        // After a successful save, if the new group is type 2 and its parent is a
                        // tender group that is also type 2, the parent receives a late-bound
                        // MakeMainGroup call.
                        if (VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oParent), "Type") == 2)
                        {
                            VulcanRTFuncs.Functions.__InternalSend(oParent, "MakeMainGroup", new Vulcan.__Usual[0]);
                        }
                    }
                }
                else
                {
                    oTG = null;
                }
                // Ends the loop for both a confirmed and a cancelled dialog.
                lAsk = false;
            }
            return oTG;
        }
    }
}
