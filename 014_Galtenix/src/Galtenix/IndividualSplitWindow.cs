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
		/// <summary>
		/// VO's Init (owner, project, equipment list type): the aggregated units of that list over the single units of
		/// the one selected, an agreement's under the agreement tab window, an order's otherwise.
		/// </summary>
		public IndividualSplitWindow(params Vulcan.__Usual[] args) : base(args)
		{
			Domain.EquipmentListType oListType = (Domain.EquipmentListType)__Usual.ToObject(args[2]);
			if (oRealOwner is global::AgreementTabWindow)
			{
				_SetPanes(new global::AgreementAggregatedIndividualWindow(__Usual.op_Implicit(this), args[1], oListType), new AgreementIndividualWindow(__Usual.op_Implicit(this), args[1]));
			}
			else
			{
				_SetPanes(new global::OrderAggregatedIndividualWindow(__Usual.op_Implicit(this), args[1], oListType), new IndividualWindow(__Usual.op_Implicit(this), args[1]));
			}
		}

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
