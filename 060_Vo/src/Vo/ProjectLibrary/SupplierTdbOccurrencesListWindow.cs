#region Using Directives

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	/// <summary>
	/// Base class for lists of technical-database entries that use a supplier. Delete is overridden
	/// with an empty body, so these lists never delete anything.
	/// </summary>
	public class SupplierTdbOccurrencesListWindow : DBRecordListWindow
	{

		protected Torvoza.Galtenix.Classes.Supplier oSupplier;

		#region METHODS

		[ClipperCallingConvention()]
        public override void Delete(params __Usual[] args)
        {
            // Delete()
        }

        /// <summary>
        /// The supplier must be stored before RefreshListView, because subclasses query by it.
        /// </summary>
        public virtual bool Load(Torvoza.Galtenix.Classes.Supplier oSupplier, bool lForceReload)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
                return false;
			}
			this.oSupplier = oSupplier;
            RefreshListView();
			return true;
		}

		#endregion METHODS

	}

}
