using Vulcan;

namespace Vo.ProjectLibrary
{
    public partial class IFDChooseDialog : DBItemChooseDialog
    {
        public IFDChooseDialog(params Vulcan.__Usual[] args) : base(args) { }

        protected Vo.Library.IFDWebServiceWrapper oIFDWrapper;
        protected Vulcan.VO.ComboBox oLangCB;

        /// <summary>
        /// Returns an object only when exactly one item is chosen; none or several give null.
        /// </summary>
        public virtual object ChoosenObject
        {
            get
            {
                object oReturn = default(object);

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

            base.ListBoxSelect(oEvent);

            // A change in the language combo box switches the web service language and redraws the
            // tree in that language.
            if ((object)oCtl == (object)oLangCB)
            {
                oIFDWrapper.SetLanguage((string)oLangCB.Value);
                if (oTreeWindow != null)
                {
                    oWnd = (IFDChooseTreeWindow)oTreeWindow;
                    // An empty GUID makes RebuildTree reuse the current top concept.
                    oWnd.RebuildTree("");
                }
            }
            return __Usual._NIL;
        }
    }
}
