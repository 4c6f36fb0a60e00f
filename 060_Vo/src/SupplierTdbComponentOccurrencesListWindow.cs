/*
 * Occurrence list whose refresh loads the components for the bound supplier from the project's
 * TdbManager before the base class redraws.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

	public class SupplierTdbComponentOccurrencesListWindow : SupplierTdbOccurrencesListWindow
	{
		[ClipperCallingConventionAttribute(new string[] { })]
		public override void RefreshListView(params __Usual[] a)
		{
			TdbManager oManager;

			oManager = oProject.TdbManager as TdbManager;
			aItems = oManager.GetComponentsForSupplier(oSupplier);
			base.RefreshListView();
			return;
		}

	}
