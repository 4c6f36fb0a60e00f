/*
 * Tab window that shows one supplier across several pages. Load puts the supplier's name in the
 * heading and enables the tabs. Given no supplier, it disables the tabs, clears the heading and
 * makes the window read-only. Notify passes supplier events on to the owner as ADDSUPPLIER or
 * SUPPLIERCHANGED. Before the tab selection changes, a detail page with unsaved changes can be
 * saved.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;

	public class SupplierDetailTabWindow : DbItemTabWindow
	{
		protected SupplierDetailWindow oDetailWin;

		[ClipperCallingConventionAttribute(new string[] { "oItem", "lForceReload" })]
		public override bool Load(params __Usual[] a)
		{
			Supplier oSupplier;
			__Usual u;

			u = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

			oSupplier = (Supplier)__Usual.ToObject(u);
			// With no supplier, base.Load is not called and the result is false.
			if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)))
			{
				oTabControl.Disable();
				SetReadOnly(true);
				oHeading.TextValue = "";
				return false;
			}
			else
			{
				oHeading.TextValue = oSupplier.Name;
				// Rights are checked only when the tabs go from disabled to enabled. Write access
				// is granted if TenderRights is at most 1 or TdbRights is at most 2, so
				// TenderRights 3 with TdbRights 2 still gets it.
				if (Library.Functions.Control_IsDisabled(oTabControl))
				{
					oTabControl.Enable();
					if ((oProject.User.TenderRights <= 1) || (oProject.User.TdbRights <= 2))
					{
						SetReadOnly(false);
					}
				}
				// The original argument goes to base.Load with lForceReload always false, whatever
				// the caller passed.
				return base.Load(u, false);
			}
		}
		[ClipperCallingConventionAttribute(new string[] { "sEvent", "oItem" })]
		public override __Usual Notify(params __Usual[] a)
		{
			__Usual sEvent, oItem = __Usual._NIL;

			sEvent = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
			if (a != null && a.Length > 1)
				oItem = a[1];

			// Events about anything other than a Supplier are ignored.
			if (!VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(oItem), "SUPPLIER"))
			{
				return __Usual._NIL;
			}

			// The owner must have both methods, or nothing is passed on. Any event other than ADD
			// is reported as SUPPLIERCHANGED.
			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "SUPPLIERCHANGED") && VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(Owner), "ADDSUPPLIER"))
			{
				if (sEvent == (__Usual)new __Symbol("ADD"))
				{
					VulcanRTFuncs.Functions.Send(Owner, new __Symbol("ADDSUPPLIER"), oItem);
				}
				else
				{
					VulcanRTFuncs.Functions.Send(Owner, new __Symbol("SUPPLIERCHANGED"), oItem);
				}
			}

			return __Usual._NIL;
		}

		[ClipperCallingConventionAttribute(new string[] { "oCNE" })]
		public override __Usual TabSelectionChanging(params __Usual[] a)
		{
			__Usual oCNE = a != null && a.Length > 0 ? a[0] : __Usual._NIL;

			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oTabControl.SelectedTabPage, "SUPPLIERDETAILWINDOW"))
			{
				SupplierDetailWindow oWin = __Usual.ToObject(oTabControl.SelectedTabPage) as SupplierDetailWindow;
				// The user is asked only if the selected page is a SupplierDetailWindow with
				// changes. The base handler runs whether the answer is yes or no.
				if (oWin.HasChanged)
				{
					if (Library.Functions.YesNoBox(Language.GetLang("LANG_SAVE"), Language.GetLang("LANG_CONFIRM_SAVE"), this))
					{
						oWin.Save();
					}
				}
			}

			return base.TabSelectionChanging(oCNE);
		}

	}
