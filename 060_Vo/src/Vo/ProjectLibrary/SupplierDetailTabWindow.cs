/*
 * A detail pane with the supplier's name as heading over a tab control whose DETAIL page is a
 * SupplierDetailWindow built with the same project. Load clears the pane for an empty supplier;
 * otherwise it sets the heading, re-enables the tabs if needed and passes the supplier to the base
 * load. Notify forwards supplier ADD events to the owner's ADDSUPPLIER and any other supplier
 * event to SUPPLIERCHANGED. Before the tab selection changes, unsaved edits on the detail page can
 * be saved after a yes/no prompt.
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
	public class SupplierDetailTabWindow : DbItemTabWindow
	{
		/// <summary>
		/// VO's Init(oOwner, oProject) as SupplierViewWindow makes its detail pane: the supplier's name as heading
		/// (Load) over the tab control with its DETAIL page (SupplierDetailWindow), empty and disabled until a supplier
		/// is loaded.
		/// </summary>
		public SupplierDetailTabWindow(params Vulcan.__Usual[] args) : base(args)
		{
			// Requires the project as the second argument; the direct index and cast fail
			// otherwise.
			oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
			oHeading = new FixedText(this, -1, new Point(4, 10), new Dimension(556, 24), "");
			oTabControl = new Vo.Library.MyTabControl(this, -1, new Point(0, 40), new Dimension(600, 600));
			oDetailWin = new SupplierDetailWindow(__Usual.op_Implicit(this), args[1]);
			oTabControl.AppendTab(new __Symbol("DETAIL"), Languages.Language.GetLang("LANG_DETAILS"), oDetailWin, 0);
		}


		private const int T_NONE = 1;

		private const int T_READ = 2;

		protected SupplierDetailWindow oDetailWin;

		#region METHODS

		[ClipperCallingConvention("oItem","lForceReload")]
        public override bool Load(params __Usual[] args)
        {
            bool result;
             __Usual uItem = default(__Usual);
             Torvoza.Galtenix.Classes.Supplier oItem;

            // Load(oItem, lForceReload)
            if (args != null && args.Length > 0)
                uItem = args[0];
            oItem = (Torvoza.Galtenix.Classes.Supplier)__Usual.ToObject(uItem);
            // Empty input resets the pane: the tabs are disabled, it becomes read-only, the
            // heading is blanked, and false is returned without calling the base load.
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                oTabControl.Disable();
                SetReadOnly(true);
                oHeading.TextValue = (__Usual)"";
                result = false;
                return result;
            }
            oHeading.TextValue = (__Usual)oItem.Name;
            // The tabs are re-enabled only when an earlier empty load disabled them, and only in
            // that case is the read-only state reconsidered from the user's TenderRights and
            // TdbRights.
            if (global::Library.Functions.Control_IsDisabled(oTabControl))
            {
                oTabControl.Enable();
                if ((int)oProject.User.TenderRights <= T_NONE || (int)oProject.User.TdbRights <= T_READ)
                    SetReadOnly(false);
            }
            // The base load always gets false for lForceReload, whatever the caller passed.
            result = base.Load(uItem, (__Usual)false);
            return result;
        }

        [ClipperCallingConvention("sEvent","oItem")]
        public override __Usual Notify(params __Usual[] args)
        {
            __Usual result;
             __Usual sEvent = default(__Usual), oItem = default(__Usual);

            // Notify(sEvent, oItem)
            if (args != null && args.Length > 0)
            {
                sEvent = args[0];
                if (args.Length > 1)
                    oItem = args[1];
            }

            // Events about anything other than a Supplier are dropped.
            if (!IsInstanceOf(__Usual.ToObject(oItem), "SUPPLIER"))
            {
                result = __Usual._NIL;
                return result;
            }
            // The owner must have both methods; an owner with only one of them receives neither
            // event.
            if (IsMethod(__Usual.ToObject(Owner), "SUPPLIERCHANGED") && IsMethod(__Usual.ToObject(Owner), "ADDSUPPLIER"))
            {
                if (sEvent == (__Usual)new __Symbol("ADD"))
                    VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("ADDSUPPLIER"), oItem);
                else
                    VulcanRTFuncs.Functions.Send(Owner, (__Usual)new __Symbol("SUPPLIERCHANGED"), oItem);

            }
            result = __Usual._NIL;
            return result;
        }

        [ClipperCallingConvention("oCNE")]
        public override __Usual TabSelectionChanging(params __Usual[] args)
        {
            __Usual result;
             __Usual oCNE = default(__Usual);
             SupplierDetailWindow oSupplierDetail;

            // TabSelectionChanging(oCNE)
            if (args != null && args.Length > 0)
                oCNE = args[0];
            // The prompt appears only when the page being left is a SupplierDetailWindow with
            // changes; answering no skips the save.
            if (IsInstanceOfUsual(oTabControl.SelectedTabPage, "SUPPLIERDETAILWINDOW"))
            {
                oSupplierDetail = (SupplierDetailWindow)__Usual.ToObject(oTabControl.SelectedTabPage);
                if (oSupplierDetail.HasChanged)
                    if (global::Library.Functions.YesNoBox(Languages.Language.GetLang("LANG_SAVE"), Languages.Language.GetLang("LANG_CONFIRM_SAVE"), (Window)this))
                        oSupplierDetail.Save();
            }
            // The base is always called, and its result is returned whether or not the edits were
            // saved.
            result = (__Usual)base.TabSelectionChanging(oCNE);
            return result;
        }

        #endregion METHODS

    }

}
