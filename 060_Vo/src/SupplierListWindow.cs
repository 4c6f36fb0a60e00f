/*
 * Supplier list that drives its owner's detail view. Changing the selection sends LOAD with the
 * selected supplier to the owner. The items come from the project's supplier query, filtered by
 * the text in oViewWindow.oSLE. Key code 114 moves focus to that text field.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;

	public class SupplierListWindow : DBRecordListWindow
	{
		protected SupplierViewWindow oViewWindow;

		[ClipperCallingConventionAttribute(new string[] { })]
		public override void Delete(params __Usual[] a)
		{
			// Deleting is allowed if either right is below 3: TenderRights 3 with TdbRights 2
			// still deletes. With both at 3 or more, nothing happens and no message is shown.
			if ((oProject.User.TenderRights < 3) || (oProject.User.TdbRights < 3))
			{
				base.Delete();
				if (this.Empty)
				{
					// Once the last row is deleted, the owner is sent LOAD with null so it can
					// show no supplier.
					VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("LOAD"), __Usual.op_Implicit((object)null));
				}
			}
			return;
		}

		[ClipperCallingConventionAttribute(new string[] { })]
		public override __Usual ListViewSelectionChanged(params __Usual[] a)
		{
			Supplier oSupplier;

			if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "LOAD"))
			{
				oSupplier = GetSelectedDBRecord() as Supplier;

				// LOAD is sent when a supplier is selected, or when the list is empty, in which
				// case it carries the empty supplier. A non-empty list with no supplier selected
				// sends nothing.
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)) || this.Empty)
				{
					VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("LOAD"), __Usual.op_Implicit(oSupplier));
				}
			}

			return __Usual._NIL;
		}

		[ClipperCallingConventionAttribute(new string[] { "oControl", "wKeyCode" })]
		public override __Usual OnKey(params __Usual[] a)
		{
			__Usual oControl, wKeyCode = __Usual._NIL;

			oControl = a != null && a.Length > 0 ? a[0] : __Usual._NIL;
			if (a != null && a.Length > 1)
				wKeyCode = a[1];

			// The base key handling runs before the focus jump.
			base.OnKey(oControl, wKeyCode);
			if (wKeyCode == (__Usual)114u)
			{
				oViewWindow.oSLE.SetFocus();
			}
			return __Usual._NIL;
		}

		[ClipperCallingConventionAttribute(new string[] { })]
		public override void RefreshListView(params __Usual[] a)
		{
			// Every refresh queries the project again with the current search text.
			aItems = oProject.GetAllSuppliers((string)oViewWindow.oSLE.TextValue);
			base.RefreshListView();
			return;
		}

	}
