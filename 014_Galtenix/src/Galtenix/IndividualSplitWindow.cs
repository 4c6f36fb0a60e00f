using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Torvoza.Galtenix.Classes;

namespace galteNix
{
	/// <summary>
	/// Split window whose occurrence pane lists the units of the loaded level item.
	/// </summary>
	public class IndividualSplitWindow : PurchaseOccurrenceSplitWindow
	{
		public IndividualSplitWindow(params Vulcan.__Usual[] args) : base(args) { }

		#region Load
		public override bool Load(LevelItem oLI, bool lForceReload)
		{
			IndividualWindow oWin;
			oWin = (IndividualWindow)this.oOccurrenceWin;
			// The pane needs the level item before loading, because it filters units by it.
			oWin.LevelItem = oLI;
			// Reload is always forced, whatever lForceReload says, so the units are refetched.
			return base.Load(oLI, lForceReload: true);
		}
		#endregion
	}
}
