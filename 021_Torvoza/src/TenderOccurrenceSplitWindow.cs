public class TenderOccurrenceSplitWindow : PurchaseOccurrenceSplitWindow
{
	/// <summary>
	/// VO's Init (owner, project, equipment list type): the tender's articles of that list over their occurrences.
	/// </summary>
	public TenderOccurrenceSplitWindow(params Vulcan.__Usual[] args) : base(args)
	{
		_SetPanes(new TenderMainAOWin(Vulcan.__Usual.op_Implicit(this), args[1], (Domain.EquipmentListType)Vulcan.__Usual.ToObject(args[2])),
			new Vo.ProjectLibrary.TenderOIRWin(Vulcan.__Usual.op_Implicit(this), args[1]));
	}
}
