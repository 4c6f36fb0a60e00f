/*
 * Base for lists of a supplier's occurrences. Load binds the supplier and calls RefreshListView,
 * which subclasses override to fetch their items. Delete is overridden to do nothing.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

	public class SupplierTdbOccurrencesListWindow : DBRecordListWindow
	{
		protected Supplier oSupplier;

		[ClipperCallingConventionAttribute(new string[] { })]
		public override void Delete(params __Usual[] a)
		{
			return;
		}

		public override bool Load(Supplier oSupplier, bool lForceReload)
		{

			// An empty supplier returns false and keeps the previously bound supplier.
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
				this.oSupplier = oSupplier;
				RefreshListView();
				return true;
			}

			return false;
		}

	}
