#region Using Directives

using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using static VulcanRTFuncs.Functions;

using VulcanRTFuncs;
#endregion

namespace Vo.ProjectLibrary
{
	public class SupplierContactsListWindow : DBRecordListWindow
	{

		protected Torvoza.Galtenix.Classes.Supplier oSupplier;

		#region METHODS

		/// <summary>
		/// The supplier must be saved before contacts can be added. The Properties dialog result
		/// replaces the new contact, and it is added only when that result is not empty.
		/// </summary>
		public override void Add(Torvoza.Galtenix.Classes.DBRecord oItem)
		{
			Torvoza.Galtenix.Classes.SupplierContact oNewItem;

			oNewItem = oSupplier.AddContact();
			if (oSupplier.IsNew)
			{
				global::Library.Functions.InformationBox(Languages.Language.GetLang("LANG_CONTACT"), Languages.Language.GetLang("LANG_SAVE_SUPPLIER_FIRST"), (Window)this);
				return;
			}
			oNewItem = (Torvoza.Galtenix.Classes.SupplierContact)(object)Properties(oNewItem);
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNewItem)))
			{
				base.Add(oNewItem);
			}
		}

		/// <summary>
		/// Menu commands pass null so that Add and Properties act on the current context rather
		/// than on a given record.
		/// </summary>
		[ClipperCallingConvention()]
        public virtual void AddMenuCommand(params __Usual[] args)
        {
            // AddMenuCommand()
            Add((Torvoza.Galtenix.Classes.DBRecord)null);
        }

        public override void DoOpen(Torvoza.Galtenix.Classes.DBRecord oItem)
		{
			Properties(oItem);
		}

		[ClipperCallingConvention()]
        public virtual void PropertiesMenuCommand(params __Usual[] args)
        {
            // PropertiesMenuCommand()
            Properties((Torvoza.Galtenix.Classes.DBRecord)null);
        }

        /// <summary>
        /// The list shows the supplier's own Contacts collection. The supplier is stored so that
        /// later Add calls can reach it.
        /// </summary>
        public virtual bool Load(Torvoza.Galtenix.Classes.Supplier oSupplier, bool lForceReload)
		{
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
				return false;
			}
			aItems = oSupplier.Contacts;
			this.oSupplier = oSupplier;
			RefreshListView();
			return true;
		}

		#endregion METHODS


	}

}
