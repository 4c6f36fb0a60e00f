/*
 * Builds the tabbed window for one component and routes the window-level requests to the tab that
 * is on show. The constructor adds the fixed detail, technical data and relation tabs, an optional
 * maintenance tab, and then dynamic tabs for components and for both systems and components.
 * LoadHeading writes the heading from the item, Show selects the detail tab on first display only,
 * and the reload methods act only when the matching tab is selected.
 */
using Vulcan.VO;
using Vo.Library;
using Vo.ProjectLibrary;
using Languages;

namespace Torvoza.Galtenix.Classes
{
    using Language = Languages.Language;
    public class TdbComponentTabWindow : TdbTabWindow
    {
        /// <summary>
        /// VO's Init(oTdbViewWindow, oProject): the component's detail page (DETAIL, which Show selects first and
        /// ReloadStandardComponentData reaches) and technical data (SPEC, which ReloadSpesification and
        /// UserViewTypeChanged reach), its relations (RELATION, which MouseDrag and DropObjects reach) and, where the
        /// project shows maintenance routines, its routines (MAINTENANCE), then the dynamic tabs placed on components
        /// and on both systems and components.
        /// </summary>
        public TdbComponentTabWindow(params Vulcan.__Usual[] args) : base(args)
        {
            oFieldDataManager = new TdbComponentFieldDataManager(oProject);
            oTabControl.AppendTab(new Vulcan.__Symbol("DETAIL"), Language.GetLang("LANG_DETAILS"), new TdbComponentDetailWindow(this, Vulcan.__Usual.op_Implicit(oProject)), 0);
            oTabControl.AppendTab(new Vulcan.__Symbol("SPEC"), Language.GetLang("LANG_TECHNICAL_DATA"), new TdbComponentDataWindow(this, Vulcan.__Usual.op_Implicit(oProject)), 0);
            oTabControl.AppendTab(new Vulcan.__Symbol("RELATION"), Language.GetLang("LANG_CONNECTIONS"), new TdbComponentRelationListWindow(this, Vulcan.__Usual.op_Implicit(oProject)), 0);
            if (oProject.IsShowMaintenanceRoutinesForMidafen)
            {
                oTabControl.AppendTab(new Vulcan.__Symbol("MAINTENANCE"), Language.GetLang("LANG_MIDAFEN_MAINTENANCE"), new TdbMaintenanceOccurrenceInSysCompListWindow(this, Vulcan.__Usual.op_Implicit(oProject)), 0);
            }
            AppendDynamicTabs("component", 2);
            AppendDynamicTabs("comp_and_sys", 2);
        }

        /// <summary>
        /// Cleared after the first Show, so later shows keep whichever tab the user last selected.
        /// </summary>
        protected bool lFirstShow = true;

        public override void LoadHeading(DBItem oItem)
        {
            // A null item clears the heading. Otherwise the item is cast to TdbComponent and shown
            // as "<component label>: <Number> - <Name>".
            if (oItem != null)
            {
                TdbComponent oComponent = (TdbComponent)oItem;
                oHeading.TextValue = Language.GetLang("LANG_COMPONENT") + ": " + oComponent.Number + " - " + oComponent.Name;
            }
            else
            {
                oHeading.TextValue = "";
            }
        }

        public override Vulcan.__Usual Show(params Vulcan.__Usual[] uArgs)
        {
            if (lFirstShow)
            {
                // Force default tab view
                oTabControl.SelectTab(new Vulcan.__Usual[] { (Vulcan.__Usual)new Vulcan.__Symbol("DETAIL") });
                lFirstShow = false;
            }
            // The base Show runs after any forced tab change, so the window opens with the detail
            // tab already selected.
            base.Show();

            return Vulcan.__Usual._NIL;
        }

        public override void ReloadSpesification(params Vulcan.__Usual[] uArgs)
        {
            // The reload runs when the SPEC tab is selected or when the selected tab symbol starts
            // with DynTab_, compared case-insensitively. Example: a selected tab DYNTAB_X gives
            // DYNTAB_ as its first seven letters, which matches, so the item is reloaded with
            // force.
            if (oTabControl.SelectedTab == (Vulcan.__Usual)new Vulcan.__Symbol("SPEC") || VulcanRTFuncs.Functions.Upper(VulcanRTFuncs.Functions.Left(VulcanRTFuncs.Functions.Symbol2String((Vulcan.__Symbol)oTabControl.SelectedTab), 7)) == VulcanRTFuncs.Functions.Upper("DynTab_"))
            {
                Load(Vulcan.__Usual.op_Implicit(oItem), true);
            }
        }

        public virtual void UserViewTypeChanged(string cToType)
        {
            // The SPEC page is looked up whichever tab is selected and cast directly to
            // TdbComponentDataWindow, so the view-type change reaches it even when it is not on
            // show.
            if (!VulcanRTFuncs.Functions.Empty(this.oTabControl))
            {
                TdbComponentDataWindow oDataWindow = (TdbComponentDataWindow)Vulcan.__Usual.ToObject(oTabControl.GetTabPage((Vulcan.__Usual)new Vulcan.__Symbol("SPEC")));
                oDataWindow.UserViewTypeChanged(cToType);
            }
        }

        public override void ReloadStandardComponentData(params Vulcan.__Usual[] uArgs)
        {
            // Only the detail tab gets the request; when another tab is selected the call does
            // nothing.
            if (oTabControl.SelectedTab == (Vulcan.__Usual)new Vulcan.__Symbol("DETAIL"))
            {
                Window oDetailWindow = (Window)Vulcan.__Usual.ToObject(oTabControl.SelectedTabPage);
                // The selected page is checked for the method before the message is sent, so a
                // page without RELOADSTANDARDCOMPONENTDATA is skipped.
                if (VulcanRTFuncs.Functions.IsMethod(oDetailWindow, "RELOADSTANDARDCOMPONENTDATA"))
                {
                    VulcanRTFuncs.Functions.Send(oDetailWindow, (Vulcan.__Usual)new Vulcan.__Symbol("RELOADSTANDARDCOMPONENTDATA"));
                }
            }
        }
        public override bool SaveAll(params Vulcan.__Usual[] uArgs)
        {
            // The incoming arguments are not passed on; the base SaveAll is called with none.
            return base.SaveAll();
        }
    }
}
