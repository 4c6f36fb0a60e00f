/*
 * The search page of the concept chooser. Search takes the text from the search field and asks the
 * web service for matching subjects. It wraps each hit as an IFDLevelItem and shows the hits in
 * the base's list window. The client comes in as the third construction argument.
 */
using Vulcan;

namespace Vo.ProjectLibrary
{
    public partial class IFDSearchWindow : DBItemChooseDialogSearchWindow
    {
        /// <summary>
        /// VO's Init(oChooseDialog, oProject, oIFDWrapper) as IFDChooseDialog makes its "SEARCH" tab: the base's search
        /// text, button and list, and the web service Search asks for concepts.
        /// </summary>
        public IFDSearchWindow(params Vulcan.__Usual[] args) : base(args)
        {
            // With fewer than three arguments the client stays unset.
            if (args.Length < 3)
            {
                return;
            }
            this.oIFDWrapper = (Vo.Library.IFDWebServiceWrapper)__Usual.ToObject(args[2]);
        }

        protected Vo.Library.IFDWebServiceWrapper oIFDWrapper;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void Search(params __Usual[] uParams)
        {
            Torvoza.Galtenix.Ifd.IfdConcept oSub;
            IFDLevelItem oLvl;
            int i;
            int len;
            __Array aSub;
            __Array aResult;
            string cX;
            aResult = new __Array(new __Usual[0]);

            // Old hits are cleared first, so they disappear even when the new search returns
            // early.
            oListWin.ListView.DeleteAll();

            cX = (string)oSearchSLE.CurrentText;
            // Empty text ends here, before the pointer changes or the service is called.
            if (VulcanRTFuncs.Functions.Empty(cX))
            {
                return;
            }

            // The pointer is switched to style 5 for the service call. Both exits below set style
            // 6.
            this.Pointer = new Vulcan.VO.Pointer(5);
            aSub = oIFDWrapper.SearchSubjects(cX);
            len = (int)VulcanRTFuncs.Functions.Len(aSub);
            // With no hits, focus goes back to the text field so the user can retype.
            if (len == 0)
            {
                oSearchSLE.SetFocus();
                this.Pointer = new Vulcan.VO.Pointer(6);
                return;
            }

            // Hits become list items in service order; the 1-based loop reads 0-based elements.
            for (i = 1; i <= len; i++)
            {
                oSub = (Torvoza.Galtenix.Ifd.IfdConcept)__Usual.ToObject(aSub.__GetElement(i - 1));
                oLvl = new IFDLevelItem(oSub, oProject);
                VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(oLvl));
            }

            // Items are set before the refresh so that the view shows the new array.
            oListWin.Items = aResult;
            oListWin.RefreshListView();
            oListWin.SetFocus();

            global::Library.Functions.DialogWindow_RemoveDefaultPB(this);

            this.Pointer = new Vulcan.VO.Pointer(6);
        }
    }
}
