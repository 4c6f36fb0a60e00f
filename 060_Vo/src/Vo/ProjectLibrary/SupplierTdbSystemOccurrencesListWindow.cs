/*
 * Lists the TDB systems linked to the supplier that Load stored; each refresh fetches them from
 * the project's TdbManager, replaces the item array and has the base redraw the list.
 */
#region Using Directives

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	public class SupplierTdbSystemOccurrencesListWindow : SupplierTdbOccurrencesListWindow
	{
		public SupplierTdbSystemOccurrencesListWindow(params Vulcan.__Usual[] args) : base(args) { }

        [ClipperCallingConvention()]
        public override void RefreshListView(params __Usual[] args)
        {
            // RefreshListView()
            Torvoza.Galtenix.Classes.TdbManager oTdbManager = (Torvoza.Galtenix.Classes.TdbManager)(object)oProject.TdbManager;
            aItems = oTdbManager.GetSystemsForSupplier(oSupplier);
            base.RefreshListView();
        }
    }

}
