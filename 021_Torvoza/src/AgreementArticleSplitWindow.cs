/*
 * Builds a split window whose panes are an AgreementArticleAggregatedOccurrenceWindow and an
 * AgreementOIRWin. args[1] is passed to both panes as the project, and args[2] is cast to the list
 * type. On Load, the agreement is handed to the AgreementOIRWin pane before the base load runs.
 */
using Vulcan;
using Vulcan.VO;
using VO = Vulcan.VO;
using VOSystemClasses = Vulcan.VO;
using VOGUIClasses = Vulcan.VO;
using VOWin32APILibrary = Vulcan.VO;
using Vo.ProjectLibrary;
using VulcanVOSystemClasses;
using VulcanVOWin32APILibrary;
using VulcanVOGUIClasses;
using System.Windows.Forms;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
using Torvoza.Galtenix.Classes;
using Domain;

using Agreement = Torvoza.Galtenix.Classes.Agreement;
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
public class AgreementArticleSplitWindow : PurchaseOccurrenceSplitWindow

{
	/// <summary>
	/// VO's Init (owner, project, equipment list type): the agreement's articles of that list over their occurrences.
	/// </summary>
	public AgreementArticleSplitWindow(params Vulcan.__Usual[] args) : base(args)
	{
		_SetPanes(new AgreementArticleAggregatedOccurrenceWindow(__Usual.op_Implicit(this), args[1], (EquipmentListType)__Usual.ToObject(args[2])),
			new AgreementOIRWin(__Usual.op_Implicit(this), args[1]));
	}

    override public bool Load(LevelItem oLI,bool lForceReload)
    {
        bool RetVal;
        AgreementOIRWin oAgrmOIR = (AgreementOIRWin)(object)oOccurrenceWin;
        // The level item is assigned as the pane's agreement before base.Load, so the pane already
        // holds it when loading starts.
        oAgrmOIR.Agreement = (Agreement)(object)oLI;
        RetVal = base.Load(oLI,lForceReload) ;
        return RetVal;
    }
}
