/*
 * A pick dialog for concepts from a web service client. It adds a language combo box, filled from
 * that client, and a "SEARCH" tab whose IFDSearchWindow shares the same client. Picking a language
 * in the box sets the client's language and rebuilds the tree window's items in that language.
 * ChoosenObject returns a value only when exactly one item is chosen.
 */
using Vulcan;

namespace Vo.ProjectLibrary
{
    public partial class IFDChooseDialog : DBItemChooseDialog
    {
        /// <summary>
        /// VO's Init(oOwner, oProject, aRoots, oIFDWrapper) as FieldEditorPropWindow's IFD button makes it: a
        /// single-pick chooser (DBItemChooseDialog) over the IFD client it is handed, with the service's
        /// languages in the language box and the concept search as its "SEARCH" tab.
        /// </summary>
        public IFDChooseDialog(params Vulcan.__Usual[] args) : base(args)
        {
            // With fewer than four arguments only the base dialog is built: there is no client, no
            // language box and no search tab.
            if (args.Length < 4)
            {
                return;
            }
            this.oIFDWrapper = (Vo.Library.IFDWebServiceWrapper)__Usual.ToObject(args[3]);
            // The box gets control id 106 and sits at 10,9 with a size of 200 by 200.
            this.oLangCB = new Vulcan.VO.ComboBox(this, 106, new Vulcan.VO.Point(10, 9), new Vulcan.VO.Dimension(200, 200), 2);
            this.oLangCB.FillUsing(this.oIFDWrapper.GetLanguageOptions());
            this.oLangCB.Show();
            this.oSearchWindow = new IFDSearchWindow(this, __Usual.op_Implicit(this.oProject), __Usual.op_Implicit(this.oIFDWrapper));
            this.oTabControl.AppendTab(new __Symbol("SEARCH"), Languages.Language.GetLang("LANG_SEARCH"), this.oSearchWindow, 0);
            // The search tab is selected, so the dialog opens on the search page rather than the
            // base's tabs.
            this.oTabControl.SelectTab(new __Symbol("SEARCH"));
        }

        protected Vo.Library.IFDWebServiceWrapper oIFDWrapper;
        protected Vulcan.VO.ComboBox oLangCB;

        public virtual object ChoosenObject
        {
            get
            {
                object oReturn = default(object);

                // One chosen item returns that item. Zero items or several items return null, so a
                // caller cannot tell "nothing chosen" from "too many".
                if (VulcanRTFuncs.Functions.ALen(aItems) == 1)
                    oReturn = __Usual.ToObject(aItems.__GetElement(0));
                else
                    oReturn = null;

                return oReturn;
            }
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControlEvent" })]
        public override __Usual ListBoxSelect(params __Usual[] uParams)
        {
            __Usual oEvent = default(__Usual);
            if (uParams != null && uParams.Length > 0)
                oEvent = uParams[0];
            Vulcan.VO.Control oCtl;
            if (__Usual.ToObject(oEvent) == null)
                oCtl = null;
            else
                oCtl = (Vulcan.VO.Control)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Control"));
            IFDChooseTreeWindow oWnd;

            // The base handler runs first for every list box event, and the language handling is
            // added after it.
            base.ListBoxSelect(oEvent);

            // This is a reference check against the language box. Other controls get only the base
            // handling.
            if ((object)oCtl == (object)oLangCB)
            {
                oIFDWrapper.SetLanguage((string)oLangCB.Value);
                if (oTreeWindow != null)
                {
                    oWnd = (IFDChooseTreeWindow)oTreeWindow;
                    // Passing "" makes RebuildTree reuse its stored top GUID, so the same root is
                    // redrawn with names in the new language.
                    oWnd.RebuildTree("");
                }
            }
            return __Usual._NIL;
        }
    }
}
