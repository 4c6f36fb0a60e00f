/*
 * Backs a report's option panel with pickers. Each Choose… method opens a modal picker, turns the
 * user's choice into text, and passes a display caption and a value to SetMethodResult.
 * SetMethodResult forwards both to GUIElementCollection under a symbol key. Each Clear… method
 * passes the name of its Choose… counterpart to ClearSelection, which stores an empty caption and
 * value under that name. The checkbox pickers build their text through GetSelectedItemsString,
 * which is given the flag set by EncapsulateMethodResults, and ChooseItems is the shared path for
 * the room and article item pickers.
 */
#pragma warning disable 1591

using System;
using System.Linq;

namespace Torvoza.Galtenix.SubClasses
{
    /// <summary>
    /// The ReportOptionWindow WINDOW.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public partial class ReportOptionWindow : Vo.ProjectLibrary.DynamicFlagWindow
    {
    	/// <summary>
    	/// Hands every constructor argument to DynamicFlagWindow unchanged. This class adds no
    	/// setup of its own, so lEncapsulateMethodResults starts as false on each new window.
    	/// </summary>
    	public ReportOptionWindow(params Vulcan.__Usual[] args) : base(args) { }

        #region Attributes

        /// <summary>
        /// Passed as the only argument to every GetSelectedItemsString call below, so its value
        /// changes the strings those pickers store. Only the EncapsulateMethodResults setter writes
        /// it.
        /// </summary>
        private bool lEncapsulateMethodResults = false;

        #endregion
        #region Methods


        /// <summary>
        /// Opens the agreement picker and stores its result without checking Result or whether
        /// anything was picked. The caption is the selected rows' NO values and the value is their
        /// AGREEMENT_ID values, each as GetSelectedValuesString returns them. A cancelled dialog
        /// therefore still overwrites the stored CHOOSEAGREEMENT entry with whatever the picker
        /// reports.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseAgreement(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.AgreementSelectorDialog dialog = new global::Desktop.Articles.AgreementSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            // Show with 3 is the call used for every picker in this class. The next line reads the
            // dialog only after the user has closed it, so the selection is final when it is
            // taken.
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable we want to have the window open modal!
            SetMethodResult("CHOOSEAGREEMENT", (String)(dialog.GetSelectedValuesString((Vulcan.__Symbol)"NO")), (Object)((String)(dialog.GetSelectedValuesString((Vulcan.__Symbol)"AGREEMENT_ID"))));
        }


        /// <summary>
        /// Write-only. A new value affects only pickers opened afterwards; results already stored
        /// through SetMethodResult keep the format they were built with.
        /// </summary>
        public virtual bool EncapsulateMethodResults
        {
            set
            {
                lEncapsulateMethodResults = value;
            }
        }


        /// <summary>
        /// While ControlsDrawn is false this returns null rather than an empty array, so callers
        /// must test for null first. Once controls are drawn it returns GUIElementCollection's flat
        /// list without fixed-text elements, passing false as that call's flag.
        /// </summary>
        public virtual Vulcan.__Array AllDrawedFlatNoFixedTextGUIElements
        {
            get
            {
                {
                    Vulcan.__Array liEreturn;

                    if (this.ControlsDrawn)
                    {
                        liEreturn = this.GUIElementCollection.GetGUIElementsFlatNoFixedText(false);
                    }
                    else
                    {
                        liEreturn = null;
                    }

                    return liEreturn;
                }
            }
        }

        /// <summary>
        /// Closes the owner only if it answers to EndDialog, which IsMethod checks late-bound on
        /// the owner object. EndDialog is then sent with 0. An owner without that method is left
        /// open and nothing else happens. The method always returns NIL.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual Vulcan.__Usual Cancel(Vulcan.__Usual[] args)
        {
            if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(this.Owner), "ENDDIALOG"))
            {
                VulcanRTFuncs.Functions.__InternalSend(this.Owner, "EndDialog", new Vulcan.__Usual[] { 0 });
            }
            return Vulcan.__Usual._NIL;
        }

        /// <summary>
        /// Stores the picked article level IDs as one list, with LANG_SET as the caption. It stores
        /// only when the tree dialog returns Result 1 and at least one level is selected. Otherwise
        /// nothing is written and any earlier CHOOSEARTICLELEVEL value stays.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseArticleLevel(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.ArticleTreeDialog dialog = new global::Desktop.Articles.ArticleTreeDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable we want to have the window open modal!

            Vulcan.__Array liArticleLevels = dialog.SelectedLevels;
            int count = (int)liArticleLevels.Count;
            string lcLevels = "";
            if (dialog.Result == 1 && count > 0)
            {
                int i;

                // Every level except the last gets a trailing ", " and the last is appended bare.
                // For example, IDs 4, 7 and 9 give "4, 7, 9" and a single ID 4 gives "4". The
                // count > 0 guard above keeps the count - 1 index from pointing before the first
                // element.
                for (i = 1; i <= (count - 1); i++)
                {
                    Torvoza.Galtenix.Classes.ArticleLevel leArticleLevel = (Torvoza.Galtenix.Classes.ArticleLevel)Vulcan.__Usual.ToObject(liArticleLevels[i - 1]);
                    lcLevels = lcLevels + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)leArticleLevel.ID) + ", ";
                }
                // The last element is cast separately so no separator follows it. Each element
                // must really be an ArticleLevel, or the cast fails.
                Torvoza.Galtenix.Classes.ArticleLevel leArticleLevel2 = (Torvoza.Galtenix.Classes.ArticleLevel)Vulcan.__Usual.ToObject(liArticleLevels[count - 1]);
                lcLevels = lcLevels + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)leArticleLevel2.ID);

                SetMethodResult("CHOOSEARTICLELEVEL", Languages.Language.GetLang("LANG_SET"), (Object)lcLevels);
            }
        }


        /// <summary>
        /// Article picker restricted by the EXISTS condition on article_sub_article. ChooseItems
        /// passes the condition text to ArticleChooseDialog as its query and stores the result
        /// under the ChooseArticleWithSubArticleItems key.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseArticleWithSubArticleItems(Vulcan.__Usual[] args)
        {
            ChooseItems("ChooseArticleWithSubArticleItems", "EXISTS (SELECT * FROM article_sub_article WHERE article_id=parent_id)", (int)ItemChoose.Article);
        }

        /// <summary>
        /// Has no Clipper argument array, unlike most pickers here. It opens the equipment list
        /// checkbox picker and stores the selection string as both caption and value. A null or
        /// empty string stores nothing, leaving any earlier value in place.
        /// </summary>
        public virtual void ChooseEquipmentList()
        {
            global::Desktop.Articles.EquipmentListSelectorDialogWithCheckboxes dialog = new global::Desktop.Articles.EquipmentListSelectorDialogWithCheckboxes(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            // The cast reaches GetSelectedItemsString on the shared
            // DynamicSelectorDialogWithCheckboxes base. lEncapsulateMethodResults decides which
            // form of the string comes back.
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                // Replaces every & with %26 before storing, so "A&B" is kept as "A%26B". The only
                // raw & characters in stored values are then separators the code adds itself, as
                // ChooseZones does.
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSEEQUIPMENTLIST", (String)lcStringArray, (Object)lcStringArray);
            }
        }


        /// <summary>
        /// Same flow as ChooseEquipmentList for the owner checkbox picker: &amp; becomes %26, the
        /// string is both caption and value, and an empty selection stores nothing under
        /// CHOOSEOWNER.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseOwner(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.OwnerSelectorDialogWithCheckboxes dialog = new global::Desktop.Articles.OwnerSelectorDialogWithCheckboxes(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSEOWNER", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Empties the ChooseAgreement entry by handing that method's name to ClearSelection.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseAgreement(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseAgreement");
        }


        /// <summary>
        /// Same checkbox flow for article flags, stored under CHOOSEARTICLEFLAG after &amp; becomes
        /// %26. An empty selection leaves the stored value unchanged.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseArticleFlag(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.ArticleFlagSelectorDialog dialog = new global::Desktop.Articles.ArticleFlagSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSEARTICLEFLAG", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Uses a classification view model built over a new SqlExecuter, shown with
        /// View.ShowDialog instead of the Vulcan Show call. A DialogResult of false returns before
        /// anything is stored.
        /// </summary>
        public virtual void ChooseOccurrenceClassification()
        {
            global::Desktop.Common.Dialogs.ClassificationSelection.SelectOccurrenceClassificationDialogViewModel classificationDialog = new global::Desktop.Common.Dialogs.ClassificationSelection.SelectOccurrenceClassificationDialogViewModel(new Torvoza.Galtenix.Library.SqlExecuter());
            classificationDialog.View.ShowDialog();

            if (classificationDialog.DialogResult == false)
            {
                return;
            }

            // Packs the classification type Id and the picked entry IDs into one value with a
            // literal & separator. For example, type 5 with entry string X gives
            // "5&occurrence-classification-selection=X". Neither part has & replaced here, unlike
            // the checkbox pickers.
            string parameterValue = string.Format("{0}&occurrence-classification-selection={1}", classificationDialog.SelectedClassificationType.Id, classificationDialog.SelectedClassificationEntryIdsAsString);
            SetMethodResult("CHOOSEOCCURRENCECLASSIFICATION", Languages.Language.GetLang("LANG_SET"), parameterValue);
        }

        /// <summary>
        /// Empties the ChoosePriority entry through ClearSelection.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChoosePriority(Vulcan.__Usual[] args)
        {
            ClearSelection("ChoosePriority");
        }

        /// <summary>
        /// Builds a one-combo dialog from the project's RFP view filter data and stores the chosen
        /// entry. LoadRfpViewFilterData runs first so that RfpViewFilterData is filled before it is
        /// read.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseRfpView(Vulcan.__Usual[] args)
        {
            Vulcan.__Array laItems = new Vulcan.__Array();
            oProject.LoadRfpViewFilterData();
            Vulcan.__Array RfpViewData = oProject.RfpViewFilterData;
            int i;
            for (i = 1; i <= RfpViewData.Count; i++)
            {
                // Offers only entries whose DefaultValue or UserView property is true, read
                // late-bound with IVarGet and cast to bool. Each offered entry becomes a two-item
                // array of its Label and Name. If no entry qualifies, the combo has no items.
                if ((bool)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(RfpViewData[i - 1]), "DefaultValue") || (bool)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(RfpViewData[i - 1]), "UserView"))
                {
                    VulcanRTFuncs.Functions.AAdd(laItems, new Vulcan.__Array(new Vulcan.__Usual[] { VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(RfpViewData[i - 1]), "Label"), VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(RfpViewData[i - 1]), "Name") }));
                }
            }


            Vo.ProjectLibrary.DynamicGUIDrawer laElements = new Vo.ProjectLibrary.DynamicGUIDrawer();
            // The drawer holds one row: a LANG_VIEW_FILTER label next to a combo box sized 250 by
            // 20, built from laItems. The remaining combo arguments are passed as they stand.
            laElements.Add(new Vulcan.__Usual[] { Languages.Language.GetLang("LANG_VIEW_FILTER"),
                Vulcan.__Usual.op_Implicit(new Vo.ProjectLibrary.GUIElementComboBox(new Vulcan.__Usual[] { laItems, 4,
                new Vulcan.VO.Dimension(250, 20), Vulcan.__Usual._NIL, false })) });

            Vo.ProjectLibrary.DynamicGUIDialog dialog = new Vo.ProjectLibrary.DynamicGUIDialog(this, 1, Languages.Language.GetLang("LANG_VIEW_FILTER"), Vulcan.__Usual.op_Implicit(laElements));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable
            // Result 1 means the dialog was confirmed. Values[0] comes from the dialog's only
            // element and is cast to string. A null or empty string stores nothing; otherwise &
            // becomes %26 and the text is both caption and value.
            if (dialog.Result == 1)
            {
                string lcStringArray = (string)dialog.Values[0];
                if (!String.IsNullOrEmpty(lcStringArray))
                {
                    lcStringArray = lcStringArray.Replace("&", "%26");
                    SetMethodResult("CHOOSERFPVIEW", (String)lcStringArray, (Object)lcStringArray);
                }
            }


        }

        /// <summary>
        /// Article picker with an empty query string, so ChooseItems hands "" to
        /// ArticleChooseDialog and adds no SQL condition here.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseArticleItems(Vulcan.__Usual[] args)
        {
            ChooseItems("ChooseArticleItems", "", (int)ItemChoose.Article);
        }

        /// <summary>
        /// Writes an error line through DebugOutput and stores nothing. The message states that
        /// this virtual method must be overridden, so a subclass supplies the real picker.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseArticleSpesefication(Vulcan.__Usual[] args)
        {
            global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: Must be overwritten" });
        }

        /// <summary>
        /// Room picker limited by the condition that r.id appears in room_equipment_type. The
        /// condition goes to RoomChooseDialog through ChooseItems, and the room function numbers
        /// are stored under this method's name.
        /// </summary>
        public virtual void ChooseRoomItemWithEquipmentFuncNos()
        {
            ChooseItems("ChooseRoomItemWithEquipmentFuncNos", "r.id IN (SELECT room_id FROM room_equipment_type)", (int)ItemChoose.Room);
        }

        /// <summary>
        /// Empties the ChooseEquipmentStandardRooms entry through ClearSelection.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseEquipmentStandardRooms(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseEquipmentStandardRooms");
        }


        /// <summary>
        /// Same checkbox flow as the other pickers, but the string is stored exactly as
        /// GetSelectedItemsString returns it, with no &amp; replacement. It is stored as caption
        /// and value only when non-empty.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseBudgetgroup(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.BudgetgroupSelectorDialogWithCheckboxes dialog = new global::Desktop.Articles.BudgetgroupSelectorDialogWithCheckboxes(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                SetMethodResult("CHOOSEBUDGETGROUP", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Passes the project's EquipmentListTypes from RoomPreferencesManager as the fifth
        /// constructor argument, where the other standard-room pickers pass NIL. CheckBoxes is set
        /// before Show so it is in effect when the dialog opens.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseEquipmentStandardRooms(Vulcan.__Usual[] args)
        {
            global::StandardRoomSelectorDialog dialog = new global::StandardRoomSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject), false, false, Vulcan.__Usual.op_Implicit(oProject.RoomPreferencesManager.EquipmentListTypes), false, false);
            dialog.CheckBoxes = true;
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = dialog.GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSEEQUIPMENTSTANDARDROOMS", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Like ChooseAgreement, this stores without checking Result. The caption comes from the
        /// TENDER_NO values and the value from the TENDER_ID values.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseTender(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.TenderSelectorDialog dialog = new global::Desktop.Articles.TenderSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable we want to have the window open modal!
            SetMethodResult("CHOOSETENDER", (String)(dialog.GetSelectedValuesString((Vulcan.__Symbol)"TENDER_NO")), (Object)((String)(dialog.GetSelectedValuesString((Vulcan.__Symbol)"TENDER_ID"))));
        }


        /// <summary>
        /// Empties the ChooseZones entry, which covers both the items and the zone type packed into
        /// one value.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseZones(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseZones");
        }

        /// <summary>
        /// Same checkbox flow for FP flags, stored under CHOOSEFPFLAG after &amp; becomes %26. An
        /// empty selection stores nothing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseFPFlag(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.FPFlagSelectorDialog dialog = new global::Desktop.Articles.FPFlagSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSEFPFLAG", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Shared body of the room and article item pickers. It opens a database item dialog
        /// filtered by cQuery, joins the numbers of the chosen items, and stores the list under the
        /// symbol built from cFuncName, as both caption and value. nDialogType must be
        /// ItemChoose.Room or ItemChoose.Article; any other value leaves dialog null, and the Show
        /// call then throws.
        /// </summary>
        public virtual void ChooseItems(string cFuncName, string cQuery, int nDialogType)
        {
            Vo.ProjectLibrary.DBItemChooseDialog dialog = null;
            if (nDialogType == (int)ItemChoose.Room)
            {
                dialog = new Vo.ProjectLibrary.RoomChooseDialog(this, oProject, true, cQuery, false);
            }
            else if (nDialogType == (int)ItemChoose.Article)
            {
                dialog = new ArticleChooseDialog(this, oProject, true, cQuery);
            }
            // The normal cursor is shown while the modal dialog is open and the wait cursor while
            // the result is processed. The final line restores the normal cursor on both the
            // confirmed and the cancelled path.
            global::Library.Functions.ShowNormalCursor();
            dialog.Show(new Vulcan.__Usual[] { 3 }); // Disable so that the window opens modal.
            global::Library.Functions.ShowWaitCursor();
            // ChoosenItems is read before Result is checked but is used only when Result is 1.
            Vulcan.__Array liElementsChoosen = dialog.ChoosenItems;
            if (dialog.Result == 1)
            {
                uint liCount = VulcanRTFuncs.Functions.ALen(liElementsChoosen);
                string cString = "";
                string cItemNumber = "";
                uint liCount2;

                // Counts from 1 like Vulcan arrays and indexes with liCount2 - 1. A comma with no
                // following space goes before every item except the first.
                for (liCount2 = 1; liCount2 <= liCount; liCount2++)
                {
                    if ((liCount2 != 1))
                        cString = cString + ",";
                    // Room items contribute RoomFunctionNumber and article items ArticleNumber.
                    // Because nDialogType is one of those two here, cItemNumber is reassigned on
                    // every pass and never carries over from the previous item.
                    if (nDialogType == (int)ItemChoose.Room)
                    {
                        Torvoza.Galtenix.Classes.Room roomFunctionItem = (Torvoza.Galtenix.Classes.Room)Vulcan.__Usual.ToObject(liElementsChoosen[(int)liCount2 - 1]);
                        cItemNumber = roomFunctionItem.RoomFunctionNumber;
                    }
                    else if (nDialogType == (int)ItemChoose.Article)
                    {
                        Torvoza.Galtenix.Classes.Article articleItem = (Torvoza.Galtenix.Classes.Article)Vulcan.__Usual.ToObject(liElementsChoosen[(int)liCount2 - 1]);
                        cItemNumber = articleItem.ArticleNumber;
                    }
                    // Numbers containing a hyphen are wrapped in double quotes, and others are
                    // appended bare. For example, rooms 101 and 2-03 give 101,"2-03".
                    if (cItemNumber.Contains("-"))
                        cString = cString + "\"" + cItemNumber + "\"";
                    else
                        cString = cString + cItemNumber;
                }

                // The & replacement runs once on the whole joined list, quotes included. A
                // confirmed dialog with no chosen items stores an empty string, so it clears the
                // entry rather than leaving the old value.
                cString = cString.Replace("&", "%26");
                // String2Symbol turns the mixed-case method name into the key. The matching Clear…
                // method passes the same name to ClearSelection.
                SetMethodResult(VulcanRTFuncs.Functions.String2Symbol(cFuncName), cString, cString);
            }

            global::Library.Functions.ShowNormalCursor();
        }

        /// <summary>
        /// Empties the ChooseOwner entry through ClearSelection.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseOwner(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseOwner");
        }

        /// <summary>
        /// Like ChooseAgreement, this stores without checking Result. The caption comes from the NO
        /// values and the value from the ORDER_ID values.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseOrder(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.OrderSelectorDialog dialog = new global::Desktop.Articles.OrderSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable we want to have the window open modal!
            SetMethodResult("CHOOSEORDER", (String)(dialog.GetSelectedValuesString((Vulcan.__Symbol)"NO")), (Object)((String)(dialog.GetSelectedValuesString((Vulcan.__Symbol)"ORDER_ID"))));
        }


        /// <summary>
        /// Same checkbox flow for priorities, stored under CHOOSEPRIORITY after &amp; becomes %26.
        /// An empty selection stores nothing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChoosePriority(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.PrioritySelectorDialogWithCheckboxes dialog = new global::Desktop.Articles.PrioritySelectorDialogWithCheckboxes(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSEPRIORITY", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Same checkbox flow for responsibilities, stored under CHOOSERESPONSIBILITY after &amp;
        /// becomes %26. An empty selection stores nothing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseResponsibility(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.ResponsibilitySelectorDialogWithCheckboxes dialog = new global::Desktop.Articles.ResponsibilitySelectorDialogWithCheckboxes(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSERESPONSIBILITY", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Same checkbox flow for RFP flags, stored under CHOOSERFPFLAG after &amp; becomes %26. An
        /// empty selection stores nothing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseRFPFlag(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.RfpFlagSelectorDialog dialog = new global::Desktop.Articles.RfpFlagSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSERFPFLAG", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Has the user pick room list columns and stores report template text built from them. The
        /// room dialogs service is resolved from the DI container instance rather than constructed
        /// here, and null is passed as the argument to SelectRoomListColumns.
        /// </summary>
        public virtual void SelectRoomListColumns()
        {
            var container = Frontend.Infrastructure.DI.Container.Instance;
            var dialogs = container.Get<global::Desktop.Common.CommonDialogs.ICommonRoomDialogs>();
            // ToList materialises the columns once, so the count check and the fragment work on
            // the same list. An empty list returns without touching the stored result.
            var fields = dialogs.SelectRoomListColumns(null).ToList();
            if (fields.Count() == 0)
            {
                return;
            }

            var fragment = new Domain.RoomListFragment();
            fragment.RoomFields = fields;
            var writer = new Domain.Services.XslWriters.ReportTemplateWriter();
            // The writer builds template text from the fragment's RoomFields. A null or empty
            // result stores nothing; otherwise LANG_COLUMNS is the caption and the template text
            // is the value.
            var result = writer.WriteRoomListTemplates(fragment);
            if (!String.IsNullOrEmpty(result))
            {
                SetMethodResult(
                    "SELECTROOMLISTCOLUMNS",
                    Languages.Language.GetLang("LANG_COLUMNS"),
                    result);
            }

        }

        /// <summary>
        /// Writes an error line through DebugOutput and stores nothing. The message states that a
        /// subclass must override this virtual method.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseRFPSpesefication(Vulcan.__Usual[] args)
        {
            global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: Must be overwritten" });
        }

        /// <summary>
        /// Same checkbox flow for TDB contracts, stored under CHOOSETDBCONTRACT after &amp; becomes
        /// %26. An empty selection stores nothing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseTdbContract(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.TdbContractSelectorDialog dialog = new global::Desktop.Articles.TdbContractSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSETDBCONTRACT", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Differs from ChooseStandardRooms only in the boolean constructor arguments passed to
        /// StandardRoomSelectorDialog and in the key it stores under. The flags are passed through
        /// as they stand.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseRFPStandardRooms(Vulcan.__Usual[] args)
        {
            global::StandardRoomSelectorDialog dialog = new global::StandardRoomSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject), false, false, Vulcan.__Usual._NIL, true, false);
            dialog.CheckBoxes = true;
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = dialog.GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSERFPSTANDARDROOMS", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Uses the same constructor arguments as ChooseStandardRoomsWithRFPTemplate (true, true,
        /// NIL, true, false). Its result is stored under its own key,
        /// CHOOSEROOMTEMPLATESANDRDSTEMPLATES.
        /// </summary>
        public virtual void ChooseRoomTemplatesAndRdsTemplates()
        {
            global::StandardRoomSelectorDialog dialog = new global::StandardRoomSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject), true, true, Vulcan.__Usual._NIL, true, false);
            dialog.CheckBoxes = true;
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = dialog.GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSEROOMTEMPLATESANDRDSTEMPLATES", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Offers the project's room function structure names in a combo and stores the dialog's
        /// first value as text, with LANG_SET as the caption. It stores only when Result is 1.
        /// </summary>
        public virtual void ChooseRoomFunctionStructureDepth()
        {
            Vulcan.__Array laStructureNames = global::Library.Functions.StringArray2VoArray(Torvoza.Galtenix.Classes.RoomLevel.GetRoomFunctionStructureNames(oProject));
            Vulcan.__Array laparams = new Vulcan.__Array();
            int i;
            // Pairs each name with its 1-based position. For example, names A and B become {A, 1}
            // and {B, 2}. The loop bound comes from ALen of the converted Vulcan array.
            for (i = 1; i <= (int)VulcanRTFuncs.Functions.ALen(laStructureNames); i++)
            {
                VulcanRTFuncs.Functions.AAdd(laparams, new Vulcan.__Array(new Vulcan.__Usual[] { laStructureNames[i - 1], i }));
            }

            Vo.ProjectLibrary.DynamicGUIDrawer laElements = new Vo.ProjectLibrary.DynamicGUIDrawer();
            laElements.Add(new Vulcan.__Usual[] { Languages.Language.GetLang("LANG_FUNCTION_LEVEL"), 
                Vulcan.__Usual.op_Implicit(new Vo.ProjectLibrary.GUIElementComboBox(new Vulcan.__Usual[] { laparams, 4, 
                new Vulcan.VO.Dimension(250, 20), Vulcan.__Usual._NIL, false })) });

            Vo.ProjectLibrary.DynamicGUIDialog dialog = new Vo.ProjectLibrary.DynamicGUIDialog(this, 1, Languages.Language.GetLang("LANG_CHOOSE"), Vulcan.__Usual.op_Implicit(laElements));
            dialog.Show(new Vulcan.__Usual[] { 3 });
            if (dialog.Result == 1)
            {
                Vulcan.__Array laValues = dialog.Values;
                // AsString converts the first dialog value to text before storing, so the stored
                // value is a string whatever type the combo hands back.
                SetMethodResult("CHOOSEROOMFUNCTIONSTRUCTUREDEPTH", Languages.Language.GetLang("LANG_SET"), VulcanRTFuncs.Functions.AsString(laValues[0]));
            }
        }

        /// <summary>
        /// Room picker with an empty query string, so every room the dialog lists can be chosen.
        /// </summary>
        public virtual void ChooseRoomItemFuncNos()
        {
            ChooseItems("ChooseRoomItemFuncNos", "", (int)ItemChoose.Room);
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseBudgetgroup(Vulcan.__Usual[] args)
        {
            // Empties the ChooseBudgetgroup entry through ClearSelection.
            ClearSelection("ChooseBudgetgroup");
        }


        /// <summary>
        /// Room picker limited by the condition rfp_type &gt; '0', which compares against the text
        /// '0'. The condition is handed to RoomChooseDialog through ChooseItems.
        /// </summary>
        public virtual void ChooseRoomItemWithRFPFuncNos()
        {
            ChooseItems("ChooseRoomItemWithRFPFuncNos", "rfp_type > '0'", (int)ItemChoose.Room);
        }


        /// <summary>
        /// Same checkbox flow for RST flags, stored under CHOOSERSTFLAG after &amp; becomes %26. An
        /// empty selection stores nothing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseRSTFlag(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.RstFlagSelectorDialog dialog = new global::Desktop.Articles.RstFlagSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = ((global::Desktop.Dialogs.DynamicSelectorDialogWithCheckboxes)dialog).GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSERSTFLAG", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Has no Clipper argument array; empties the ChooseRoomTemplatesAndRdsTemplates entry.
        /// </summary>
        public virtual void ClearChooseRoomTemplatesAndRdsTemplates()
        {
            ClearSelection("ChooseRoomTemplatesAndRdsTemplates");
        }

        /// <summary>
        /// Room picker whose condition requires room_surface_treatment_type above '0' and deleted
        /// IS FALSE. It is the only item filter in this class that also tests deleted.
        /// </summary>
        public virtual void ChooseRoomItemWithRSTFuncNos()
        {
            ChooseItems("ChooseRoomItemWithRSTFuncNos", "room_surface_treatment_type > '0' AND deleted IS FALSE", (int)ItemChoose.Room);
        }

        /// <summary>
        /// Writes an error line through DebugOutput and stores nothing. The message states that a
        /// subclass must override this virtual method.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseRoomSurfaceTreatmentSpesefication(Vulcan.__Usual[] args)
        {
            global::Library.Functions.DebugOutput(new Vulcan.__Usual[] { "ERROR: Must be overwritten" });
        }

        /// <summary>
        /// Same ID joining as ChooseArticleLevel, using RoomLevel items from RoomTreeDialog. It
        /// stores under CHOOSEROOMLEVEL only for a confirmed, non-empty selection.
        /// </summary>
        public virtual void ChooseRoomLevel()
        {
            global::Desktop.Articles.RoomTreeDialog dialog = new global::Desktop.Articles.RoomTreeDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable we want to have the window open modal!

            Vulcan.__Array liRoomLevels = dialog.SelectedLevels;
            int count = (int)liRoomLevels.Count;
            string lcLevels = "";
            if (dialog.Result == 1 && count > 0)
            {
                int i;

                for (i = 1; i <= (count - 1); i++)
                {
                    Torvoza.Galtenix.Classes.RoomLevel leRoomLevel = (Torvoza.Galtenix.Classes.RoomLevel)Vulcan.__Usual.ToObject(liRoomLevels[i - 1]);
                    lcLevels = lcLevels + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)leRoomLevel.ID) + ", ";
                }
                Torvoza.Galtenix.Classes.RoomLevel leRoomLevel2 = (Torvoza.Galtenix.Classes.RoomLevel)Vulcan.__Usual.ToObject(liRoomLevels[count - 1]);
                lcLevels = lcLevels + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)leRoomLevel2.ID);

                SetMethodResult("CHOOSEROOMLEVEL", Languages.Language.GetLang("LANG_SET"), (Object)lcLevels);
            }
        }

        /// <summary>
        /// Empties the ChooseRFPStandardRooms entry through ClearSelection.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRFPStandardRooms(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRFPStandardRooms");
        }


        /// <summary>
        /// Standard-room picker whose last constructor flag is true and whose other booleans are
        /// false. Otherwise it follows the same CheckBoxes, Show and &amp; replacement steps as the
        /// other standard-room pickers.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseRoomSurfaceTreatmentStandardRooms(Vulcan.__Usual[] args)
        {
            global::StandardRoomSelectorDialog dialog = new global::StandardRoomSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject), false, false, Vulcan.__Usual._NIL, false, true);
            dialog.CheckBoxes = true;
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = dialog.GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSEROOMSURFACETREATMENTSTANDARDROOMS", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Standard-room picker with constructor flags false, true, NIL, false, false. An empty
        /// selection stores nothing under CHOOSESTANDARDROOMS.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseStandardRooms(Vulcan.__Usual[] args)
        {
            global::StandardRoomSelectorDialog dialog = new global::StandardRoomSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject), false, true, Vulcan.__Usual._NIL, false, false);
            dialog.CheckBoxes = true;
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = dialog.GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSESTANDARDROOMS", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Standard-room picker with constructor flags true, true, NIL, true, false. The result is
        /// stored under CHOOSESTANDARDROOMSWITHRFPTEMPLATE after &amp; becomes %26.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseStandardRoomsWithRFPTemplate(Vulcan.__Usual[] args)
        {
            global::StandardRoomSelectorDialog dialog = new global::StandardRoomSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject), true, true, Vulcan.__Usual._NIL, true, false);
            dialog.CheckBoxes = true;
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = dialog.GetSelectedItemsString(lEncapsulateMethodResults);

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                lcStringArray = lcStringArray.Replace("&", "%26");
                SetMethodResult("CHOOSESTANDARDROOMSWITHRFPTEMPLATE", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Same ID joining as ChooseArticleLevel, using TdbSystemClassification items from the tree
        /// dialog. It stores with LANG_SET as the caption only when Result is 1 and at least one
        /// item is selected.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseTdbSystemClassification(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.TdbSystemClassificationTreeDialog dialog = new global::Desktop.Articles.TdbSystemClassificationTreeDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable we want to have the window open modal!

            Vulcan.__Array TdbsysClassLevels = dialog.SelectedLevels;
            int count = (int)TdbsysClassLevels.Count;
            string lcLevels = "";
            if (dialog.Result == 1 && count > 0)
            {
                int i;

                for (i = 1; i <= (count - 1); i++)
                {
                    Torvoza.Galtenix.Classes.TdbSystemClassification leTdbSystemClassificationLevel = (Torvoza.Galtenix.Classes.TdbSystemClassification)Vulcan.__Usual.ToObject(TdbsysClassLevels[i - 1]);
                    lcLevels = lcLevels + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)leTdbSystemClassificationLevel.ID) + ", ";
                }
                Torvoza.Galtenix.Classes.TdbSystemClassification leTdbSystemClassificationLevel2 = (Torvoza.Galtenix.Classes.TdbSystemClassification)Vulcan.__Usual.ToObject(TdbsysClassLevels[count - 1]);
                lcLevels = lcLevels + VulcanRTFuncs.Functions.AsString((Vulcan.__Usual)leTdbSystemClassificationLevel2.ID);

                SetMethodResult("CHOOSETDBSYSTEMCLASSIFICATION", Languages.Language.GetLang("LANG_SET"), (Object)lcLevels);
            }
        }

        /// <summary>
        /// Shows the wait cursor before the tree dialog is built and restores the normal cursor at
        /// the end, on both the confirmed and the cancelled path. Checkboxes(true) is called before
        /// Show so it is in effect when the dialog opens.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseTenderGroup(Vulcan.__Usual[] args)
        {
            global::Library.Functions.ShowWaitCursor();

            Vo.ProjectLibrary.TenderGroupTreeDialog dialog = new Vo.ProjectLibrary.TenderGroupTreeDialog(Vulcan.__Usual.op_Implicit(this), Vulcan.__Usual.op_Implicit(oProject));
            dialog.Checkboxes(true);

            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable we want to have the window open modal!

            Vulcan.__Array liTenderGroupLevels = dialog.SelectedLevels;
            int count = (int)liTenderGroupLevels.Count;
            string lcLevels = "";
            if (dialog.Result == 1 && count > 0)
            {
                int i;

                for (i = 1; i <= (count - 1); i++)
                {
                    // Reads each ID late-bound through IVarGet "ID" instead of a typed cast, so
                    // the level objects only need an ID property. They are joined as in
                    // ChooseArticleLevel; for example, 12 and 30 give "12, 30".
                    lcLevels = lcLevels + VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(liTenderGroupLevels[i - 1]), "ID")) + ", ";
                }
                lcLevels = lcLevels + VulcanRTFuncs.Functions.AsString(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(liTenderGroupLevels[count - 1]), "ID"));

                SetMethodResult("CHOOSETENDERGROUP", Languages.Language.GetLang("LANG_SET"), (Object)lcLevels);
            }
            // Closes the dialog explicitly once its selection has been read. This is the only
            // picker in the class that calls Close.
            dialog.Close();

            global::Library.Functions.ShowNormalCursor();
        }

        /// <summary>
        /// Stores only when the dialog is confirmed with Result 1, and then even if no items were
        /// ticked. The caption is LANG_SET and the value holds both the picked items and the zone
        /// type.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseZones(Vulcan.__Usual[] args)
        {
            global::Vulcan.Vo.ZoneSelectorDialogWithCheckboxes dialog1 = new global::Vulcan.Vo.ZoneSelectorDialogWithCheckboxes(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog1.Show(new Vulcan.__Usual[] { 3 }); //Disable


            if (dialog1.Result == 1)
            {
                string lcStringArray = "";
                string lcZoneType = "";

                lcStringArray = dialog1.GetSelectedItemsString(lEncapsulateMethodResults);
                lcZoneType = dialog1.ZoneType;

                // Both parts have & replaced before they are joined, so the & in
                // "&zone-type-selection=" is the only raw one. For example, items "A&B" with type
                // "T" give "A%26B&zone-type-selection=T".
                lcStringArray = lcStringArray.Replace("&", "%26");
                lcZoneType = lcZoneType.Replace("&", "%26");

                SetMethodResult("CHOOSEZONES", Languages.Language.GetLang("LANG_SET"), (Object)(lcStringArray + "&zone-type-selection=" + lcZoneType));
            }
        }

        /// <summary>
        /// Stores a string array instead of one joined string. APUsh is given the selected items
        /// and dialog.ZoneType, and VoArray2StringArray then converts the array for storage. A
        /// cancelled dialog or an empty selection stores nothing.
        /// </summary>
        public virtual void ChooseZones2()
        {
            global::Vulcan.Vo.ZoneSelectorDialogWithCheckboxes dialog = new global::Vulcan.Vo.ZoneSelectorDialogWithCheckboxes(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            if (dialog.Result == 1)
            {
                Vulcan.__Array laSelectedItems = dialog.GetSelectedItems;
                if (!VulcanRTFuncs.Functions.Empty(laSelectedItems))
                {
                    global::Library.Functions.APUsh(laSelectedItems, dialog.ZoneType);
                    SetMethodResult("CHOOSEZONES2", Languages.Language.GetLang("LANG_SET"), (Object)global::Library.Functions.VoArray2StringArray(laSelectedItems));
                }
            }
        }

        /// <summary>
        /// Stores the zone type selection as both caption and value after &amp; becomes %26. A null
        /// or empty string stores nothing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ChooseZoneType(Vulcan.__Usual[] args)
        {
            global::Desktop.Articles.ZoneTypeSelectorDialog dialog = new global::Desktop.Articles.ZoneTypeSelectorDialog(this, Vulcan.__Usual.op_Implicit(oProject));
            dialog.Show(new Vulcan.__Usual[] { 3 }); //Disable

            string lcStringArray;
            lcStringArray = dialog.GetSelectedItemsString(lEncapsulateMethodResults);

            lcStringArray = lcStringArray.Replace("&", "%26");

            if (!String.IsNullOrEmpty(lcStringArray))
            {
                SetMethodResult("CHOOSEZONETYPE", (String)lcStringArray, (Object)lcStringArray);
            }
        }

        /// <summary>
        /// Same flow as ChooseOccurrenceClassification, using the article classification view model
        /// and article-classification-selection in the packed value.
        /// </summary>
        public virtual void ChooseArticleClassification()
        {
            global::Desktop.Common.Dialogs.ClassificationSelection.SelectArticleClassificationDialogViewModel classificationDialog = new global::Desktop.Common.Dialogs.ClassificationSelection.SelectArticleClassificationDialogViewModel(new Torvoza.Galtenix.Library.SqlExecuter());
            classificationDialog.View.ShowDialog();

            if (classificationDialog.DialogResult == false)
            {
                return;
            }

            string parameterValue = string.Format("{0}&article-classification-selection={1}", classificationDialog.SelectedClassificationType.Id, classificationDialog.SelectedClassificationEntryIdsAsString);
            SetMethodResult("CHOOSEARTICLECLASSIFICATION", Languages.Language.GetLang("LANG_SET"), parameterValue);
        }

        /// <summary>
        /// Same flow as ChooseOccurrenceClassification, using the product classification view model
        /// and product-classification-selection in the packed value.
        /// </summary>
        public virtual void ChooseProductClassification()
        {
            global::Desktop.Common.Dialogs.ClassificationSelection.SelectProductClassificationDialogViewModel classificationDialog = new global::Desktop.Common.Dialogs.ClassificationSelection.SelectProductClassificationDialogViewModel(new Torvoza.Galtenix.Library.SqlExecuter());
            classificationDialog.View.ShowDialog();

            if (classificationDialog.DialogResult == false)
            {
                return;
            }

            string parameterValue = string.Format("{0}&product-classification-selection={1}", classificationDialog.SelectedClassificationType.Id, classificationDialog.SelectedClassificationEntryIdsAsString);
            SetMethodResult("CHOOSEPRODUCTCLASSIFICATION", Languages.Language.GetLang("LANG_SET"), parameterValue);
        }

        /// <summary>
        /// Empties the ChooseRFPFlag entry through ClearSelection.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRFPFlag(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRFPFlag");
        }


        /// <summary>
        /// Same flow as ChooseOccurrenceClassification, using the room classification view model
        /// and room-classification-selection in the packed value.
        /// </summary>
        public virtual void ChooseRoomClassification()
        {
            global::Desktop.Common.Dialogs.ClassificationSelection.SelectRoomClassificationDialogViewModel classificationDialog = new global::Desktop.Common.Dialogs.ClassificationSelection.SelectRoomClassificationDialogViewModel(new Torvoza.Galtenix.Library.SqlExecuter());
            classificationDialog.View.ShowDialog();

            if (classificationDialog.DialogResult == false)
            {
                return;
            }

            string parameterValue = string.Format("{0}&room-classification-selection={1}", classificationDialog.SelectedClassificationType.Id, classificationDialog.SelectedClassificationEntryIdsAsString);
            SetMethodResult("CHOOSEROOMCLASSIFICATION", Languages.Language.GetLang("LANG_SET"), parameterValue);
        }

        /// <summary>
        /// Empties the ChooseArticleFlag entry through ClearSelection.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseArticleFlag(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseArticleFlag");
        }

        /// <summary>
        /// Only writes "SelectFlag" with QOut and returns true. The declared cFlagNo parameter is
        /// not read.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention(new string[] { "cFlagNo" })]
        public virtual Vulcan.__Usual SelectFlag(params Vulcan.__Usual[] args)
        {
            VulcanRTFuncs.Functions.QOut("SelectFlag");
            return true;
        }


        /// <summary>
        /// Empties the ChooseArticleWithSubArticleItems entry through ClearSelection.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseArticleWithSubArticleItems(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseArticleWithSubArticleItems");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseOrder(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseOrder");
        }

        /// <summary>
        /// Empties the ChooseArticleItems entry through ClearSelection.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseArticleItems(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseArticleItems");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseArticleLevel(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseArticleLevel");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseArticleSpesefication(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseArticleSpesefication");
        }
        /// <summary>
        /// Has no Clipper argument array; empties the ChooseEquipmentList entry.
        /// </summary>
        public virtual void ClearChooseEquipmentList()
        {
            ClearSelection("ChooseEquipmentList");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseFPFlag(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseFPFlag");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseResponsibility(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseResponsibility");
        }

        /// <summary>
        /// Has no Clipper argument array; empties the stored room list template text.
        /// </summary>
        public virtual void ClearSelectRoomListColumns()
        {
            ClearSelection("SelectRoomListColumns");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRFPSpesefication(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRFPSpesefication");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRfpView(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRfpView");
        }

        /// <summary>
        /// Has no Clipper argument array; empties the stored structure depth.
        /// </summary>
        public virtual void ClearChooseRoomFunctionStructureDepth()
        {
            ClearSelection("ChooseRoomFunctionStructureDepth");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRoomItemFuncNos(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRoomItemFuncNos");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRoomItemWithEquipmentFuncNos(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRoomItemWithEquipmentFuncNos");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRoomItemWithRFPFuncNos(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRoomItemWithRFPFuncNos");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRoomItemWithRSTFuncNos(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRoomItemWithRSTFuncNos");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRoomLevel(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRoomLevel");
        }


        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRoomSurfaceTreatmentSpesefication(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRoomSurfaceTreatmentSpesefication");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRoomSurfaceTreatmentStandardRooms(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRoomSurfaceTreatmentStandardRooms");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRSTFlag(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRSTFlag");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseStandardRooms(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseStandardRooms");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseStandardRoomsWithRFPTemplate(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseStandardRoomsWithRFPTemplate");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseTdbContract(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseTdbContract");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseTdbSystemClassification(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseTdbSystemClassification");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseTender(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseTender");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseTenderGroup(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseTenderGroup");
        }

        /// <summary>
        /// Empties the entry stored by ChooseZones2, which is separate from the one stored by
        /// ChooseZones.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseZones2(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseZones2");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseZoneType(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseZoneType");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseArticleClassification(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseArticleClassification");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseOccurrenceClassification(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseOccurrenceClassification");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseProductClassification(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseProductClassification");
        }

        [Vulcan.Internal.ClipperCallingConvention]
        public virtual void ClearChooseRoomClassification(Vulcan.__Usual[] args)
        {
            ClearSelection("ChooseRoomClassification");
        }

        /// <summary>
        /// Called by every Clear… method in this class with the name of its Choose… counterpart. It
        /// stores an empty caption and an empty value under the symbol built from cFuncName.
        /// Nothing checks that a method with that name exists.
        /// </summary>
        public virtual void ClearSelection(string cFuncName)
        {
            SetMethodResult(VulcanRTFuncs.Functions.String2Symbol(cFuncName), (String)"", (Object)"");
        }

        /// <summary>
        /// Returns this window itself, wrapped as a usual value.
        /// </summary>
        public virtual Vulcan.__Usual CurrentFlag
        {
            get
            {
                return Vulcan.__Usual.op_Implicit(this);
            }
        }

        /// <summary>
        /// Only writes "DrawTabs" with QOut and returns NIL; it draws nothing.
        /// </summary>
        [Vulcan.Internal.ClipperCallingConvention]
        public virtual Vulcan.__Usual DrawTabs(params Vulcan.__Usual[] args)
        {
            VulcanRTFuncs.Functions.QOut("DrawTabs");
            return Vulcan.__Usual._NIL;
        }
        /// <summary>
        /// Every stored result in this class passes through here. It forwards the key, caption and
        /// value unchanged to GUIElementCollection, so that collection must exist before any picker
        /// or Clear… method runs.
        /// </summary>
        public virtual void SetMethodResult(Vulcan.__Symbol symName, String cText, Object oValue)
        {
            GUIElementCollection.SetMethodResult(symName, cText, oValue);
        }

        #endregion


    }
}
