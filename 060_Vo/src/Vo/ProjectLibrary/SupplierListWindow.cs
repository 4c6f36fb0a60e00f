/*
 * The supplier register's list, with one row per supplier showing name, address, phone and e-mail.
 * Its rows come from the project, filtered by the text of the view window's search box, each time
 * RefreshListView runs. A selection change sends LOAD with the selected supplier to the owner, and
 * a delete that empties the list sends LOAD with null, so the owner's detail pane follows the
 * list. One particular key code moves the focus to the search box.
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
	public class SupplierListWindow : DBRecordListWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as SupplierViewWindow makes its list: the view window (its search text filters
		/// RefreshListView) and one row per supplier with its name, address, phone and e-mail.
		/// </summary>
		public SupplierListWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// The first argument, the owner, must be a SupplierViewWindow; RefreshListView and
			// OnKeyDown read its oSLE.
			oViewWindow = (SupplierViewWindow)__Usual.ToObject(args[0]);
			aListViewColumFields = new __Array(new __Usual[] { "Name", "Adress", "Phone1", "Email" });
			aListViewColumNames = new __Array(new __Usual[] { Languages.Language.GetLang("LANG_NAME"), Languages.Language.GetLang("LANG_POSTAL_ADDRESS"), Languages.Language.GetLang("LANG_PHONE"), Languages.Language.GetLang("LANG_EMAIL") });
			aListViewColumWidth = new __Array(new __Usual[] { 25, 25, 12, 20 });
			BuildListView();
		}


		private const int T_WRITE = 3;

		protected SupplierViewWindow oViewWindow;

		#region METHODS

		[ClipperCallingConvention()]
        public override void Delete(params __Usual[] args)
        {
            // Delete()
            if ((int)oProject.User.TenderRights < T_WRITE || (int)oProject.User.TdbRights < T_WRITE)
            {
                base.Delete();
                // After a delete, an empty list leaves no supplier to show, so the owner is told
                // to load null.
                if (Empty)
                    VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("LOAD"), __Usual.op_Implicit((Torvoza.Galtenix.Classes.Supplier)null));
            }
        }

        [ClipperCallingConvention("oControl","wKeyCode")]
        public override void OnKeyDown(params __Usual[] args)
        {
            // OnKeyDown(oControl, wKeyCode)
            __Usual oControl = default(__Usual);
            __Usual wKeyCode = default(__Usual);
            if (args != null && args.Length > 0)
            {
                oControl = args[0];
                if (args.Length > 1)
                    wKeyCode = args[1];
            }
            // The base handling runs first for every key; only code 114 also moves the focus.
            base.OnKeyDown(oControl, wKeyCode);
            if (wKeyCode == (__Usual)114U)
                oViewWindow.oSLE.SetFocus();
        }

        [ClipperCallingConvention()]
        public override void RefreshListView(params __Usual[] args)
        {
            // RefreshListView()
            aItems = oProject.GetAllSuppliers((string)oViewWindow.oSLE.TextValue);
            base.RefreshListView();
        }

        [ClipperCallingConvention()]
        public override __Usual ListViewSelectionChanged(params __Usual[] args)
        {
            __Usual result;

            // ListViewSelectionChanged()
            if (IsMethod(__Usual.ToObject(Owner), "LOAD"))
            {
                Torvoza.Galtenix.Classes.Supplier oSupplier = (Torvoza.Galtenix.Classes.Supplier)(object)GetSelectedDBRecord();
                // A non-empty selection is always sent; an empty one is sent only when the list
                // has no rows, so an empty selection in a non-empty list changes nothing.
                if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSupplier)) || Empty)
                    VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("LOAD"), __Usual.op_Implicit(oSupplier));
            }
            result = __Usual._NIL;
            return result;
        }

        #endregion METHODS


    }

}
