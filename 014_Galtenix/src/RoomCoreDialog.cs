/*
 * Shows and edits one room, or several selected rooms at once, in a dialog laid out in
 * side-by-side bordered groups. _DrawControls binds each control to a room property or accessor
 * method and fills the room-name, description and drawing-name fields. It also subscribes to the
 * room-preferences collection, and Destroy removes that subscription. Load, EditFocusChange and
 * ListBoxSelect refill the description list and regenerate the drawing name through
 * UpdateDescription and UpdateDrawingName, which skip work when the inputs have not changed. Save
 * asks the user whether to add unknown names, descriptions or drawing names to the project
 * preferences before calling the base save.
 */
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
using System.Collections.Specialized;
using Vo.Library;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using RT = VulcanRTFuncs.Functions;

public class RoomCoreDialog : RoomMulipleDBItemDetailDialog
{
	public RoomCoreDialog(params Vulcan.__Usual[] args) : base(args) { }

    /// <summary>
    /// Layout elements kept as fields because their controls are read back after drawing, and the
    /// room-name element also receives the default focus.
    /// </summary>
    protected GUIElement
        oGERoomName,
        oGEDescription,
        oGEDrawingName;

    /// <summary>
    /// Controls taken from the elements above once they are drawn; the event handlers compare
    /// incoming events against them.
    /// </summary>
    protected ComboBox
        oDCF_room_name,
        oDCF_description;

    protected SingleLineEdit oDCF_drawing_name;

    protected RoomManager oRoomManager;

    /// <summary>
    /// Caches for UpdateDescription and UpdateDrawingName. Each update returns early when its
    /// inputs equal these values, so setting them to "" forces the next call to recompute.
    /// </summary>
    protected string
        cCurrentNameForDescription,
        cCurrentNameForDrawingName,
        cCurrentDescriptionForDrawingName;

    /// <summary>
    /// One {zone type name, combobox element} row per zone type, filled in _DrawControls and walked
    /// in Load to set each zone's read-only state.
    /// </summary>
    protected __Array aZonesGE;

    /// <summary>
    /// The delegate attached to the preferences' CollectionChanged event, kept so Destroy can
    /// detach it and can tell whether it is attached.
    /// </summary>
    private NotifyCollectionChangedEventHandler oRoomNameAndDescriptionEventHandler;

    /// <summary>
    /// Created at the end of _DrawControls, and null before that.
    /// </summary>
    private ScrollBarHelper oScrollBarHelper;

    /// <summary>
    /// Gives the first event argument, or NIL when the array is null or empty, so the overrides can
    /// pass a single value on to the base class.
    /// </summary>
    private static __Usual FirstArgument(__Usual[] a)
    {
        return a != null && a.Length > 0 ? a[0] : __Usual._NIL;
    }

    /// <summary>
    /// Builds every group of controls in a fixed order, where each group's position depends on the
    /// bounding box of the one drawn before it. The order is an optional top strip, then names,
    /// then zones if any exist, then measures.
    /// </summary>
    public override void _DrawControls(params __Usual[] a)
    {
        // The container both becomes the dialog's oContainer and binds each element to a room
        // property through bindOnlyRead.
        GUIElementDBItemContainer oDBItemContainer = new GUIElementDBItemContainer();
        oContainer = oDBItemContainer;

        oRoomManager = (RoomManager)oProject.RoomManager;
        ZoneTopItem oZone = (ZoneTopItem)oRoomManager.GetZoneTopItem(true);

        int iMargin = 10;
        // Usable width is the canvas width minus both margins and 10 more; a canvas 800 wide gives
        // 800 - 20 - 10 = 770.
        int iWidth = (int)(RT.IVarGet(__Usual.ToObject(CanvasArea), "Width") - 2 * iMargin - 10);
        int iGroupWidth;
        int iNamesGroupAlignment;
        int iZonesGroupAlignment = 0;
        int iMeasuresGroupAlignment;
        int iNamesAlignment;
        int iZoneAlignment = 0;
        int iZoneLabelAlignment = 0;
        int iMeasuresAlignment;
        int iMeasuresLabelAlignment;
        DrawerProperties drawerProperties = new DrawerProperties();
        // With zone types present the width is split into three groups, otherwise two. With iWidth
        // 770 and a BorderPadding of 5, three groups are (770 - 20) / 3 - 10 = 240 wide and two
        // are (770 - 10) / 2 - 10 = 370 wide. The alignment constants are used as given.
        if (RT.ALen(((LevelItem)oZone).Children) > 0u)
        {
            iGroupWidth = (iWidth - 2 * iMargin) / 3 - 2 * drawerProperties.BorderPadding;
            iNamesGroupAlignment = 0x130000;
            iZonesGroupAlignment = 0x130013;
            iMeasuresGroupAlignment = 0x130023;
            iNamesAlignment = 0x130000;
            iZoneAlignment = 0x160012;
            iMeasuresAlignment = 0x130023;
            iZoneLabelAlignment = 0x160013;
            iMeasuresLabelAlignment = 0x23;
        }
        else
        {
            iGroupWidth = (iWidth - iMargin) / 2 - 2 * drawerProperties.BorderPadding;
            iNamesGroupAlignment = 0x120000;
            iMeasuresGroupAlignment = 0x120012;
            iNamesAlignment = 0x120000;
            iMeasuresAlignment = 0x120012;
            iMeasuresLabelAlignment = 0x12;
        }

        // Upper limit on the label column width in the names and measures groups; 40 more is kept
        // back beyond the element spacing.
        int iMaxColumnWidth = iGroupWidth - drawerProperties.HorizontalSpacingBetweenElements - 40;
        int iLabelWidth;
        BoundingBox oAllBox;
        drawerProperties.GroupWidth = iWidth;
        DynamicGUIDrawer oDynamicGUIDrawer = new DynamicGUIDrawer(drawerProperties);
        // The read-only placement and status strip is drawn only for a single room. With several
        // rooms, a zero-sized box at the same point stands in for it, so the names group starts at
        // the top and iTopHeight is 0.
        if (!lWithCheckBoxes)
        {
            GUIElement oGE;
            oGE = (GUIElement)__Usual.ToObject(oDBItemContainer.bindOnlyRead(new GUIElementFixedText(__Usual._NIL, new Vulcan.VO.Dimension(iWidth, 12)), new __Symbol("TEXTVALUE"), new __Symbol("LEVELSABOVEROOMTEXT")));
            oGE.OwnerAlignment = 1152;
            GUIElement oGELabel;
            oGELabel = new GUIElementFixedText(Language.GetLang("LANG_PLACEMENT") + ":", __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, 12);
            oGELabel.OwnerAlignment = 0;
            oDynamicGUIDrawer.Add(new __Array(oGELabel, oGE));
            oGE = (GUIElement)__Usual.ToObject(oDBItemContainer.bindOnlyRead(new GUIElementFixedText(__Usual._NIL, new Vulcan.VO.Dimension(iWidth, 12)), new __Symbol("TEXTVALUE"), new __Symbol("STATUSTEXT")));
            oGE.OwnerAlignment = 1152;
            oGELabel = new GUIElementFixedText(Language.GetLang("LANG_STATUS") + ":", __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, 12);
            oGELabel.OwnerAlignment = 0;
            oDynamicGUIDrawer.Add(new __Array(oGELabel, oGE));
            oAllBox = (BoundingBox)__Usual.ToObject(Draw(oDynamicGUIDrawer, new Vulcan.VO.Point(10, RT.IVarGet(__Usual.ToObject(CanvasArea), "height") - 5)));
        }
        else
        {
            oAllBox = new BoundingBox(new Vulcan.VO.Point(10, RT.IVarGet(__Usual.ToObject(CanvasArea), "height") - 5), new Vulcan.VO.Dimension(0, 0));
        }

        int iTopHeight = (int)oAllBox.Height;
        drawerProperties.DrawBorder = true;
        drawerProperties.GroupWidth = iGroupWidth;
        drawerProperties.GroupOwnerAlignment = iNamesGroupAlignment;
        drawerProperties.BorderLabel = Language.GetLang("LANG_NAMES_AND_NUMBERS");
        oDynamicGUIDrawer = new DynamicGUIDrawer(drawerProperties);
        // The room function number is shown only for a single room.
        if (!lWithCheckBoxes)
        {
            GUIElement oRoomFuncNo;
            oRoomFuncNo = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_ROOMFUNCNO_DESC"));
            oRoomFuncNo.OwnerAlignment = iNamesAlignment;
            GUIElement oRoomFuncNoLabel;
            oRoomFuncNoLabel = new GUIElementFixedText(Language.GetLang("LANG_ROOM_FUNC_NO_LONG"));
            oRoomFuncNoLabel.OwnerAlignment = 0;
            oDynamicGUIDrawer.Add(new __Array(oRoomFuncNoLabel, oDBItemContainer.bindOnlyRead(oRoomFuncNo, new __Symbol("TEXTVALUE"), new __Symbol("ROOMFUNCTIONNUMBER"))));
        }

        // When the preference is set, the name combobox is built with 5 and bound through
        // TEXTVALUE; otherwise it is built with 6 and bound through CURRENTTEXT. The description
        // combobox below follows the same pattern under its own preference.
        if (((ProjectBase)oProject).AppData.GetPreferenceValueAsLogic("disable-edit-roomnames"))
        {
            oGERoomName = new GUIElementComboBox(this.oProject.RoomPreferencesManager.RoomNames, 5, __Usual._NIL, Language.GetLang("LANG_ROOMNAME_DESC"));
            this.oGERoomName.OwnerAlignment = iNamesAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ROOMNAME") + ":", this.oGERoomName, new __Symbol("TEXTVALUE"), new __Symbol("NAME"));
        }
        else
        {
            oGERoomName = new GUIElementComboBox(this.oProject.RoomPreferencesManager.RoomNames, 6, __Usual._NIL, Language.GetLang("LANG_ROOMNAME_DESC"));
            this.oGERoomName.OwnerAlignment = iNamesAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ROOMNAME") + ":", this.oGERoomName, new __Symbol("CURRENTTEXT"), new __Symbol("NAME"));
        }

        if (((ProjectBase)oProject).AppData.GetPreferenceValueAsLogic("disable-edit-roomname-description"))
        {
            oGEDescription = new GUIElementComboBox(__Usual._NIL, 5, __Usual._NIL, Language.GetLang("LANG_ROOMDESC_DESC"));
            this.oGEDescription.OwnerAlignment = iNamesAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ROOM_DESCRIPTION") + ":", oGEDescription, new __Symbol("TEXTVALUE"), new __Symbol("DESCRIPTION"));
        }
        else
        {
            oGEDescription = new GUIElementComboBox(__Usual._NIL, 6, __Usual._NIL, Language.GetLang("LANG_ROOMDESC_DESC"));
            this.oGEDescription.OwnerAlignment = iNamesAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ROOM_DESCRIPTION") + ":", this.oGEDescription, new __Symbol("CURRENTTEXT"), new __Symbol("DESCRIPTION"));
        }

        GUIElement oGE4;
        oGE4 = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_ACTUALROOMNO_DESC"));
        oGE4.OwnerAlignment = iNamesAlignment;
        this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), oGE4, new __Symbol("TEXTVALUE"), new __Symbol("ARCITECTNUMBER"));
        oGE4 = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_USERROOMNO_DESC"));
        oGE4.OwnerAlignment = iNamesAlignment;
        this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_USERROOMNO") + ":", oGE4, new __Symbol("TEXTVALUE"), new __Symbol("USERROOMNUMBER"));
        oGE4 = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_DRAWINGNO_DESC"));
        oGE4.OwnerAlignment = iNamesAlignment;
        this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_DRAWING_NO"), oGE4, new __Symbol("TEXTVALUE"), new __Symbol("DRAWINGNUMBER"));
        oGEDrawingName = new GUIElementText(__Usual._NIL, Language.GetLang("LANG_DRAWING_NAME_DESC"));
        oGEDrawingName.OwnerAlignment = iNamesAlignment;
        this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_DRAWING_NAME"), oGEDrawingName, new __Symbol("TEXTVALUE"), new __Symbol("DRAWINGNAME"));
        __Array aNames;
        uint nLength;
        uint nPos;
        // Each row supplies the attribute name in column 0 and a read-only flag in column 1. The
        // name is trimmed and used as the label, then passed as the argument to the
        // RoomDescription accessor.
        aNames = oProject.RoomPreferencesManager.RoomDescriptionAttributeNames;
        nLength = RT.ALen(aNames);
        nPos = 1u;
        while (nPos <= nLength)
        {
            oGE4 = new GUIElementText();
            oGE4.OwnerAlignment = iNamesAlignment;
            string cLabel = RT.AllTrim(RT.AsString(aNames.__GetElement((int)(nPos - 1u), 0))) + ":";
            if ((bool)aNames.__GetElement((int)(nPos - 1u), 1))
            {
                this._AddReadOnlyControlBindMethod(oDynamicGUIDrawer, cLabel, oGE4, new __Symbol("TEXTVALUE"), "RoomDescription", aNames.__GetElement((int)(nPos - 1u), 0), 0);
            }
            else
            {
                this._AddControlBindMethod(oDynamicGUIDrawer, cLabel, oGE4, new __Symbol("TEXTVALUE"), "RoomDescription", aNames.__GetElement((int)(nPos - 1u), 0));
            }

            nPos++;
        }

        // The label column is as wide as the widest label, capped at iMaxColumnWidth.
        iLabelWidth = (int)oDynamicGUIDrawer.GetMaxLabelWidth(this);
        drawerProperties.ColumnWidth = new __Array(RT.Min(iMaxColumnWidth, iLabelWidth));
        // Drawn 10 below the top strip, starting at its left edge.
        oAllBox = (BoundingBox)__Usual.ToObject(Draw(oDynamicGUIDrawer, new Vulcan.VO.Point(oAllBox.Left, oAllBox.Bottom - 10)));
        // The element controls are read only after Draw has placed the elements.
        oDCF_room_name = (ComboBox)oGERoomName.Control;
        oDCF_description = (ComboBox)oGEDescription.Control;
        oDCF_drawing_name = (SingleLineEdit)oGEDrawingName.Control;

        // Later groups start 10 right of the previous group and share the names group's top edge.
        // iMaxHeight tracks the tallest group so the scroll area can be sized.
        int iLeft = (int)(oAllBox.Right + 10);
        int iTop = (int)oAllBox.Top;
        drawerProperties.GroupWidth = iGroupWidth;
        int iMaxHeight = (int)oAllBox.Height;
        aNames = ((LevelItem)oZone).Children;
        nLength = RT.ALen(aNames);
        if (nLength > 0u)
        {
            drawerProperties.BorderLabel = Language.GetLang("LANG_ZONES");
            drawerProperties.GroupOwnerAlignment = iZonesGroupAlignment;
            oDynamicGUIDrawer = new DynamicGUIDrawer(drawerProperties);
            aZonesGE = new __Array();
            nPos = 1u;
            while (nPos <= nLength)
            {
                ZoneType oZoneType = (ZoneType)__Usual.ToObject(aNames.__GetElement((int)(nPos - 1u)));
                // AEvalA stores each block result back into its array, so the children are cloned
                // first. This keeps the zone type's own Children unchanged while the clone becomes
                // {name, name} item pairs.
                __Array aZoneChildren = RT.AClone(((LevelItem)oZoneType).Children);
                oGE4 = new GUIElementComboBox(RT.AEvalA(aZoneChildren, new ZoneNameBlock()), 5);
                oGE4.OwnerAlignment = iZoneAlignment;
                // Each zone type gets a combobox bound through the Zone accessor with the zone
                // type's name as argument, and is recorded in aZonesGE for Load.
                this._AddControlBindMethod(oDynamicGUIDrawer, oZoneType.Name, oGE4, new __Symbol("VALUE"), "Zone", oZoneType.Name, iZoneLabelAlignment);
                RT.AAdd(aZonesGE, new __Array(oZoneType.Name, oGE4));
                nPos++;
            }

            iLabelWidth = (int)oDynamicGUIDrawer.GetMaxLabelWidth(this);
            // Zone labels may take up to two thirds of the space left after spacing. For example,
            // a group 240 wide with spacing 10 allows (230 * 2) / 3 = 153.
            drawerProperties.ColumnWidth = new __Array(RT.Min((iGroupWidth - drawerProperties.HorizontalSpacingBetweenElements) * 2 / 3, iLabelWidth));
            oAllBox = (BoundingBox)__Usual.ToObject(Draw(oDynamicGUIDrawer, new Vulcan.VO.Point(iLeft, iTop)));
            iMaxHeight = (int)RT.Max(iMaxHeight, oAllBox.Height);
        }

        // oAllBox is the zones group when one was drawn and the names group otherwise, so the
        // measures group always sits right of the last group drawn.
        iLeft = (int)(oAllBox.Right + 10);
        drawerProperties.BorderLabel = Language.GetLang("LANG_SQMS_AND_MEASURES");
        drawerProperties.GroupOwnerAlignment = iMeasuresGroupAlignment;
        drawerProperties.GroupWidth = iGroupWidth;
        oDynamicGUIDrawer = new DynamicGUIDrawer(drawerProperties);
        aNames = oProject.RoomPreferencesManager.RoomSqmAttributeNames;
        nLength = RT.ALen(aNames);
        oGE4 = new GUIElementNumeric(12, 2);
        oGE4.OwnerAlignment = iMeasuresAlignment;
        // When per-attribute area fields exist, the total programmed area is shown read-only;
        // without them it is entered directly.
        if (nLength > 0u)
        {
            this._AddReadOnlyControl(oDynamicGUIDrawer, Language.GetLang("LANG_TOTAL_PROG_SQM_LONG"), oGE4, new __Symbol("VALUE"), new __Symbol("PROGRAMMEDSQM"), iMeasuresLabelAlignment);
        }
        else
        {
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_PROG_SQM_LONG"), oGE4, new __Symbol("VALUE"), new __Symbol("PROGRAMMEDSQM"), iMeasuresLabelAlignment);
        }

        nPos = 1u;
        while (nPos <= nLength)
        {
            GUIElement oGE5;
            oGE5 = new GUIElementNumeric(12, 2);
            oGE5.OwnerAlignment = iMeasuresAlignment;
            // Column 1 of each area attribute row is both the label and the argument to the Sqm
            // accessor.
            this._AddControlBindMethod(oDynamicGUIDrawer, (string)aNames.__GetElement((int)(nPos - 1u), 1), oGE5, new __Symbol("VALUE"), "Sqm", aNames.__GetElement((int)(nPos - 1u), 1), iMeasuresLabelAlignment);
            nPos++;
        }

        oGE4 = new GUIElementNumeric(12, 2);
        oGE4.OwnerAlignment = iMeasuresAlignment;
        this._AddReadOnlyControl(oDynamicGUIDrawer, Language.GetLang("LANG_PROG_GROSS_AREA"), oGE4, new __Symbol("VALUE"), new __Symbol("PROGRAMMEDGROSSSQM"), iMeasuresLabelAlignment);
        oGE4 = new GUIElementNumeric(12, 2);
        oGE4.OwnerAlignment = iMeasuresAlignment;
        this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ACTUAL_SQM"), oGE4, new __Symbol("VALUE"), new __Symbol("ACTUALSQM"), iMeasuresLabelAlignment);
        GUIElement oGE6;
        oGE6 = new GUIElementNumeric(12, 2);
        oGE6.OwnerAlignment = iMeasuresAlignment;
        this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_TREATMENT_HEIGHT"), oGE6, new __Symbol("VALUE"), new __Symbol("TREATMENTHEIGHT"), iMeasuresLabelAlignment);
        GUIElement oGE7;
        oGE7 = new GUIElementNumeric(12, 2);
        oGE7.OwnerAlignment = iMeasuresAlignment;
        this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_CIRCUMFERENCE"), oGE7, new __Symbol("VALUE"), new __Symbol("TREATMENTCIRCUMFERENCE"), iMeasuresLabelAlignment);
        // Each measurement type row gives the label in column 0, the MeasurementValue argument in
        // column 1 and a read-only flag in column 2.
        aNames = oProject.RoomPreferencesManager.RoomMeasurementTypes;
        nLength = RT.ALen(aNames);
        nPos = 1u;
        while (nPos <= nLength)
        {
            GUIElement oGE8;
            oGE8 = new GUIElementNumeric(12, 2);
            oGE8.OwnerAlignment = iMeasuresAlignment;
            if ((bool)aNames.__GetElement((int)(nPos - 1u), 2))
            {
                this._AddReadOnlyControlBindMethod(oDynamicGUIDrawer, (string)aNames.__GetElement((int)(nPos - 1u), 0), oGE8, new __Symbol("VALUE"), "MeasurementValue", aNames.__GetElement((int)(nPos - 1u), 1), iMeasuresLabelAlignment);
            }
            else
            {
                this._AddControlBindMethod(oDynamicGUIDrawer, (string)aNames.__GetElement((int)(nPos - 1u), 0), oGE8, new __Symbol("VALUE"), "MeasurementValue", aNames.__GetElement((int)(nPos - 1u), 1), iMeasuresLabelAlignment);
            }

            nPos++;
        }

        iLabelWidth = (int)oDynamicGUIDrawer.GetMaxLabelWidth(this);
        drawerProperties.ColumnWidth = new __Array(RT.Min(iMaxColumnWidth, iLabelWidth));
        oAllBox = (BoundingBox)__Usual.ToObject(Draw(oDynamicGUIDrawer, new Vulcan.VO.Point(iLeft, iTop)));

        _PostDrawControls(aGUIElements);

        // Attached only after every control exists, because the handler refills the name and
        // description lists.
        oRoomNameAndDescriptionEventHandler = RoomNamesAndDescriptionsChanged;
        oProject.RoomPreferencesManager.CollectionChanged += oRoomNameAndDescriptionEventHandler;
        iMaxHeight = (int)RT.Max(iMaxHeight, oAllBox.Height);
        // Scroll extent is the tallest group plus the top strip plus 10; the width passed is 100
        // and only vertical scrolling is enabled.
        oScrollBarHelper = new ScrollBarHelper(this, new Vulcan.VO.Dimension(100, iMaxHeight + iTopHeight + 10));
        oScrollBarHelper.EnableScrollBars(ScrollBarHelperStyle.Vertical);
    }

    public override __Usual Dispatch(params __Usual[] a)
    {
        __Usual oResult;
        __Usual uEvent = FirstArgument(a);
        Vulcan.VO.Event oE = (Vulcan.VO.Event)__Usual.ToObject(uEvent);
        // Events with this message code also go to the scroll helper. Every event is then passed
        // to the base dispatch.
        if (!RT.Empty(uEvent) && oE.uMsg == 522u)
        {
            oScrollBarHelper.HandleMouseScrollEvent(oE);
        }

        oResult = base.Dispatch(uEvent);
        return oResult;
    }

    public override __Usual EditFocusChange(params __Usual[] a)
    {
        __Usual uEvent = FirstArgument(a);
        Vulcan.VO.EditFocusChangeEvent oEvent = (Vulcan.VO.EditFocusChangeEvent)__Usual.ToObject(uEvent);
        string cDescription = "";
        int nPos;
        string cRoomName = "";
        // The description text is captured before the base handler runs so it can be compared with
        // the text afterwards.
        if (oEvent.Control == oDCF_description)
        {
            cDescription = RT.AllTrim((string)((BaseListBox)oDCF_description).CurrentText);
        }

        base.EditFocusChange(uEvent);
        Room oRoom = (Room)this.Item;
        // Leaving the room-name field refills the description choices for the new name, without
        // temporary entries. Leaving with an empty name leaves the list as it was.
        if (!oEvent.GotFocus && oEvent.Control == oDCF_room_name)
        {
            cRoomName = RT.AllTrim((string)((BaseListBox)oDCF_room_name).CurrentText);
            if (!RT.Empty(cRoomName))
            {
                UpdateDescription(oRoom, cRoomName, false);
            }
        }

        if (!oEvent.GotFocus && (oEvent.Control == oDCF_room_name || oEvent.Control == oDCF_description))
        {
            if (oEvent.Control == oDCF_description)
            {
                string newDescription = RT.AllTrim((string)((BaseListBox)oDCF_description).CurrentText);
                // The trimmed text is compared with what was captured before base.EditFocusChange.
                // If it differs and the list contains the new text, that item is removed and the
                // earlier text is added and made current instead.
                if (oRoom != null && string.Compare(cDescription, newDescription, false) != 0)
                {
                    nPos = (int)((BaseListBox)oDCF_description).FindItem(newDescription);
                    if (nPos > 0)
                    {
                        ((ListBox)oDCF_description).DeleteItem(nPos);
                        ((ListBox)oDCF_description).AddItem(cDescription);
                        ((ListBox)oDCF_description).CurrentItem = cDescription;
                        oDCF_description.CurrentText = cDescription;
                    }
                }
            }

            // Runs whenever either field loses focus; UpdateDrawingName itself skips the work when
            // name and description are unchanged.
            UpdateDrawingName(oRoom);
        }

        return __Usual._NIL;
    }

    public override __Usual Destroy(params __Usual[] a)
    {
        // Detaches the preference subscription before the base teardown, so later preference
        // changes do not reach this dialog's controls.
        if (oRoomNameAndDescriptionEventHandler != null)
        {
            oProject.RoomPreferencesManager.CollectionChanged -= oRoomNameAndDescriptionEventHandler;
            oRoomNameAndDescriptionEventHandler = null;
        }

        __Usual oResult = base.Destroy();
        return oResult;
    }

    public override __Usual Resize(params __Usual[] a)
    {
        __Usual uEvent = FirstArgument(a);
        Vulcan.VO.ResizeEvent oResizeEvent = (Vulcan.VO.ResizeEvent)__Usual.ToObject(uEvent);
        // Both calls are guarded because the helper is null until _DrawControls runs. The view is
        // scrolled to the top before the base resize, and the helper then adjusts to the new size.
        if (oScrollBarHelper != null)
        {
            oScrollBarHelper.ScrollToTop();
        }

        base.Resize(uEvent);
        if (oScrollBarHelper != null)
        {
            oScrollBarHelper.HandleReSizeEvent(oResizeEvent);
        }

        return __Usual._NIL;
    }

    /// <summary>
    /// Runs when the project's room names or descriptions change. The current texts are captured
    /// first because both lists are then cleared: the name list is refilled from the preferences
    /// and the description list is left empty.
    /// </summary>
    private void RoomNamesAndDescriptionsChanged(object oSender, NotifyCollectionChangedEventArgs e)
    {
        string cRoomName = (string)((BaseListBox)oDCF_room_name).CurrentText;
        string cDescription = (string)((BaseListBox)oDCF_description).CurrentText;
        __Array arrRoomNames = oProject.RoomPreferencesManager.RoomNames;
        ((ListBox)oDCF_room_name).Clear();
        ((ListBox)oDCF_room_name).FillUsing(arrRoomNames);
        ((ListBox)oDCF_description).Clear();
        if (this.Item == null)
        {
            return;
        }

        // With unsaved edits, the typed values are restored over the refreshed lists. The name is
        // reselected only when it is still an exact entry in the new list.
        if (this.HasChanged)
        {
            if (!RT.Empty(cRoomName) && RT.AScanExact(arrRoomNames, cRoomName) != 0u)
            {
                ((ListBox)oDCF_room_name).CurrentItem = cRoomName;
            }

            // Clearing the cache forces UpdateDescription to refill even when the name is
            // unchanged. Passing true keeps the room's current description in the list.
            cCurrentNameForDescription = "";
            UpdateDescription((Room)this.Item, RT.AllTrim(cRoomName), true);

            if (!RT.Empty(cDescription))
            {
                // The description is restored through TextValue when description editing is
                // disabled, matching how the field is bound, and through CurrentText otherwise.
                if (((ProjectBase)oProject).AppData.GetPreferenceValueAsLogic("disable-edit-roomname-description"))
                {
                    ((ListBox)oDCF_description).TextValue = cDescription;
                }
                else
                {
                    oDCF_description.CurrentText = cDescription;
                }
            }

            // Clears both drawing-name caches so the name is regenerated against the refreshed
            // preferences.
            cCurrentNameForDrawingName = "";
            cCurrentDescriptionForDrawingName = "";
            UpdateDrawingName((Room)this.Item);
        }
        else
        {
            // Without unsaved dialog edits, the room is reread from storage unless the record
            // itself has changes, and the dialog is then force-loaded from it.
            if (!this.Item.HasChanged)
            {
                ((Room)this.Item).Load((SQLQuery)null);
            }

            Load(this.Item, true);
        }
    }

    public override __Usual VerticalScroll(params __Usual[] a)
    {
        __Usual uEvent = FirstArgument(a);
        Vulcan.VO.ScrollEvent oScrollEvent = (Vulcan.VO.ScrollEvent)__Usual.ToObject(uEvent);
        // The helper is notified before the base scroll handler runs; the horizontal handler below
        // follows the same order.
        oScrollBarHelper.HandleVerticalScrollEvent(oScrollEvent);

        __Usual oResult = base.VerticalScroll(uEvent);
        return oResult;
    }

    public override __Usual HorizontalScroll(params __Usual[] a)
    {
        __Usual uEvent = FirstArgument(a);
        Vulcan.VO.ScrollEvent oScrollEvent = (Vulcan.VO.ScrollEvent)__Usual.ToObject(uEvent);
        oScrollBarHelper.HandleHorizontalScrollEvent(oScrollEvent);

        __Usual oResult = base.HorizontalScroll(uEvent);
        return oResult;
    }

    public override void CheckRoomStatus(Room oRoom)
    {
        // Rooms become read-only when the user's RoomRights value is above 1 or when the room is
        // marked; otherwise they are editable.
        if ((int)oProject.User.RoomRights > 1)
        {
            this.SetReadOnly(true);
        }
        else if (oRoom.IsMarked)
        {
            this.SetReadOnly(true);
        }
        else
        {
            this.SetReadOnly(false);
        }
    }

    public override bool Save(params __Usual[] a)
    {
        bool lOk;
        lOk = true;
        // With no changes, Save returns true without prompting or saving.
        if (lHasChanged)
        {
            string cRoomName;
            cRoomName = RT.AllTrim((string)((BaseListBox)oDCF_room_name).CurrentText);
            // An unknown room name must be accepted into the preferences or the save is abandoned.
            // On acceptance the list is refilled and the typed name restored.
            if (!RT.Empty(cRoomName) && !oProject.RoomPreferencesManager.RoomNameExists(cRoomName))
            {
                if (Library.Functions.OkCancelBox(Language.GetLang("LANG_ROOMNAME"),
                        Language.GetLang("LANG_ADD_ROOMNAME"), this))
                {
                    oProject.RoomPreferencesManager.AddRoomName(cRoomName);
                    ((ListBox)oDCF_room_name).FillUsing(oProject.RoomPreferencesManager.RoomNames);
                    oDCF_room_name.CurrentText = cRoomName;
                }
                else
                {
                    return false;
                }
            }

            string cDescription;
            cDescription = RT.AllTrim((string)((BaseListBox)oDCF_description).CurrentText);
            // Descriptions are handled only when both name and description are non-empty.
            if (!RT.Empty(cDescription) && !RT.Empty(cRoomName))
            {
                int plValue;
                if (!oProject.RoomPreferencesManager.RoomNameDescriptionExists(cRoomName, cDescription))
                {
                    // A return of 3 abandons the save and 1 adds the description. Any other value
                    // continues without adding it, and additions already made to the preferences
                    // remain.
                    plValue = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_ROOMNAME"),
                        Language.GetLang("LANG_ADD_ROOMDESCRIPTION"), this);
                    if (plValue == 3)
                    {
                        return false;
                    }

                    if (plValue == 1)
                    {
                        oProject.RoomPreferencesManager.AddRoomDescription(cRoomName, cDescription);
                    }
                }
                else if (lWithCheckBoxes)
                {
                    int nCount = aItems.Count;
                    for (int i = 1; i <= nCount; i = checked(i + 1))
                    {
                        Room oRoom = (Room)__Usual.ToObject(aItems.__GetElement(i - 1));
                        if (string.Compare(cDescription, oRoom.Description, false) != 0)
                        {
                            oProject.RoomPreferencesManager.ReplaceRoomDescription(oRoom, cDescription);
                        }
                    }
                }
                else
                {
                    Room oRoom = (Room)this.Item;
                    if (string.Compare(cDescription, oRoom.Description, false) != 0)
                    {
                        oProject.RoomPreferencesManager.ReplaceRoomDescription(oRoom, cDescription);
                    }
                }
            }

            bool lRefreshMulti = false;
            // A typed, still-editable drawing name in single-room mode with a room name leads to a
            // prompt. A return of 3 abandons the save, and 1 stores the name for this name and
            // description pair.
            if (!lWithCheckBoxes && !RT.Empty(oDCF_drawing_name.TextValue) &&
                oDCF_drawing_name.ReadOnly == false && !RT.Empty(cRoomName) && !lWithCheckBoxes)
            {
                int yesno;
                yesno = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DRAWING_NAME") + ":",
                    Language.GetLang("LANG_ADD_DRAWING_NAME"), this);
                if (yesno == 3)
                {
                    return false;
                }

                if (yesno == 1)
                {
                    // If storing the drawing name fails, the save stops before the base save runs.
                    if (!oRoomManager.AddRoomDrawingName((string)oDCF_drawing_name.TextValue, cRoomName, cDescription))
                    {
                        return false;
                    }

                    Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"),
                        Language.GetLang("LANG_WARNING_UPDATED_DRAWING_NAME"), this);
                    oDCF_drawing_name.ReadOnly = true;
                }
            }
            else if (lWithCheckBoxes && oDCF_drawing_name.IsEditable == true)
            {
                Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"),
                    Language.GetLang("LANG_WARNING_UPDATED_DRAWING_NAME_MULTIPLE"), this);
                lRefreshMulti = true;
            }

            lOk = base.Save();
            if (!lOk)
            {
                // On a failed base save, the dialog's item is reread so the form does not keep
                // values that were not stored.
                oItem.Load((SQLQuery)null);
            }

            if (!lWithCheckBoxes)
            {
                ((Room)this.Item).MeasurementsRead = false;
                ((AbstractRoom)(Room)this.Item).DescriptionsRead = false;
                this.Load(this.Item, true);
            }
            else if (lRefreshMulti)
            {
                // Each selected room is reloaded, the owner is sent UPDATESELECTED, and the dialog
                // is refilled from the reloaded rooms.
                RT.ASend(aItems, "Load", __Usual._NIL);
                RT.Send(this.Owner, new __Symbol("NOTIFY"), new __Symbol("UPDATESELECTED"));
                LoadMultiple(aItems);
            }
        }

        return lOk;
    }

    public override __Usual ListBoxSelect(params __Usual[] a)
    {
        __Usual uEvent = FirstArgument(a);
        base.ListBoxSelect(uEvent);
        // Reacts only after the base handler marks the dialog as changed. Selecting a name refills
        // the description choices, and selecting either a name or a description updates the
        // drawing name.
        if (lHasChanged)
        {
            Room oRoom = (Room)this.Item;
            string cRoomName = "";
            cRoomName = RT.AllTrim((string)((BaseListBox)oDCF_room_name).CurrentText);
            Vulcan.VO.ControlEvent oEvent = (Vulcan.VO.ControlEvent)__Usual.ToObject(uEvent);
            if (oEvent.Control == oDCF_room_name && !RT.Empty(cRoomName))
            {
                UpdateDescription(oRoom, cRoomName, false);
            }

            if (oEvent.Control == oDCF_room_name || oEvent.Control == oDCF_description)
            {
                UpdateDrawingName(oRoom);
            }
        }

        return __Usual._NIL;
    }

    public override unsafe bool Load(DBRecord oItem, bool lForce)
    {
        // Reloading the same item is skipped unless forced. A null item goes straight to the base
        // class without touching the room-specific controls.
        if ((object)this.oItem == (object)oItem && !lForce)
        {
            return true;
        }

        if (oItem == null)
        {
            return base.Load(oItem, lForce);
        }

        Room oRoom = (Room)oItem;
        // All three caches are cleared so the description list and drawing name are rebuilt for
        // the newly loaded room. The room's own description is kept in the list even if the
        // preferences do not offer it for this name.
        cCurrentNameForDescription = "";
        cCurrentNameForDrawingName = "";
        cCurrentDescriptionForDrawingName = "";
        UpdateDescription(oRoom, oRoom.Name, true);
        if (lForce)
        {
            ((AbstractRoom)oRoom).lZonesLoaded = false;
        }

        bool lOK = base.Load(oRoom, lForce);
        CheckRoomStatus(oRoom);
        UpdateDrawingName(oRoom);
        uint nLength = RT.ALen(aZonesGE);
        uint nPos;
        nPos = 1u;
        // When the dialog is editable, each zone combobox's read-only state follows the room's
        // editable status for that zone type. Zone controls are left unchanged when the dialog is
        // already read-only.
        while (nPos <= nLength)
        {
            GUIElement oGE = (GUIElement)__Usual.ToObject(aZonesGE.__GetElement((int)(nPos - 1u), 1));
            if (!lIsReadOnly)
            {
                oGE.SetReadOnly(!oRoom.GetZoneEditableStatus((string)aZonesGE.__GetElement((int)(nPos - 1u), 0)));
            }

            nPos++;
        }

        // Cleared after every update above so the freshly loaded room starts with no pending
        // changes.
        lHasChanged = false;
        // The same message is posted to both comboboxes after loading; LoadMultiple posts it too
        // when editing is allowed.
        VulcanVOWin32APILibrary.Functions.PostMessage(oDCF_room_name.Handle(), 322u, 0u, -1);
        VulcanVOWin32APILibrary.Functions.PostMessage(oDCF_description.Handle(), 322u, 0u, -1);
        return lOK;
    }

    public override unsafe void LoadMultiple(__Array aItems)
    {
        base.LoadMultiple(aItems);
        // Applies only the rights check; unlike CheckRoomStatus, marked rooms do not force
        // read-only here.
        if ((int)oProject.User.RoomRights > 1)
        {
            this.SetReadOnly(true);
        }
        else
        {
            this.SetReadOnly(false);
            VulcanVOWin32APILibrary.Functions.PostMessage(oDCF_room_name.Handle(), 322u, 0u, -1);
            VulcanVOWin32APILibrary.Functions.PostMessage(oDCF_description.Handle(), 322u, 0u, -1);
        }
    }

    public override void UpdateDescription(Room oRoom, string cName, bool lAddTemporaryDescriptions)
    {
        // Skips the refill when the name matches the cached one. Because the cache starts as "",
        // an empty name right after a reset also skips, leaving the list as it is.
        if (cName == cCurrentNameForDescription)
        {
            return;
        }

        cCurrentNameForDescription = cName;
        __Array arrTheDescriptions;
        arrTheDescriptions = oProject.RoomPreferencesManager.PossibleDescriptions(cName);
        // AScan returns 0 when no entry equals the room's description. The missing description is
        // then appended to a clone, so the array from PossibleDescriptions is not altered; an
        // empty result is replaced by a one-entry array.
        if (lAddTemporaryDescriptions && oRoom != null && RT.AScan(arrTheDescriptions, new DescriptionMatchBlock(oRoom)) == 0u)
        {
            if (RT.Empty(arrTheDescriptions))
            {
                arrTheDescriptions = new __Array(oRoom.Description);
            }
            else
            {
                arrTheDescriptions = RT.AClone(arrTheDescriptions);
                arrTheDescriptions.Add(oRoom.Description);
            }
        }

        ((ListBox)oDCF_description).FillUsing(arrTheDescriptions);
    }

    public override void SetFocusInDefaultControl(params __Usual[] a)
    {
        oGERoomName.SetFocus();
    }

    public override void UpdateDrawingName(Room oRoom)
    {
        bool lMulti = true;
        string cFinalName = "";
        string cDescription;
        string cName;
        // Generated drawing names apply only in single-room mode; in multi-room mode this returns
        // at once.
        if (lWithCheckBoxes == lMulti)
        {
            return;
        }

        cName = RT.AllTrim((string)((BaseListBox)oDCF_room_name).CurrentText);
        cDescription = RT.AllTrim((string)((BaseListBox)oDCF_description).CurrentText);
        if (cName == cCurrentNameForDrawingName && cDescription == cCurrentDescriptionForDrawingName)
        {
            return;
        }

        cCurrentNameForDrawingName = cName;
        cCurrentDescriptionForDrawingName = cDescription;
        // A non-empty generated name is shown and locked. When none is generated, a locked field
        // is unlocked and cleared, unless the dialog is read-only. A field that is already
        // editable keeps the text the user typed.
        cFinalName = oRoomManager.GeneratedDrawingName(cName, cDescription);
        if (RT.Empty(cFinalName) == false)
        {
            oDCF_drawing_name.TextValue = cFinalName;
            oDCF_drawing_name.ReadOnly = true;
        }
        else if ((bool)oDCF_drawing_name.ReadOnly)
        {
            if (!lIsReadOnly)
            {
                oDCF_drawing_name.ReadOnly = false;
                ((Vulcan.VO.TextControl)oDCF_drawing_name).CurrentText = "";
            }
        }
    }

    /// <summary>
    /// Turns a zone into a {NAME, NAME} pair, so each combobox item shows and stores the same zone
    /// name.
    /// </summary>
    private sealed class ZoneNameBlock : Codeblock
    {
        internal ZoneNameBlock() : base(1)
        {
        }

        public override __Usual Eval(params __Usual[] a)
        {
            object oZone = __Usual.ToObject(Codeblock._BlockArg(a, 0));
            return (__Usual)new __Array(RT.IVarGet(oZone, "NAME"), RT.IVarGet(oZone, "NAME"));
        }
    }

    /// <summary>
    /// True for an array element equal to the given room's description; UpdateDescription passes it
    /// to AScan.
    /// </summary>
    private sealed class DescriptionMatchBlock : Codeblock
    {
        private readonly Room oRoom;

        internal DescriptionMatchBlock(Room oRoom) : base(1)
        {
            this.oRoom = oRoom;
        }

        public override __Usual Eval(params __Usual[] a)
        {
            return (__Usual)(Codeblock._BlockArg(a, 0) == (__Usual)oRoom.Description);
        }
    }
}
