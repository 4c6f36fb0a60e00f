using Vulcan;

namespace Vo.ProjectLibrary
{
    public partial class IFDSearchWindow : DBItemChooseDialogSearchWindow
    {
        /// <summary>
        /// VO's Init(oChooseDialog, oProject, oIFDWrapper) as IFDChooseDialog makes its "SEARCH" tab: the search
        /// text (Enter runs Search), the Search button and the list of concepts found.
        /// </summary>
        public IFDSearchWindow(params Vulcan.__Usual[] args) : base(args)
        {
            if (args.Length < 3)
            {
                return;
            }
            this.oChooseDialog = (DBItemChooseDialog)__Usual.ToObject(args[0]);
            this.oProject = (Torvoza.Galtenix.Classes.Project)__Usual.ToObject(args[1]);
            this.oIFDWrapper = (Vo.Library.IFDWebServiceWrapper)__Usual.ToObject(args[2]);
            this.oSearchSLE = new Vo.Library.SearchSLE(this, 101, new Vulcan.VO.Point(10, 10), new Vulcan.VO.Dimension(400, 20));
            this.oSearchSLE.Show();
            Vulcan.VO.PushButton oSearchButton = new Vulcan.VO.PushButton(this, 102, new Vulcan.VO.Point(420, 10), new Vulcan.VO.Dimension(80, 20));
            oSearchButton.HyperLabel = new Vulcan.VO.HyperLabel(new __Symbol("SEARCH"), Languages.Language.GetLang("LANG_SEARCH"));
            oSearchButton.Show();
            this.oListWin = new DBItemChooseDialogSearchListWindow(this);
            this.oListWin.Show();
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

            // The list is cleared first so an empty search text leaves an empty result list.
            oListWin.ListView.DeleteAll();

            cX = (string)oSearchSLE.CurrentText;
            if (VulcanRTFuncs.Functions.Empty(cX))
            {
                return;
            }

            // Pointer 5 is shown during the web service search and pointer 6 is set on every path
            // after it.
            this.Pointer = new Vulcan.VO.Pointer(5);
            aSub = oIFDWrapper.SearchSubjects(cX);
            len = (int)VulcanRTFuncs.Functions.Len(aSub);
            // With no hits focus returns to the search field so the user can change the text.
            if (len == 0)
            {
                oSearchSLE.SetFocus();
                this.Pointer = new Vulcan.VO.Pointer(6);
                return;
            }

            for (i = 1; i <= len; i++)
            {
                oSub = (Torvoza.Galtenix.Ifd.IfdConcept)__Usual.ToObject(aSub.__GetElement(i - 1));
                oLvl = new IFDLevelItem(oSub, oProject);
                VulcanRTFuncs.Functions.AAdd(aResult, __Usual.op_Implicit(oLvl));
            }

            oListWin.Items = aResult;
            oListWin.RefreshListView();
            oListWin.SetFocus();

            // Removes the default push button after results are shown, when focus moves to the
            // list.
            global::Library.Functions.DialogWindow_RemoveDefaultPB(this);

            this.Pointer = new Vulcan.VO.Pointer(6);
        }
    }
}
