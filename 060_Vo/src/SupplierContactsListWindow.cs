/*
 * Shows a supplier's contacts and edits them through Properties. Load binds the window to a
 * supplier and uses its Contacts array as the items. Add, the add menu command and opening an item
 * all lead to Properties. A contact can be added only after the supplier is no longer new.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

public class SupplierContactsListWindow : DBRecordListWindow
	{
		protected Supplier oSupplier;

		public override void Add(DBRecord oItem)
		{
			Torvoza.Galtenix.Classes.SupplierContact oContact;

			// AddContact runs before the IsNew check. For a new supplier, only an information box
			// is shown afterwards.
			oContact = oSupplier.AddContact();
			if (oSupplier.IsNew)
			{
				Library.Functions.InformationBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_CONTACT"), Torvoza.Galtenix.Language.Language.GetLang("LANG_SAVE_SUPPLIER_FIRST"), this);
			}
			else
			{
				// Only a non-empty result from Properties is passed to base.Add.
				oContact = (Torvoza.Galtenix.Classes.SupplierContact)Properties(oContact);
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oContact)))
				{
					base.Add(oContact);
				}
			}
			return;
		}

		[ClipperCallingConventionAttribute(new string[] { })]
		public virtual void AddMenuCommand(params __Usual[] a)
		{
			// Add never reads its argument, so null is passed.
			this.Add((DBRecord)null);
			return;
		}

		[ClipperCallingConventionAttribute(new string[] { })]
		public virtual void PropertiesMenuCommand(params __Usual[] a)
		{
			Properties((DBRecord)null);
			return;
		}

		public override void DoOpen(DBRecord oItem)
		{
			Properties(oItem);
			return;
		}

		public override bool Load(Torvoza.Galtenix.Classes.Supplier oSupplier, bool lForceReload)
		{

			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
				// The window keeps the supplier so that Add can create contacts on it later.
				aItems = oSupplier.Contacts;
				this.oSupplier = oSupplier;
				RefreshListView();
				return true;
			}

			return false;
		}

	}
