using OrderOIRWin = Torvoza.Galtenix.Midafen.OrderOIRWin;
namespace renraVo
{
	using Vulcan;
	using Vulcan.VO;
	using Torvoza.Galtenix.Classes;

	public class AdditionOrderArticleSplitWindow : OrderOccurrenceSplitWindow
	{
		public AdditionOrderArticleSplitWindow(params Vulcan.__Usual[] args) : base(args) { }

	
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
