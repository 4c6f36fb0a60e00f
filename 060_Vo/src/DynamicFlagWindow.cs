/*
 * Lays out dynamically generated GUI elements on a tab page from the columns of group caches in
 * oFlagCache, then loads, edits, saves and exports the field data stored under cFlagNo.
 * DrawControls builds one DynamicGUIDrawer per group, measures label and element widths so groups
 * can share one width, places the groups column by column and gathers every element into
 * oGUIElementCollection. Load fills those elements from a FieldDataManager while lFillingData is
 * set, so the fill does not count as an edit. Button, edit, list box and date events go through
 * ControlValueHasChanged, which sets lHasChanged, notifies the owner and can mark elements; Save
 * writes back and QueryClose offers to save or reload.
 */
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;
using Lib = Library.Functions;
using W32 = VulcanVOWin32APILibrary.Functions;

public class DynamicFlagWindow : TabDialogPage
{
	public DynamicFlagWindow(params Vulcan.__Usual[] args) : base(args) { }
	/// <summary>
	/// Key passed to oFDM.Get when loading and to oFDM.Save when saving.
	/// </summary>
	protected string cFlagNo;
	protected Torvoza.Galtenix.Classes.FlagCache oFlagCache;
	/// <summary>
	/// When false, DrawControls updates enable/disable state from the controls and
	/// SetFirstTabControl moves focus to the first element.
	/// </summary>
	protected bool lNotifySelectedCon;
	protected Torvoza.Galtenix.Classes.Project oProject;

	protected Torvoza.Galtenix.Classes.FieldDataManager oFDM;
	protected Torvoza.Galtenix.Classes.DBItem oLoadedItem;

	/// <summary>
	/// Chooses AddGroupCacheOnlyData instead of AddGroupCache in DrawControls.
	/// </summary>
	protected bool lDrawOnlyData;
	protected Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter oDynamicCacheFilter;

	protected GUIElementCollection oGUIElementCollection;
	protected bool lMarkElements;

	//store not added elements. needed for elements that could not be added because they contain duplicated values for example, in that case order of elements and data sets may not match
	protected __Array aNotAddedGroupElementCaches;

	/// <summary>
	/// True while DrawControls or Load runs; ControlValueHasChanged and EditChange ignore events in
	/// that time.
	/// </summary>
	protected bool lFillingData;
	/// <summary>
	/// When set, the mouse pointer is switched during drawing and loading, and Load also locks
	/// window updates until the fill ends.
	/// </summary>
	protected bool lLockWindowDuringLoad;
	protected TabWindowDrawerProperties oDrawerProperties;
	protected __Array aButtons;
	protected bool lHasChanged;
	protected bool lIsReadOnly;

	/// <summary>
	/// Overall content size from DrawControls, including the outer spacing; passed to the scroll
	/// bar helper.
	/// </summary>
	protected Dimension oDrawSize;
	protected Point oDrawOrigin;
	protected bool lInProgress;

	protected object oMouseControl;

	/// <summary>
	/// Stays null unless lEnableScrollbars was set when DrawControls ran; the resize and scroll
	/// handlers check for null.
	/// </summary>
	private ScrollBarHelper oScrollBarHelper;
	protected bool lEnableScrollbars;

	/// <summary>
	/// Returns NIL when the argument array is null or empty, so the event handlers can read the
	/// event without a length check.
	/// </summary>
	private static __Usual GetFirstArgument(__Usual[] aArgs)
	{
		if (aArgs != null && aArgs.Length > 0)
		{
			return aArgs[0];
		}
		return __Usual._NIL;
	}

	/// <summary>
	/// Buttons line up leftward from the right edge: with c buttons already added, x = Width -
	/// 100*(c+1). For a width of 600 and two buttons, the third goes at x 300; each is 80 wide,
	/// leaving 20 between buttons.
	/// </summary>
	public override void AppendButton(HyperLabel oHyperLabel, bool lShow)
	{
		PushButton oPB;
		uint c;

		c = RT.ALen(aButtons);
		oPB = new PushButton(__Usual.op_Implicit(this), -1, new Point(RT.IVarGet(__Usual.ToObject(this.Size), "Width") - 100u * (c + 1u), 10), new Dimension(80, 20));
		oPB.HyperLabel = oHyperLabel;
		oPB.OwnerAlignment = 20608u;
		if (lShow)
		{
			oPB.Show();
		}
		RT.AAdd(aButtons, oPB);
	}

	/// <summary>
	/// The base handler runs first; a click is treated as a value change only when the element's
	/// Click returns true.
	/// </summary>
	public override __Usual ButtonClick(params __Usual[] aArgs)
	{
		__Usual oControlEvent = GetFirstArgument(aArgs);
		Control oControl;
		GUIElement oGElem;

		base.ButtonClick(oControlEvent);

		oControl = (Control)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oControlEvent), "Control"));
		if (oControl == null)
		{
			return __Usual._NIL;
		}

		oGElem = oGUIElementCollection.GetGUIElementFromControl(oControl);
		if (oGElem != null)
		{
			if (oGElem.Click(oControl))
			{
				this.ControlValueHasChanged(oGElem);
			}
		}
		return __Usual._NIL;
	}

	/// <summary>
	/// Two passes per column: the first builds and measures a drawer for each group, the second
	/// draws them with shared widths and advances the position. The sizes collected here give
	/// oDrawSize and oDrawOrigin.
	/// </summary>
	public override void DrawControls(params __Usual[] aArgs)
	{
		if (lLockWindowDuringLoad)
		{
			this.Pointer = new Pointer(5);
		}

		__Array aGUIElements = new __Array(new __Usual[0]);
		int n, x, nCurHeight, nCurWidth, nMaxWidth, nMaxY, nColumnHeight, nGroupX;
		int y = 0;
		int nRow;
		int nGroupCount;
		int nBarLength;
		__Array aGUICollections;
		Torvoza.Galtenix.Classes.GroupCache oPBox;
		DrawerProperties oProp;
		DynamicGUIDrawer oBoxDwr;
		int nrOfCol;
		uint dwGreatestLabelWidth;
		uint dwGreatestElemLabel;
		uint dwGreatestElemNoLabel;
		uint dwGroupWidth;
		BoundingBox oDrawResult;

		x = 0;
		nMaxWidth = 0;
		nMaxY = 0;
		nColumnHeight = 0;

		// Start height just below the top spacing; each drawn group moves nCurHeight down by its
		// height plus RowSpacing.
		nBarLength = (int)(RT.IVarGet(__Usual.ToObject(this.CanvasArea), "Height") - oDrawerProperties.TopSpacing);
		nCurHeight = nBarLength;
		nCurWidth = oDrawerProperties.LeftRightSpacing;

		lFillingData = true;

		nrOfCol = (int)RT.ALen(oFlagCache.aColumns);

		for (n = 1; n <= nrOfCol; n++)
		{
			// With DrawAllInFirstColumn the height and width totals are not reset, so every
			// column's groups stack in one column.
			if (!oDrawerProperties.DrawAllInFirstColumn)
			{
				nColumnHeight = 0;
				nMaxWidth = 0;
			}

			aGUICollections = (__Array)oFlagCache.aColumns.__GetElement(n - 1);
			nGroupCount = (int)RT.ALen(aGUICollections);

			dwGreatestLabelWidth = 0;
			dwGreatestElemLabel = 0;
			dwGreatestElemNoLabel = 0;
			dwGroupWidth = 0;

			__Array aDrawn = new __Array(new __Usual[0]);
			for (nRow = 1; nRow <= nGroupCount; nRow++)
			{
				oPBox = (Torvoza.Galtenix.Classes.GroupCache)__Usual.ToObject(aGUICollections.__GetElement(nRow - 1));

				oProp = oDrawerProperties.GroupDrawerProperties.Copy();

				oBoxDwr = new DynamicGUIDrawer(__Usual.op_Implicit(oProp));

				if (lDrawOnlyData)
				{
					oBoxDwr.AddGroupCacheOnlyData(oPBox, oFDM, oDynamicCacheFilter, this);
					// Elements the drawer could not add are kept, since the order of elements and
					// data sets may then differ.
					Lib.AAppend(aNotAddedGroupElementCaches, oBoxDwr.NotAddedGroupElementCaches);
				}
				else
				{
					oBoxDwr.AddGroupCache(oPBox, oDynamicCacheFilter, this, false, false);
				}

				dwGreatestLabelWidth = (uint)RT.Max(dwGreatestLabelWidth, oBoxDwr.GetMaxLabelWidth(this));
				dwGreatestElemNoLabel = (uint)RT.Max(dwGreatestElemNoLabel, oBoxDwr.GetMaxElemsWidthNoLabel(this));
				dwGreatestElemLabel = (uint)RT.Max(dwGreatestElemLabel, oBoxDwr.GetMaxElemsWidthHasLabel(this));

				RT.AAdd(aDrawn, __Usual.op_Implicit(oBoxDwr));
			}

			// The group width fits labels plus labelled elements, or the widest unlabelled element
			// if that is larger: label 100, labelled 150 and unlabelled 300 give max(250, 300) =
			// 300.
			dwGroupWidth = dwGreatestLabelWidth + dwGreatestElemLabel;
			dwGroupWidth = (uint)RT.Max(dwGroupWidth, dwGreatestElemNoLabel);

			bool lGroupPadding = false;

			// all prepared now,
			// position gui,
			// add border and handle border padding
			for (nRow = 1; nRow <= nGroupCount; nRow++)
			{
				oBoxDwr = (DynamicGUIDrawer)__Usual.ToObject(aDrawn.__GetElement(nRow - 1));
				// Groups with no elements are not drawn and add no height or row spacing.
				if (RT.ALen(oBoxDwr.GUIElements) == 0)
				{
					continue;
				}

				oProp = oBoxDwr.DrawerProperties;
				// Every group in this column gets the same label column and group width, so their
				// fields line up.
				if (oDrawerProperties.AlignGroupsToMaxLabel)
				{
					if (dwGreatestLabelWidth != 0)
					{
						oProp.ColumnWidth = new __Array(new __Usual[] { dwGreatestLabelWidth });
					}
					oProp.GroupWidth = (int)dwGroupWidth;
				}

				nGroupX = nCurWidth;
				// Groups without a border are moved in by BorderPadding; after the column,
				// nCurWidth grows by twice the BorderPadding from GroupDrawerProperties.
				if (!oProp.DrawBorder)
				{
					nGroupX = nGroupX + oProp.BorderPadding;
					lGroupPadding = true;
				}
				oBoxDwr.DrawerProperties = oProp;
				oDrawResult = oBoxDwr.Draw(__Usual.op_Implicit(this), new Point(nGroupX, nCurHeight), 1, new __Array(new __Usual[] { 2 }));
				Lib.AAppend(aGUIElements, oBoxDwr.GUIElements);

				nMaxWidth = (int)RT.Max(nMaxWidth, oDrawResult.Width);

				// A zero or negative height adds nothing. y counts groups with positive height
				// over all columns and is never reset.
				nColumnHeight = (int)(nColumnHeight + (oDrawResult.Height > 0 ? oDrawResult.Height : (__Usual)0));

				if (oDrawResult.Height > 0)
				{
					nCurHeight = (int)(nCurHeight - (oDrawResult.Height + oDrawerProperties.RowSpacing));
					y++;
				}
			}

			if (lGroupPadding)
			{
				nCurWidth = nCurWidth + oDrawerProperties.GroupDrawerProperties.BorderPadding * 2;
			}

			// The next column starts after this column's widest group plus ColumnSpacing; x sums
			// only the content widths.
			if (!oDrawerProperties.DrawAllInFirstColumn)
			{
				nCurWidth = nCurWidth + (nMaxWidth + oDrawerProperties.ColumnSpacing);
				x = x + nMaxWidth;

				nCurHeight = nBarLength;
			}

			if (nColumnHeight > nMaxY)
			{
				nMaxY = nColumnHeight;
			}
		}

		// Total content width: the widest group in single-column mode, or else the column widths
		// plus the gaps. Columns of 200, 250 and 150 with spacing 10 give 600 + 2*10 = 620.
		if (oDrawerProperties.DrawAllInFirstColumn)
		{
			x = nMaxWidth;
		}
		else if (nrOfCol > 1)
		{
			x = x + (oDrawerProperties.ColumnSpacing * (nrOfCol - 1));
		}

		oGUIElementCollection = new GUIElementCollection(aGUIElements);
		if (!lNotifySelectedCon)
		{
			oGUIElementCollection.UpdateEnableDisableByControls();
		}

		// From here on Load, Save, SetReadOnly and ControlFocusChange act on the elements.
		lControlsDrawn = true;
		oGUIElementCollection.SetReadOnly(this.lIsReadOnly);

		if (lLockWindowDuringLoad)
		{
			this.Pointer = new Pointer(6);
		}

		lFillingData = false;
		// Height example: nMaxY 400, TopSpacing 10, y 5 groups, RowSpacing 4 gives 400 + 20 + 16 =
		// 436. Empty content gives a 0 by 0 size.
		if (nMaxY == 0)
		{
			oDrawSize = new Dimension(0, 0);
		}
		else
		{
			oDrawSize = new Dimension(x + 2 * oDrawerProperties.LeftRightSpacing, nMaxY + 2 * oDrawerProperties.TopSpacing + (y > 1 ? (y - 1) * oDrawerProperties.RowSpacing : 0));
		}

		// Origin x is the left spacing; y is the start height minus the content height plus the
		// top spacing.
		oDrawOrigin = new Point(oDrawerProperties.LeftRightSpacing, nBarLength - oDrawSize.Height + oDrawerProperties.TopSpacing);

		if (lEnableScrollbars)
		{
			oScrollBarHelper = new ScrollBarHelper(this, oDrawSize);
			oScrollBarHelper.EnableScrollBars();
		}
	}

	/// <summary>
	/// Only gained focus counts: the owner gets SELECTEDCONTROLCHANGED with the element, if the
	/// owner exists and has a NOTIFY method.
	/// </summary>
	public override __Usual ControlFocusChange(params __Usual[] aArgs)
	{
		__Usual oControlFocusChangeEvent = GetFirstArgument(aArgs);
		ControlFocusChangeEvent oEvent;
		Control oControl;
		GUIElement oGE;

		if (!lControlsDrawn)
		{
			return __Usual._NIL;
		}

		if (RT.Empty(oControlFocusChangeEvent))
		{
			return __Usual._NIL;
		}

		oEvent = (ControlFocusChangeEvent)__Usual.ToObject(oControlFocusChangeEvent);
		if (oEvent.GotFocus)
		{
			oControl = oEvent.Control;

			oGE = oGUIElementCollection.GetGUIElementFromControl(oControl);

			if (oGE != null && !RT.Empty(Owner) && RT.IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
			{
				RT.Send(Owner, new __Symbol("NOTIFY"), new __Symbol("SELECTEDCONTROLCHANGED"), oGE);
			}
		}
		return __Usual._NIL;
	}

	/// <summary>
	/// Ignored while filling or read-only; otherwise sets lHasChanged and tells the owner EDITED
	/// before any marking.
	/// </summary>
	public override void ControlValueHasChanged(GUIElement oGE)
	{
		Torvoza.Galtenix.Classes.DynamicDerivedFieldDataCommon oDDFD;
		string cFlag = "";

		if (lFillingData || lIsReadOnly)
		{
			return;
		}

		lHasChanged = true;

		if (!RT.Empty(Owner) && RT.IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
		{
			RT.Send(Owner, new __Symbol("NOTIFY"), new __Symbol("EDITED"));
		}

		if (lMarkElements && oGE != null)
		{
			if (RT.IsInstanceOfUsual(__Usual.op_Implicit(oGE.DynamicFieldData), "DYNAMICDERIVEDFIELDDATACOMMON"))
			{
				oDDFD = (Torvoza.Galtenix.Classes.DynamicDerivedFieldDataCommon)oGE.DynamicFieldData;

				// A derived field is OK when its value equals the standard value or both are
				// empty; otherwise it gets a warning and its flag number is reported.
				if (oDDFD.StdValue == oGE.Value || (RT.Empty(oDDFD.StdValue) && RT.Empty(oGE.Value)))
				{
					oGE._MarkElement(Torvoza.Galtenix.Classes.MarkType.MARK_OK);
				}
				else
				{
					oGE._MarkElement(Torvoza.Galtenix.Classes.MarkType.MARK_WARNING);
					cFlag = oGE.FlagNo;
				}
			}
			else if (oGE.HasChanged)
			{
				oGE._MarkElement(Torvoza.Galtenix.Classes.MarkType.MARK_WARNING);
				cFlag = oGE.FlagNo;
			}
			else
			{
				oGE._MarkElement(Torvoza.Galtenix.Classes.MarkType.MARK_OK);
			}

			// FLAGMARKED is sent only after a warning mark, since cFlag stays empty for OK marks.
			if (!RT.Empty((__Usual)cFlag) && !RT.Empty(Owner) && RT.IsMethod(__Usual.ToObject(Owner), "NOTIFY"))
			{
				RT.Send(Owner, new __Symbol("NOTIFY"), new __Symbol("FLAGMARKED"), cFlag);
			}
		}
	}

	/// <summary>
	/// A value change is handled only when the event and its Control are not empty.
	/// </summary>
	public override __Usual DateTimeSelectionChanged(params __Usual[] aArgs)
	{
		__Usual oDE = GetFirstArgument(aArgs);

		base.DateTimeSelectionChanged(oDE);
		if (!RT.Empty(oDE) && !RT.Empty(RT.IVarGet(__Usual.ToObject(oDE), "Control")))
		{
			this.ControlValueHasChanged(oGUIElementCollection.GetGUIElementFromControl((Control)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oDE), "Control"))));
		}
		return __Usual._NIL;
	}

	public override bool HasChanged
	{
		get { return lHasChanged; }
	}

	/// <summary>
	/// Scroll bars follow the new size only when the helper was created in DrawControls.
	/// </summary>
	public override __Usual Resize(params __Usual[] aArgs)
	{
		ResizeEvent oResizeEvent = (ResizeEvent)__Usual.ToObject(GetFirstArgument(aArgs));

		base.Resize(oResizeEvent);

		if (oScrollBarHelper != null)
		{
			oScrollBarHelper.HandleReSizeEvent(oResizeEvent);
		}

		return __Usual._NIL;
	}

	/// <summary>
	/// Writes every element with the page caption; the cast needs oWriter to be a WordWriter.
	/// </summary>
	public override bool DoExport2Word(WordListWriter oWriter, int nHeaderStyle)
	{
		WordWriter oWordWriter;

		oWordWriter = (WordWriter)oWriter;

		oWordWriter.WriteGUIElements(oGUIElementCollection.GUIElements, (string)this.Caption, oProject);
		return true;
	}

	public override __Usual VerticalScroll(params __Usual[] aArgs)
	{
		__Usual oScrollEvent = GetFirstArgument(aArgs);

		if (oScrollBarHelper != null)
		{
			oScrollBarHelper.HandleVerticalScrollEvent((ScrollEvent)__Usual.ToObject(oScrollEvent));
		}
		return base.VerticalScroll(oScrollEvent);
	}

	public override __Usual HorizontalScroll(params __Usual[] aArgs)
	{
		__Usual oScrollEvent = GetFirstArgument(aArgs);

		if (oScrollBarHelper != null)
		{
			oScrollBarHelper.HandleHorizontalScrollEvent((ScrollEvent)__Usual.ToObject(oScrollEvent));
		}
		return base.HorizontalScroll(oScrollEvent);
	}

	public override bool DrawOnlyElementsWithData
	{
		set { lDrawOnlyData = value; }
	}

	public override Dimension DrawSize
	{
		get { return oDrawSize; }
		set { oDrawSize = value; }
	}

	public override Torvoza.Galtenix.ProjectLibrary.IDynamicCacheFilter DynamicCacheFilter
	{
		set { oDynamicCacheFilter = value; }
	}

	/// <summary>
	/// For a _RIGHTSLE control the change counts only when its ValueChanged is true and an element
	/// was found; other controls are forwarded even when no element matches, and
	/// ControlValueHasChanged then skips marking.
	/// </summary>
	public override __Usual EditChange(params __Usual[] aArgs)
	{
		__Usual oCE = GetFirstArgument(aArgs);
		Control oElementControl;

		base.EditChange(oCE);

		oElementControl = (Control)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oCE), "Control"));

		if (!this.lFillingData && oElementControl != null)
		{
			GUIElement oElement;

			oElement = oGUIElementCollection.GetGUIElementFromControl(oElementControl);
			//test for instance of
			if (RT.IsInstanceOf(oElementControl, "_RIGHTSLE"))
			{
				if ((bool)oElementControl.ValueChanged)
				{
					if (oElement != null)
					{
						this.ControlValueHasChanged(oElement);
					}
				}
			}
			else
			{
				this.ControlValueHasChanged(oElement);
			}
		}
		return __Usual._NIL;
	}

	/// <summary>
	/// Stops with false if Excel cannot start or writing fails; the result is shown only on
	/// success.
	/// </summary>
	public override bool Export2Excel()
	{
		ExcelWriter oWriter;

		oWriter = new ExcelWriter();
		if (!oWriter.Start())
		{
			return false;
		}
		if (!this.DoExport2Excel(oWriter, 14))
		{
			return false;
		}
		oWriter.Show();
		return true;
	}

	public override bool DoExport2Excel(ExcelListWriter oWriter, int nHeaderStyle)
	{
		ExcelWriter oExcelWriter;
		bool lOk = false;

		// Only ExcelWrapperException is caught and shown in an error box; the method then returns
		// false.
		try
		{
			oExcelWriter = (ExcelWriter)oWriter;
			oExcelWriter.WriteGUIElements(oGUIElementCollection.GUIElements, (string)this.Caption, oProject);
			lOk = true;
		}
		catch (Torvoza.Galtenix.Library.ExcelWrapperException oError)
		{
			new ErrorBox(__Usual._NIL, oError.Message).Show();
			lOk = false;
		}

		return lOk;
	}

	public override bool Export2Word()
	{
		WordWriter oWriter;

		oWriter = new WordWriter();
		if (!oWriter.Start())
		{
			return false;
		}
		if (!this.DoExport2Word(oWriter, 0))
		{
			return false;
		}
		oWriter.Show();
		return true;
	}

	public override string FlagNo
	{
		get { return cFlagNo; }
	}

	public override GUIElementCollection GUIElementCollection
	{
		get { return oGUIElementCollection; }
	}

	public override bool IsReadOnly
	{
		get { return lIsReadOnly; }
	}

	public override __Usual ListBoxSelect(params __Usual[] aArgs)
	{
		__Usual oCE = GetFirstArgument(aArgs);

		base.ListBoxSelect(oCE);

		// Counts as an edit only when the selected control reports ValueChanged.
		if (!RT.Empty(oCE) && !RT.Empty(RT.IVarGet(__Usual.ToObject(oCE), "Control")) && (bool)RT.IVarGet(__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oCE), "Control")), "ValueChanged"))
		{
			this.ControlValueHasChanged(oGUIElementCollection.GetGUIElementFromControl((Control)__Usual.ToObject(RT.IVarGet(__Usual.ToObject(oCE), "Control"))));
		}
		return __Usual._NIL;
	}

	/// <summary>
	/// The same item without lForceReload returns true at once; before the controls are drawn, true
	/// is returned without loading; a null manager returns false.
	/// </summary>
	public override unsafe bool Load(Torvoza.Galtenix.Classes.FieldDataManager oFieldDataManager, bool lForceReload)
	{
		if (oLoadedItem != null && oFieldDataManager != null && (object)oLoadedItem == (object)oFieldDataManager.Item && !lForceReload)
		{
			return true;
		}

		if (!lControlsDrawn)
		{
			return true;
		}

		if (oFieldDataManager == null)
		{
			return false;
		}

		if (lLockWindowDuringLoad)
		{
			this.Pointer = new Pointer(5);
			W32.LockWindowUpdate(this.Handle());
		}

		oLoadedItem = oFieldDataManager.Item;
		oFDM = oFieldDataManager;
		lFillingData = true;

		// Elements are cleared first so values from the previous item do not remain where the new
		// data has none.
		oGUIElementCollection.ClearAll();
		lHasChanged = false;

		__Array aData = oFDM.Get(cFlagNo);
		// A fill mismatch is reported only when no dynamic cache filter is set.
		if (!oGUIElementCollection.LoadFromDynamicFieldData(aData))
		{
			if (oDynamicCacheFilter == null)
			{
				Lib.ErrorMsgBox("Unable to fill", "Unable to find GUI element corresponding to data", this);
			}
		}

		if (lLockWindowDuringLoad)
		{
			this.Pointer = new Pointer(6);
			W32.LockWindowUpdate(null);
		}
		lFillingData = false;
		// Cleared again after the fill, so loading alone never leaves the page marked as changed.
		lHasChanged = false;

		return true;
	}

	/// <summary>
	/// Unsaved edits are saved only if the item is not deleted and the user agrees; otherwise a
	/// forced Load discards them. The page is always allowed to close.
	/// </summary>
	public override __Usual QueryClose(params __Usual[] aArgs)
	{
		if (lHasChanged)
		{
			bool lDeleted = oFDM != null && oFDM.Item != null && oFDM.Item.IsDeleted;

			if (!lDeleted && Lib.YesNoBox(Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_CAPTION"), Torvoza.Galtenix.Language.Language.GetLang("LANG_DATA_CHANGED_DESC"), this))
			{
				this.Save();
			}
			else
			{
				this.Load(oFDM, true);
			}
		}
		return true;
	}

	public override __Usual MarkElements
	{
		set { lMarkElements = (bool)value; }
	}

	/// <summary>
	/// Before drawing or when read-only, nothing is written and true is returned.
	/// </summary>
	public override bool Save(params __Usual[] aArgs)
	{
		if (!lControlsDrawn || this.lIsReadOnly)
		{
			return true;
		}

		if (oFDM == null)
		{
			Lib.ErrorMsgBox("", "DynamicFlagWindow:Save() - unable to save using empty field data manager.", this);
			return false;
		}

		// Element values go to the manager before it saves the flag.
		oGUIElementCollection.SaveToManager(oFDM);
		bool lOk = oFDM.Save(cFlagNo);
		// Cleared only when the save succeeds.
		if (lOk)
		{
			lHasChanged = false;
		}
		return lOk;
	}

	public override void SetFirstTabControl(params __Usual[] aArgs)
	{
		if (!lNotifySelectedCon)
		{
			oGUIElementCollection.SetFirstTabControl();
		}
	}

	/// <summary>
	/// A disabled flag cache forces read-only. Before drawing only the field is set, and
	/// DrawControls applies it later.
	/// </summary>
	public override void SetReadOnly(bool lValue)
	{
		if (!oFlagCache.Enable)
		{
			lValue = true;
		}
		lIsReadOnly = lValue;
		if (lControlsDrawn)
		{
			oGUIElementCollection.SetReadOnly(lValue);
		}
	}

	/// <summary>
	/// Every button whose HyperLabel NameSym matches is shown or hidden, not only the first one.
	/// </summary>
	public override void ShowButton(__Symbol sButtonSymbol, bool lShow)
	{
		uint x;
		PushButton oPB;

		uint nrofButtons = RT.ALen(aButtons);
		x = 1;
		while (x <= nrofButtons)
		{
			oPB = (PushButton)__Usual.ToObject(aButtons.__GetElement((int)x - 1));

			if (RT.IVarGet(__Usual.ToObject(oPB.HyperLabel), "NameSym") == (__Usual)sButtonSymbol)
			{
				if (lShow)
				{
					oPB.Show();
				}
				else
				{
					oPB.Hide();
				}
			}
			++x;
		}
	}
}
