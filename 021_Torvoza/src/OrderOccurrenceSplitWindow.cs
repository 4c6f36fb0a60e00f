using System;

using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using Vo.Library;
using Library;
using Languages;
using OrderOIRWin = Torvoza.Galtenix.Midafen.OrderOIRWin;

public class OrderOccurrenceSplitWindow : PurchaseOccurrenceSplitWindow {
	/// <summary>
	/// VO's Init (owner, project, equipment list type): the order's articles of that list over their occurrences
	/// (the addition order's split makes its own).
	/// </summary>
	public OrderOccurrenceSplitWindow(params Vulcan.__Usual[] args) : this(true, args)
	{
	}

	protected OrderOccurrenceSplitWindow(bool lSetPanes, params Vulcan.__Usual[] args) : base(args)
	{
		if (lSetPanes)
		{
			_SetPanes(new OrderAOWin(__Usual.op_Implicit(this), args[1], (Domain.EquipmentListType)__Usual.ToObject(args[2])),
				new OrderOIRWin(__Usual.op_Implicit(this), args[1]));
		}
	}


    /// <summary>
    /// The order must be set on the room window before base.Load, so the room list loads with this
    /// order already in place.
    /// </summary>
    public override bool Load(Torvoza.Galtenix.Classes.LevelItem oLI, bool lForceReload)
    {
        bool lRetVal;
        OrderOIRWin pOir = (OrderOIRWin)(System.Object)oOccurrenceWin;

        pOir.Order = (Torvoza.Galtenix.Classes.Order)(System.Object)oLI;
        lRetVal = base.Load(oLI, lForceReload);

        return lRetVal;
    }
    
}
