using OrderOIRWin = Torvoza.Galtenix.Midafen.OrderOIRWin;
namespace renraVo
{
	using Vulcan;
	using Vulcan.VO;
	using Torvoza.Galtenix.Classes;

	public class AdditionOrderArticleSplitWindow : OrderOccurrenceSplitWindow
	{
		/// <summary>
		/// VO's Init (owner, project, equipment list type): the addition order's articles of that list over their
		/// occurrences.
		/// </summary>
		public AdditionOrderArticleSplitWindow(params Vulcan.__Usual[] args) : base(false, args)
		{
			_SetPanes(new AdditionOrderAOWin(__Usual.op_Implicit(this), args[1], (Domain.EquipmentListType)__Usual.ToObject(args[2])),
				new AdditionOrderOIRWin(__Usual.op_Implicit(this), args[1], (Domain.EquipmentListType)__Usual.ToObject(args[2])));
		}

	
		/// <summary>
		/// The occurrence window's Order must be set before base.Load, so the window already knows
		/// the order when loading.
		/// </summary>
		public override bool Load( LevelItem oLI, bool lForceReload )
		{
		    ( (OrderOIRWin)this.oOccurrenceWin).Order = (Order)oLI;
			return base.Load( oLI, lForceReload );
		}

	}
}
