/// <summary>
/// Split window pairing the tender group article pane with an occurrence pane. Choosing an
/// accumulated row loads that row's article or offered article into the occurrence pane, and drags
/// started in the article pane are passed up to the real owner.
/// </summary>
public class TenderGroupOccurrenceSplitWindow : PurchaseOccurrenceSplitWindow
{
	/// <summary>
	/// VO's Init (owner, project, equipment list type): the tender group's articles of that list over their occurrences.
	/// </summary>
	public TenderGroupOccurrenceSplitWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// args must hold at least three values: args[1] is the project for both panes, and args[2]
		// the equipment list type for the article pane.
		_SetPanes(new TenderGroupAOWin(Vulcan.__Usual.op_Implicit(this), args[1], (Domain.EquipmentListType)Vulcan.__Usual.ToObject(args[2])),
			new Vo.ProjectLibrary.TenderGroupOIRWin(Vulcan.__Usual.op_Implicit(this), args[1]));
	}

    public override void AggregatedOccurrenceChanged(Torvoza.Galtenix.Classes.Occurrence oO)
    {
        if (!VulcanRTFuncs.Functions.Empty(this.oOccurrenceWin))
        {
            // An empty or non-accumulated selection clears the occurrence pane with Load(null,
            // true), while a real row loads with false.
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oO)) || !VulcanRTFuncs.Functions.IsInstanceOfUsual(Vulcan.__Usual.op_Implicit(oO), "TENDERGROUPOCCURRENCEACCUMULATED"))
            {
                this.oOccurrenceWin.Load(null, true);
            }
            else
            {
                Torvoza.Galtenix.Classes.TenderGroupOccurrenceAccumulated oAO;

                oAO = (Torvoza.Galtenix.Classes.TenderGroupOccurrenceAccumulated)oO;

                if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oAO.Article)))
                {
                    this.oOccurrenceWin.Load(oAO.Article, false);
                }
                else if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oAO.OfferedArticle)))
                {
                    this.oOccurrenceWin.Load(oAO.OfferedArticle, false);
                }
                else
                {
                    // A row with neither link loads nothing, so the pane keeps its previous
                    // content.
                    Library.Functions.DebugOutput("ERROR: no article or offered article");
                }
            }
        }
    }

    [Vulcan.Internal.ClipperCallingConvention(new string[] { "oWin" })]
    public virtual Vulcan.__Usual StartDrag(params Vulcan.__Usual[] a)
    {
        Vulcan.__Usual result;
        Vulcan.__Usual oWin = default(Vulcan.__Usual);
        if ((a != null) && (a.Length >= 1))
        {
            oWin = a[0];
        }

        // Called by TenderGroupAOWin.ListViewItemDrag; without a real owner that has StartDrag,
        // the null result makes that pane skip mouse capture.
        if (!VulcanRTFuncs.Functions.Empty(this.oRealOwner) && VulcanRTFuncs.Functions.IsMethod(this.oRealOwner, "STARTDRAG"))
        {
            result = VulcanRTFuncs.Functions.Send(new Vulcan.__Usual[] { this.oRealOwner, new Vulcan.__Symbol("STARTDRAG"), oWin });
        }
        else
        {
            result = Vulcan.__Usual.op_Implicit((object)null);
        }

        return result;
    }
}
