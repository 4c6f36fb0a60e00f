/*
 * Occurrence list whose refresh loads the standard components for the bound supplier from the
 * project's TdbManager, then redraws.
 */
using Torvoza.Galtenix.Classes;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

	public class SupplierTdbStandardComponentOccurrencesListWindow : SupplierTdbOccurrencesListWindow
	{
		[ClipperCallingConventionAttribute(new string[] { })]
		public override void RefreshListView(params __Usual[] a)
		{
			TdbManager oManager;

			oManager = oProject.TdbManager as TdbManager;
			aItems = oManager.GetStandardComponentsForSupplier(oSupplier);
			base.RefreshListView();
			return;
		}

	}
