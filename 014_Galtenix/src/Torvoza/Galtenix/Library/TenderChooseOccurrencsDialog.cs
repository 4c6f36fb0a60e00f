/*
 * Lets the user narrow and tick a tender's occurrences to purchase before the caller saves them.
 * The owner combo, priority radios and advanced room search each write a filter onto the tender
 * object itself (RestrictToOwner, Priorities, RoomFilter). Each then force-reloads the article
 * list and either reselects its first row or clears the rooms pane when the list is empty. OK ends
 * with 1 and Cancel with 0, and the caller reads Occurrences afterwards; the filters stay on the
 * tender after the dialog ends.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

using Vo;
using Vo.Library;
using Vo.ProjectLibrary;

using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Classes;




namespace Torvoza.Galtenix.Library
{
    public class TenderChooseOccurrencsDialog : Vo.Library.ResizableDialog
    {
        /// <summary>
        /// VO's Init(oOwner, oProject, oTender) as TenderAOWin's Add makes it, written as OrderChooseOccurrencsDialog's:
        /// the owner filter, a radio group per article priority (ButtonClick writes the choice to the tender's
        /// priorities; "N", none, is the one choice the tree names), the advanced room search, the tender's occurrences
        /// to purchase (TenderChooseAOWin, ticked to include) over the rooms of the one selected (TenderChooseOIRWin,
        /// whose swap updates the row above), and the OK and Cancel buttons; the list opens with its first article selected.
        /// </summary>
        public TenderChooseOccurrencsDialog(params Vulcan.__Usual[] args) : base(args)
        {
            // args follow VO's Init order of owner, project and tender; both casts are unchecked,
            // so callers must pass them in these positions.
            oProject = (Project)__Usual.ToObject(args[1]);
            oTender = (Tender)__Usual.ToObject(args[2]);
            Caption = Language.Language.GetLang("LANG_OCCURRENCES") + " - " + oTender.Name;
            // Canvas width and height are read once here and lay out every pane below.
            int nWidth = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width");
            int nHeight = (int)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height");
            // The owner list starts with two fixed entries, no restriction and not set, followed
            // by the project's article owners.
            __Array aOwners = global::Library.Functions.ArrayMerge(new __Array(new __Usual[] { new __Array(new __Usual[] { Language.Language.GetLang("LANG_NO_RESTRICTION") }), new __Array(new __Usual[] { Language.Language.GetLang("LANG_NOT_SET") }) }), oProject.ArticleOwner);
            oGEOwner = new GUIElementComboBox(aOwners, __Usual._NIL, __Usual._NIL, __Usual._NIL, false);
            DynamicGUIDrawer oDrawer = new DynamicGUIDrawer();
            oDrawer.Add(Language.Language.GetLang("LANG_OWNER"), oGEOwner);
            // The tender's priorities line up with the project's (both ordered by priority); an empty type shows as "N".
            __Array aA = oProject.ArticlePriorities, aP = oTender.Priorities;
            aGUIElementRadio = new __Array();
            for (int i = 1; i <= VulcanRTFuncs.Functions.ALen(aA); i++)
            {
                GUIElementRadio oRadio = new GUIElementRadio(new __Array(new __Usual[] { new __Array(new __Usual[] { "N", "N" }) }), __Usual._NIL, false, __Usual._NIL, 3);
                // An empty tender priority type shows as "N" in its radio; column 2 of the tender
                // priority row holds the type.
                oRadio.DefaultVal = VulcanRTFuncs.Functions.Empty(aP.__GetElement(new int[] { i - 1, 1 })) ? (__Usual)"N" : aP.__GetElement(new int[] { i - 1, 1 });
                VulcanRTFuncs.Functions.AAdd(aGUIElementRadio, __Usual.op_Implicit(oRadio));
                // Column 1 of the project priority row labels the radio.
                oDrawer.Add(aA.__GetElement(new int[] { i - 1, 0 }), oRadio);
            }
            oDrawer.Add(Language.Language.GetLang("LANG_SEARCH_ROOMS"), new GUIElementButton("SearchRoomAdvanced", 1));
            // The returned bounding box tells where the drawn controls end, and its Bottom limits
            // the article list's height.
            BoundingBox oBB = oDrawer.Draw(this, new Point(10, nHeight - 10));
            // oGEC keeps the drawn elements so the search button's result text can later be set by
            // its method name.
            oGEC = new GUIElementCollection(oDrawer.GUIElements);
            oArticleWin = new TenderChooseAOWin(__Usual.op_Implicit(this), args[1], null);
            // Splits the height: the article list spans from half the height to 10 short of the
            // controls, and the rooms list from 40 to half the height; with nHeight 600 and Bottom
            // 450, the article list gets origin 300 and height 140, the rooms list origin 40 and
            // height 260.
            oArticleWin.Origin = new Point(0, nHeight / 2);
            oArticleWin.Size = new Dimension(nWidth, oBB.Bottom - 10 - nHeight / 2);
            oArticleWin.Show();
            oOccurrenceWin = new TenderChooseOIRWin(__Usual.op_Implicit(this), args[1], null);
            oOccurrenceWin.AccumulatedWin = oArticleWin;
            oOccurrenceWin.Origin = new Point(0, 40);
            oOccurrenceWin.Size = new Dimension(nWidth, nHeight / 2 - 40);
            oOccurrenceWin.Show();
            oBD = new OKCancelButtonDrawer(this);
            oArticleWin.Load(oTender, true);
            if (oArticleWin.ListView.ItemCount > 0)
                oArticleWin.ListView.SelectItem(1);
        }

        #region Protected Members

        protected Project oProject;

        protected TenderChooseAOWin oArticleWin;
        protected TenderChooseOIRWin oOccurrenceWin;
        protected Tender oTender;

        protected __Array aGUIElementRadio;

        protected OKCancelButtonDrawer oBD;
        protected GUIElementComboBox oGEOwner;
        protected GUIElementCollection oGEC;
        #endregion

        #region Overrides Of Members

        public virtual void AggregatedOccurrenceChanged(Occurrence oO)
        {
            // The empty check covers calls that come before oOccurrenceWin exists; oO is null when
            // the reload paths find the article list empty.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOccurrenceWin)))
                oOccurrenceWin.Load(oO, false);
        }
        [ClipperCallingConventionAttribute("oBCE")]
        public override __Usual ButtonClick(params Vulcan.__Usual[] a)
        {
            __Usual oBCE = a != null && a.Length >= 1 ? a[0] : default(__Usual);

            __Usual retVal;
            __Array aPriorities = new __Array();
            uint i, anz;
            string cPriorities = "";
            // Base handling runs first, and its result is returned unchanged whatever the radio
            // handling does.
            __Usual uRetVal = base.ButtonClick(oBCE);

            // Only radio button clicks rebuild priorities; other buttons, such as the search
            // button, pass through.
            if (VulcanRTFuncs.Functions.IsInstanceOf(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oBCE), "Control")), "RADIOBUTTON"))
            {
                anz = (uint)VulcanRTFuncs.Functions.ALen(aGUIElementRadio);
                __Array aA = oProject.ArticlePriorities;
                for (i = 1; i <= anz; i++)
                {
                    // Each radio's value is paired with column 2 of its project priority row, and
                    // "N" turns back into an empty type; with priorities A and B and choices N and
                    // X, the tender gets {{A,""},{B,"X"}}.
                    cPriorities = (string)VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(aGUIElementRadio.__GetElement((int)i - 1)), "Control")), "Value");
                    VulcanRTFuncs.Functions.AAdd(aPriorities, new __Array(new __Usual[] { aA.__GetElement(new int[] { (int)i - 1, 1 }), ((__Usual)(cPriorities != "N" ? cPriorities : "")) }));
                }
                // The whole array is replaced, so every priority is rewritten on each click, not
                // only the one whose radio changed.
                oTender.Priorities = aPriorities;
                // The reload must be forced because the tender is the same object the list already
                // holds; without it Load would return early and show stale rows.
                oArticleWin.Load(oTender, true);
                if (oArticleWin.ListView.ItemCount > 0)
                    oArticleWin.ListView.SelectItem(1);
                else
                    AggregatedOccurrenceChanged(null);
            }
            retVal = uRetVal;
            return retVal;
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void SearchRoomAdvanced(params Vulcan.__Usual[] a)
        {
            RoomSearchViewWindow oR = new RoomSearchViewWindow(__Usual.op_Implicit(this), __Usual.op_Implicit(oProject));
            oR.Show(3);
            if (oR.Result == (__Usual)1)
            {
                // Only a result of 1 changes the filter; a cancelled search leaves the current
                // RoomFilter and label.
                oTender.RoomFilter = oR.SearchBuilderResult;
                oGEC.SetMethodResult((Vulcan.__Symbol)"SEARCHROOMADVANCED", Language.Language.GetLang("LANG_SET"), "");
                oArticleWin.Load(oTender, true);
                if (oArticleWin.ListView.ItemCount > 0)
                    oArticleWin.ListView.SelectItem(1);
                else
                    AggregatedOccurrenceChanged(null);
            }
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual __Usual Cancel(params Vulcan.__Usual[] a)
        {
            // Result 0 makes TenderAOWin skip saving; only 1 leads to the save loop.
            this.EndDialog(0);
            return __Usual._NIL;
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual void ClearSearchRoomAdvanced(params Vulcan.__Usual[] a)
        {
            // Clears the search label and the filter, then reloads the same way setting a filter
            // does.
            oGEC.SetMethodResult((Vulcan.__Symbol)"SEARCHROOMADVANCED", "", "");
            oTender.RoomFilter = null;
            oArticleWin.Load(oTender, true);
            if (oArticleWin.ListView.ItemCount > 0)
                oArticleWin.ListView.SelectItem(1);
            else
                AggregatedOccurrenceChanged(null);
        }

        [ClipperCallingConventionAttribute(new string[] { })]
        public virtual __Usual OK(params Vulcan.__Usual[] a)
        {
            this.EndDialog(1);
            return __Usual._NIL;
        }

        public virtual __Array Occurrences
        {
            get
            {
                // Returns the article list's Items as last loaded by a filter change, with each
                // row's Include flag as ticked.
                return oArticleWin.Items;
            }
        }

        [ClipperCallingConventionAttribute("oControlEvent")]
        public override __Usual ListBoxSelect(params Vulcan.__Usual[] a)
        {
            __Usual oControlEvent = a != null && a.Length >= 1 ? a[0] : default(__Usual);

            __Usual retVal;
            base.ListBoxSelect(oControlEvent);
            // Only a selection in the owner combo is handled. The no-restriction entry becomes an
            // empty owner, and any other entry, including not set, is passed as its text.
            if (!VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(oGEOwner)) && !VulcanRTFuncs.Functions.Empty(oControlEvent) && (__Usual)oGEOwner.Control == VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control"))
            {
                (oTender).RestrictToOwner = oGEOwner.Value == (__Usual)Language.Language.GetLang("LANG_NO_RESTRICTION") ? "" : (string)oGEOwner.Value;
                oArticleWin.Load(oTender, true);
                if (oArticleWin.ListView.ItemCount > 0)
                    oArticleWin.ListView.SelectItem(1);
                else
                    AggregatedOccurrenceChanged(null);
            }

            // NIL is returned whatever the base handling produced.
            retVal = __Usual._NIL;
            return retVal;
        }



        #endregion
    }
}
