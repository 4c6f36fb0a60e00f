/*
 * Edits the quantity, existing quantity, priority, owner and comment of one or more room article
 * occurrences, together with dynamic per-occurrence fields drawn from the project's flag cache.
 * _DrawControlsOnLoad builds both control groups, sizes the window and creates the scroll helper.
 * Load, LoadMultiple, AfterSaveToItem and AfterSaveToItems then use oDynGUIElementCollection, and
 * Load uses oHeader, so drawing has to happen before loading or saving. Dispatch, Resize and the
 * scroll overrides pass events to oScrollBarHelper once it exists.
 */
using System;
using System.Collections; 
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Vulcan.VO;

using Vo.Library;
using Vo.ProjectLibrary;
using Languages; 
using Torvoza.Galtenix.Classes; 
using Vulcan;
using VulcanRTFuncs;
using Torvoza.Galtenix.Library; 
using Torvoza.Galtenix.ProjectLibrary; 
using Domain.DynGui;

namespace renraVo
{
    [StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)]
    public class NewRoomArticleQuantityDialog : NewArticleQuantityDialog
    {
        public NewRoomArticleQuantityDialog(params Vulcan.__Usual[] args) : base(args) { }

		protected GUIElementNumeric oEQ;
		protected GUIElement oQuantity;
		protected GUIElement oPriority;
		protected GUIElement oOwner; 
		protected GUIElement oComment;
		protected FixedText oHeader;

        private GUIElementCollection oDynGUIElementCollection;
        private ScrollBarHelper oScrollBarHelper;


        /// <summary>
        /// Collects the Article of each RoomArticleOccurrence in the array, duplicates included,
        /// and asks the article view filter manager for a filter over that list; every item must
        /// cast to RoomArticleOccurrence.
        /// </summary>
        private IDynamicCacheFilter GetViewFilterForItems(__Array aItems)
        {
            IDynamicCacheFilter filter;

            List<Article> lIncludedArticle = new List<Article>();
            foreach(__Usual ulItem in aItems)
            {
                RoomArticleOccurrence lItem = (RoomArticleOccurrence)__Usual.ToObject(ulItem);
                lIncludedArticle.Add(lItem.Article);
            }
            filter = ((ArticleManager)oProject.ArticleManager).ArticleViewFilterManager.GetViewFilter(lIncludedArticle);
            return filter;
        }

        /// <summary>
        /// Draws the fixed core controls with lOldDrawer and the dynamic flag controls with
        /// lDrawer, stacking the blocks upward from the bottom of the canvas, then fits the window
        /// and turns on scrolling.
        /// </summary>
        public override void _DrawControlsOnLoad(__Array aDrawForItems)
		{
			this.lCheckBoxBeforeLabel = true; 
			// These caps clamp the final window size further down; content beyond them is reached
			// by scrolling.
			int lMaxWidth = 900; 
			int lMaxHeight = 600; 
			//Articles 
			DynamicGUIDrawer lOldDrawer = new DynamicGUIDrawer();
			oContainer = new Vo.ProjectLibrary.GUIElementDBItemContainer(); 

			// If any single selected item is locked, the core controls are added read-only for the
			// whole selection, not just for that item.
			bool lHasDisabledCoreFields = CheckIfDisableCoreGui(aDrawForItems); 
			if(lHasDisabledCoreFields)
			{
				_AddReadOnlyControl(lOldDrawer, Language.GetLang("LANG_QUANTITY"), oQuantity = new GUIElementNumeric(6, 0), new __Symbol("VALUE"), new __Symbol("QUANTITY")); 
				_AddReadOnlyControl(lOldDrawer, Language.GetLang("LANG_EXSITING_QUANTITY"), (GUIElement)(oEQ = new GUIElementNumeric(6, 0)), new __Symbol("VALUE"), new __Symbol("EXISTINGQUANTITY")); 
				_AddReadOnlyControl(lOldDrawer, Language.GetLang("LANG_PRIORITY"), oPriority = new GUIElementComboBox(oProject.ArticlePriorities, __Usual._NIL, new Dimension(170, 20), __Usual._NIL, false), new __Symbol("VALUE"), new __Symbol("PRIORITY")); 
				_AddReadOnlyControl(lOldDrawer, Language.GetLang("LANG_OWNER"), oOwner = new GUIElementComboBox(oProject.ArticleOwner, 5, new Dimension(170, 20)), new __Symbol("VALUE"), new __Symbol("OWNER")); 
				_AddReadOnlyControl(lOldDrawer, Language.GetLang("LANG_COMMENT"), oComment = new GUIElementMultiLine(new __Array(170, 2), 2), new __Symbol("VALUE"), new __Symbol("COMMENT"));


				// Both branches give priority the same default enable value.
				oPriority.DefaultEnableVal = oProject.GetDefaultPriority();
			}
			else
			{
				_AddControl(lOldDrawer, Language.GetLang("LANG_QUANTITY"), oQuantity = new GUIElementNumeric(6, 0), new __Symbol("VALUE"), new __Symbol("QUANTITY")); 
				_AddControl(lOldDrawer, Language.GetLang("LANG_EXSITING_QUANTITY"), (GUIElement)(oEQ = new GUIElementNumeric(6, 0)), new __Symbol("VALUE"), new __Symbol("EXISTINGQUANTITY")); 
				_AddControl(lOldDrawer, Language.GetLang("LANG_PRIORITY"), oPriority = new GUIElementComboBox(oProject.ArticlePriorities, __Usual._NIL, new Dimension(170, 20), __Usual._NIL, false), new __Symbol("VALUE"), new __Symbol("PRIORITY")); 
				_AddControl(lOldDrawer, Language.GetLang("LANG_OWNER"), oOwner = new GUIElementComboBox(oProject.ArticleOwner, 5, new Dimension(170, 20)), new __Symbol("VALUE"), new __Symbol("OWNER")); 
				_AddControl(lOldDrawer, Language.GetLang("LANG_COMMENT"), oComment = new GUIElementMultiLine(new __Array(170, 2), 2), new __Symbol("VALUE"), new __Symbol("COMMENT"));
				oPriority.DefaultEnableVal = oProject.GetDefaultPriority();
			}

            // Restricts the dynamic flag fields to those relevant to the selected articles.
            IDynamicCacheFilter lFilter = GetViewFilterForItems(aDrawForItems);
			DynamicGUIDrawer lDrawer = new DynamicGUIDrawer(); 

			WindowCache lCache = oProject.VOAppData.ArticleInstanceWindowCache; 
			// With no window cache lDrawer stays empty, and its drawn height of zero is handled
			// below.
			if(!Functions.Empty(__Usual.op_Implicit(lCache)))
			{
                IList<FlagCache> lFlags = lCache.Flags;
                foreach (FlagCache lFlag in lFlags)
				{
                    lDrawer.AddFlagCache(lFlag, lFilter, this, lWithCheckBoxes);
                }
			}

			// The checkbox column is counted as extra width, 2 instead of 1, in both label-width
			// calculations.
			int lWidthFromCheckBox = (int)(lWithCheckBoxes ? 2 : 1); 
			// Taking the maximum over both drawers makes the core and dynamic blocks share one
			// label column and one group width, so they line up.
			__Usual lMaxLabelWidth = VulcanRTFuncs.Functions.Max(lOldDrawer.GetMaxLabelWidth(this, (uint)lWidthFromCheckBox), lDrawer.GetMaxLabelWidth(this, (uint)lWidthFromCheckBox)); 
			__Usual lCalculatedWidth = VulcanRTFuncs.Functions.Max(lOldDrawer.GetCalculatedWidth(this, (uint)lWidthFromCheckBox), lDrawer.GetCalculatedWidth(this, (uint)lWidthFromCheckBox)); 

			Vo.ProjectLibrary.DrawerProperties lTextBoxProperties = new Vo.ProjectLibrary.DrawerProperties(); 
			lTextBoxProperties.ColumnWidth = new __Array((__Usual)lMaxLabelWidth); 
			lTextBoxProperties.GroupWidth = (int)lCalculatedWidth;
			lTextBoxProperties.GroupWidthLastControlOwnerAlignment = 1152u;
			__Array lYSpaceInParent = new __Array(2); 
			// In multiple-edit mode a 13-wide first column holds the checkboxes ahead of the
			// labels, and the spacing array grows from two to three entries.
			if(lWithCheckBoxes)
			{
				lYSpaceInParent = new __Array(3);
				lTextBoxProperties.ColumnWidth = new __Array(13, lMaxLabelWidth);
			}

			lOldDrawer.DrawerProperties = lTextBoxProperties; 
			lDrawer.DrawerProperties = lTextBoxProperties;

			// The height of 100 is provisional and is replaced once the drawn heights are known.
			Dimension lPreferedSize = new Dimension((__Usual)(lCalculatedWidth + 10), (__Usual)100);
			// Adds the frame difference between Size and CanvasArea, plus 20; for example,
			// calculated width 400 and a 16-pixel frame give 410 + 16 + 20 = 446.
			__Usual lDialogWidth = lPreferedSize.Width + (Functions.IVarGet(__Usual.ToObject(Size), "Width") - Functions.IVarGet(__Usual.ToObject(CanvasArea), "Width")) + 20;
			Size = new Dimension(lDialogWidth, Functions.IVarGet(__Usual.ToObject(Size), "Height"));
			
			BoundingBox lTotalBounding; 
			int lMaxHeightInAllDrawers;

			// The core block starts 10 below the top of the canvas, and each later block is placed
			// relative to the previous block's Bottom.
			lTotalBounding = (BoundingBox)Draw(Vulcan.__Usual.op_Implicit(lOldDrawer), new Point(10, Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height") - 10), 1, lYSpaceInParent);
			lMaxHeightInAllDrawers = (int)lTotalBounding.Height; 
			// The tender header appears only when a single item at Tender status or later is being
			// edited; 45 units are reserved below the core block and counted in the height.
			if(aDrawForItems.Length == 1)
			{
				RoomArticleOccurrence lOccurrence = (RoomArticleOccurrence)__Usual.ToObject(aDrawForItems[0]);
				if(lOccurrence.StatusIndex >= (int)OccurrenceStatus.Tender)
				{
					oHeader = new FixedText(__Usual.op_Implicit(this), -1, new Point(10, lTotalBounding.Bottom - 45), new Dimension(lTotalBounding.Width, 40));
					oHeader.TextColor = new Color(4);
					oHeader.Show();
					lTotalBounding = new BoundingBox(new Point(lTotalBounding.Left, lTotalBounding.Bottom - 45), new Dimension(lTotalBounding.Width, lTotalBounding.Height + 45));
					lMaxHeightInAllDrawers = (int)lTotalBounding.Height;
				}
			}

			// Dynamic controls go 10 below the previous block.
			lTotalBounding = (BoundingBox)Draw(Vulcan.__Usual.op_Implicit(lDrawer), new Point(10, lTotalBounding.Bottom - 10), 1, lYSpaceInParent);
			// An empty dynamic drawer gives height 0, so no gap is added for it.
			if(lTotalBounding.Height > 0)
			{
				lMaxHeightInAllDrawers += (int)(lTotalBounding.Height + 10); 
			}
			__Array lDynElements = lDrawer.GUIElements; 
			// Only the dynamic elements are wrapped; in multiple-edit mode their enabled state
			// follows the checkboxes.
			oDynGUIElementCollection = new GUIElementCollection(lDynElements); 
            oDynGUIElementCollection.MultipleEditMode = lWithCheckBoxes; 
			oDynGUIElementCollection.UpdateEnableDisableByControls(); 

			// Postdraw 
			this._PostDrawControls(this.aGUIElements); 

			// Adds 20 of margin and 30 for the button row to the stacked heights.
			lPreferedSize = new Dimension(lPreferedSize.Width, lMaxHeightInAllDrawers + 20 + 30); 
			// The OK/Cancel buttons sit 30 below the bottom of the last drawn block.
			OKCancelButtonDrawer lOKCancelButtosn = new OKCancelButtonDrawer(this, 16512, (int)Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width"), (int)(lTotalBounding.Bottom - 30)); 

			// Window size, frame included, is clamped to 900 by 600; when the wanted width exceeds
			// 900, 20 is added to the height, for example 950 wide gives 900 wide and 20 taller.
			this.Size = new Dimension(VulcanRTFuncs.Functions.Min(lMaxWidth, lDialogWidth), VulcanRTFuncs.Functions.Min(lMaxHeight, lPreferedSize.Height + (Functions.IVarGet(__Usual.ToObject(Size), "Height") - Functions.IVarGet(__Usual.ToObject(CanvasArea), "Height"))) + (lDialogWidth > lMaxWidth ? 20 : 0)); 
			// The helper gets the full preferred size, so content cut off by the clamp can still
			// be scrolled to.
			this.oScrollBarHelper = new ScrollBarHelper(this, lPreferedSize); 
			this.oScrollBarHelper.EnableScrollBars(); 
		}

        /// <summary>
        /// Returns true at the first item that is not editable, is past Tender, or is at Tender and
        /// tender-locked; an empty array gives false.
        /// </summary>
        private bool CheckIfDisableCoreGui(__Array aItems)
        {
            bool lHasDisabledCoreFields = false; 
            foreach(__Usual ulItem in aItems)
            {
                RoomArticleOccurrence lItem = (RoomArticleOccurrence)__Usual.ToObject(ulItem);
                if(!lItem.Editable
                    || lItem.StatusIndex > (int)OccurrenceStatus.Tender
                    || (lItem.StatusIndex == (int)OccurrenceStatus.Tender && ((ArticleOccurrence)lItem).TenderLocked))
                {
                    lHasDisabledCoreFields = true; 
                    break;
                }
            }
            return lHasDisabledCoreFields; 
        }

        /// <summary>
        /// Events with message 522 also go to the scroll helper, which is null until drawing
        /// finishes; every event, that one included, still reaches the base Dispatch.
        /// </summary>
        public override __Usual Dispatch(params __Usual[] aE)
        {
            __Usual lReturn;
            __Usual lE = __Usual._NIL;
            if (aE != null && aE.Length > 0)
            {
                lE = aE[0];
            }
            Event lEvent = (Event)__Usual.ToObject(lE);
            if ((!(Functions.Empty(lEvent)) && lEvent.uMsg == (uint)522))
            {
                if (!(Functions.Empty(__Usual.op_Implicit(oScrollBarHelper))))
                {
                    this.oScrollBarHelper.HandleMouseScrollEvent(lEvent);
                }
            }
            lReturn = base.Dispatch(lEvent);
            return lReturn;
        }

		/// <summary>
		/// A null record returns false without calling the base Load; otherwise the base result is
		/// returned after the status-based locking below.
		/// </summary>
		public override bool Load(DBRecord oItem, bool lForceReload)
		{
			bool ret;
			if (oItem == null)
			{
				ret = false;
			}
			else
			{
				RoomArticleOccurrence lItem = (RoomArticleOccurrence)oItem;
				bool lOld = base.Load(oItem, lForceReload);
				// Existing quantity is read-only when the item reports it as real.
				this.oEQ.SetReadOnly(lItem.ExistingQuantityIsReal);
				// Past Tender, or at Tender and locked, all four core fields are locked; the
				// comment field is left as it is.
				if (lItem.StatusIndex > (int)OccurrenceStatus.Tender || ((lItem.StatusIndex == (int)OccurrenceStatus.Tender) && ((ArticleOccurrence)lItem).TenderLocked))
				{
					this.oQuantity.SetReadOnly(true);
					this.oEQ.SetReadOnly(true);
					this.oPriority.SetReadOnly(true);
					this.oOwner.SetReadOnly(true);
					oHeader.TextValue = Language.GetLang("LANG_OCCURRENCE_IN_TENDER_TEXT");
				}
				else if((lItem.StatusIndex == (int)OccurrenceStatus.Tender) && (lItem.Editable == true))
				{
					this.oPriority.SetReadOnly(true);
					this.oOwner.SetReadOnly(true);
					oHeader.TextValue = Language.GetLang("LANG_OCCURRENCE_IN_TENDER_TEXT2");
				}
				this.Caption = lItem.Article.ArticleNumber + " - " + lItem.Article.Name;
				// Dynamic fields are read-only unless the occurrence data is editable, and they
				// are then filled from all stored field data.
				this.oDynGUIElementCollection.SetReadOnly(!lItem.IsOccurrenceDataEditable);
				__Array lAll = lItem.OccurrenceFieldDataManager.GetAllData();
				this.oDynGUIElementCollection.LoadFromDynamicFieldData(lAll);
				// Cleared after filling, so values set by loading do not count as a user change.
				this.lHasChanged = false;
				ret = lOld;
			}
			return ret;
		}
        
		/// <summary>
		/// A single item whose occurrence data is not editable makes the dynamic fields read-only
		/// for the whole selection.
		/// </summary>
		public override void LoadMultiple(__Array aItems)
		{
			base.LoadMultiple(aItems);
			foreach(__Usual ulItem in aItems)
			{
				RoomArticleOccurrence lItem = (RoomArticleOccurrence)__Usual.ToObject(ulItem);
				if (!lItem.IsOccurrenceDataEditable)
				{
					this.oDynGUIElementCollection.SetReadOnly(true);
					break;
				}
			}
		}
        
		/// <summary>
		/// Writes the dynamic values into the item's field data manager, then also copies each
		/// non-fixed-text element that has a FieldCache into the item's dynamic data; elements
		/// without a FieldCache are skipped.
		/// </summary>
		public override void AfterSaveToItem(DBRecord oItem)
		{
			RoomArticleOccurrence lItem = (RoomArticleOccurrence)oItem;
			oDynGUIElementCollection.SaveToManager((FieldDataManager) lItem.OccurrenceFieldDataManager);
			__Array lElements = oDynGUIElementCollection.GetGUIElementsFlatNoFixedText(true);
			foreach(__Usual ulElem in lElements)
			{
				GUIElement lElem = (GUIElement)__Usual.ToObject(ulElem);
				if(!Functions.Empty(Vulcan.__Usual.op_Implicit(lElem.FieldCache)))
				{
					lItem.AddDynData(lElem.FieldCache, lElem.Value);
				}
			}
		}
        
		/// <summary>
		/// Gathers every item's field data manager and loads them together before the per-item
		/// save, so each AfterSaveToItem call works on loaded managers.
		/// </summary>
		public override void AfterSaveToItems(__Array aItems)
		{
			uint lCount = Functions.ALen(aItems); 
			List<ArticleOccurrenceFieldDataManager> lProperyManagers = new List<ArticleOccurrenceFieldDataManager>();
			// The index runs from 1 to the count, and the array is read at i-1.
			for(uint i=1; i<=lCount; i = checked(i + 1))
			{
				RoomArticleOccurrence lItem = (RoomArticleOccurrence)__Usual.ToObject((aItems[(int)(i-1)])); 
				lProperyManagers.Add(lItem.OccurrenceFieldDataManager);
			}
			ArticleOccurrenceFieldDataManager.LoadMultipleManagers(lProperyManagers, oProject);
			for(uint i=1; i<=lCount; i = checked(i + 1))
			{
				this.AfterSaveToItem((DBRecord)__Usual.ToObject((aItems[(int)(i-1)]))); 
			}
		}

        /// <summary>
        /// The base resize runs first and the scroll helper adjusts afterwards; the method returns
        /// NIL no matter what the base returns.
        /// </summary>
        public override __Usual Resize(params __Usual[] aE)
        {
            __Usual lE = __Usual._NIL; 
            if(aE != null && aE.Length > 0)
            {
                lE = aE[0]; 
            }
            ResizeEvent lEvent = (ResizeEvent)__Usual.ToObject(lE);
            base.Resize(lEvent); 
            if (!(Functions.Empty(__Usual.op_Implicit(this.oScrollBarHelper))))
            {
                this.oScrollBarHelper.HandleReSizeEvent(lEvent);
            }
            return __Usual._NIL;
        }

		/// <summary>
		/// The helper handles the scroll before the base class gets the original event argument;
		/// HorizontalScroll below does the same.
		/// </summary>
		public override __Usual VerticalScroll(params __Usual[] aE)
		{
			__Usual lE = __Usual._NIL; 
            if (aE != null && aE.Length > 0)
            {
                lE = aE[0];
            }
			ScrollEvent lEvent = (ScrollEvent)__Usual.ToObject(lE);
			if (!(Functions.Empty(__Usual.op_Implicit(this.oScrollBarHelper))))
			{
				this.oScrollBarHelper.HandleVerticalScrollEvent(lEvent);
			}
			return base.VerticalScroll(lE);
		}
		public override __Usual HorizontalScroll(params __Usual[] aE)
		{
			__Usual lE = __Usual._NIL; 
            if (aE != null && aE.Length > 0)
            {
                lE = aE[0];
            }
			ScrollEvent lEvent = (ScrollEvent)__Usual.ToObject(lE);
			if (!(Functions.Empty(__Usual.op_Implicit(this.oScrollBarHelper))))
			{
				this.oScrollBarHelper.HandleHorizontalScrollEvent(lEvent);
			}
			return base.HorizontalScroll(lE);
		}
    }
}
