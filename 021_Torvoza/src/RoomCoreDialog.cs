/*
 * Builds and runs a room detail dialog. _DrawControls lays out an optional read-only top strip.
 * Under it sit a bordered names group and, beside that, an optional zones group and a square-metre
 * and measurements group, each element bound to a room property or bind method. It then subscribes
 * to the room preferences manager and sets up vertical scrolling sized to the tallest group. Focus
 * changes and list selections on the room name and description combos refresh the description list
 * and the generated drawing name through two methods that cache the last inputs they handled, and
 * Load resets those caches. Save may add unknown names, descriptions and drawing names to the
 * preferences after asking the user, then delegates to the base save and reloads, and Destroy
 * removes the subscription made while drawing.
 */
using System;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using Languages;
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using VulcanRTFuncs;

/// <summary>
/// Room detail dialog on top of the base multiple-item detail dialog. The event handlers, Load and
/// Save below read the combo, edit and scroll-helper fields that only _DrawControls assigns.
/// </summary>
[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RoomCoreDialog : Vo.ProjectLibrary.RoomMulipleDBItemDetailDialog
{
	/// <summary>
	/// Forwards every argument unchanged to the base dialog; no field of this class is set here.
	/// </summary>
	public RoomCoreDialog(params __Usual[] args) : base(args) { }

    /// <summary>
    /// Element for the room name combo, kept so its native control can be fetched after drawing and
    /// so it can take default focus.
    /// </summary>
    protected Vo.ProjectLibrary.GUIElement oGERoomName;
    /// <summary>
    /// Element for the description combo; its item list starts empty and is filled later by
    /// UpdateDescription.
    /// </summary>
    protected Vo.ProjectLibrary.GUIElement oGEDescription;
    /// <summary>
    /// Element for the drawing name edit, kept so its native control can be fetched after drawing.
    /// </summary>
    protected Vo.ProjectLibrary.GUIElement oGEDrawingName;
    /// <summary>
    /// Native room name combo taken from oGERoomName after Draw; its CurrentText is what the
    /// handlers treat as the typed room name.
    /// </summary>
    protected Vulcan.VO.ComboBox oDCF_room_name;
    /// <summary>
    /// Native description combo; UpdateDescription refills its list, and the focus handler may
    /// rewrite its items and text.
    /// </summary>
    protected Vulcan.VO.ComboBox oDCF_description;
    /// <summary>
    /// Native drawing name edit; its ReadOnly state is toggled by UpdateDrawingName and Save.
    /// </summary>
    protected Vulcan.VO.SingleLineEdit oDCF_drawing_name;
    /// <summary>
    /// Room manager taken from the project in _DrawControls; it supplies the zone tree, generated
    /// drawing names and the call that stores a new drawing name.
    /// </summary>
    protected RoomManager oRoomManager;
    /// <summary>
    /// Room name the description list was last filled for. UpdateDescription returns at once when
    /// called with the same name, so callers set this to "" to force a refill.
    /// </summary>
    protected string cCurrentNameForDescription;
    /// <summary>
    /// Room name used for the last drawing name calculation. It works together with the next field
    /// as a two-part cache for UpdateDrawingName.
    /// </summary>
    protected string cCurrentNameForDrawingName;
    /// <summary>
    /// Description used for the last drawing name calculation; it is reset to "" along with the
    /// name to force a recalculation.
    /// </summary>
    protected string cCurrentDescriptionForDrawingName;
    /// <summary>
    /// Rows of {zone name, zone GUI element}, built only when the zone tree has children. Load
    /// reads column 0 to ask the room for zone editability and column 1 to set the element
    /// read-only.
    /// </summary>
    protected Vulcan.__Array aZonesGE;
    /// <summary>
    /// Delegate kept so Destroy can remove the same instance it added; null means no subscription
    /// is active.
    /// </summary>
    private NotifyCollectionChangedEventHandler oRoomNameAndDescriptionEventHandler;
    /// <summary>
    /// Created at the end of _DrawControls. Resize checks it for empty, but Dispatch and the scroll
    /// handlers call it directly.
    /// </summary>
    private Vo.ProjectLibrary.ScrollBarHelper oScrollBarHelper;
        /// <summary>
        /// Lays out all controls. The top strip is drawn first. The names group goes under it, and
        /// the optional zones group and the sqm group sit to its right, aligned to its top. Each
        /// group uses its own drawer built after oDrawerProperties is updated for it. Labels are
        /// measured before drawing, and the widest label, capped per group, becomes that group's
        /// column width. After drawing, the native controls are fetched, the preferences
        /// subscription is made and the scroll extent is set.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override void _DrawControls(params __Usual[] a)
        {
            // Zone alignments start as default because only the three-column branch assigns them.
            // They are read only in the zones block, which runs under the same condition: the zone
            // top item has children.
            __Usual uZonesGroupAlignment = default;
            __Usual uZoneLabelAlignment = default;
            __Usual uZoneAlignment = default;
            __Usual uNamesGroupAlignment;
            __Usual uSqmGroupAlignment;
            __Usual uNamesAlignment;
            __Usual uSqmAlignment;
            __Usual uSqmLabelAlignment;
            // All bindings below go through this container, which also becomes the dialog's
            // oContainer.
            Vo.ProjectLibrary.GUIElementDBItemContainer oItemContainer = new Vo.ProjectLibrary.GUIElementDBItemContainer();
            this.oContainer = oItemContainer;
            this.oRoomManager = (RoomManager)this.oProject.RoomManager;
            ZoneTopItem oZonesTopNode = this.oRoomManager.GetZoneTopItem(true);
            ZoneType oZone;
            Vulcan.__Array oZones;
            Vulcan.__Array aAttributeNames;
            uint nCount;
            Vo.ProjectLibrary.GUIElement oGE;
            Vo.ProjectLibrary.GUIElement oGELabel;
            int nFixedWidth = 10;
            // Usable width is the canvas width minus twice the fixed margin and 10 more; a canvas
            // 800 wide gives 800 - 20 - 10 = 770.
            int nCanvasWidth = (int)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "Width") - 2 * nFixedWidth - 10);
            DrawerProperties oDrawerProperties = new DrawerProperties();
            int nMaxWidthLeft;
            // With zones the canvas is split into three columns, otherwise two. Example with
            // nCanvasWidth 770 and BorderPadding 5: three columns give (770 - 20) / 3 - 10 = 240,
            // two columns give (770 - 10) / 2 - 10 = 370. The checked context makes an overflow
            // throw instead of wrapping.
            if (VulcanRTFuncs.Functions.ALen(((LevelItem)oZonesTopNode).Children) != 0)
            {
                nMaxWidthLeft = checked((nCanvasWidth - 2 * nFixedWidth) / 3 - 2 * oDrawerProperties.BorderPadding);
                // The packed alignment values are handed unchanged to OwnerAlignment and
                // GroupOwnerAlignment; each layout has its own set for the groups, elements and
                // sqm labels.
                uNamesGroupAlignment = (__Usual)(IntPtr)1245184;
                uZonesGroupAlignment = (__Usual)(IntPtr)1245203;
                uSqmGroupAlignment = (__Usual)(IntPtr)1245219;
                uNamesAlignment = (__Usual)(IntPtr)1245184;
                uZoneAlignment = (__Usual)(IntPtr)1441810;
                uSqmAlignment = (__Usual)(IntPtr)1245219;
                uZoneLabelAlignment = (__Usual)(IntPtr)1441811;
                uSqmLabelAlignment = (__Usual)(IntPtr)35;
            }
            else
            {
                nMaxWidthLeft = checked((nCanvasWidth - nFixedWidth) / 2 - 2 * oDrawerProperties.BorderPadding);
                uNamesGroupAlignment = (__Usual)(IntPtr)1179648;
                uSqmGroupAlignment = (__Usual)(IntPtr)1179666;
                uNamesAlignment = (__Usual)(IntPtr)1179648;
                uSqmAlignment = (__Usual)(IntPtr)1179666;
                uSqmLabelAlignment = (__Usual)(IntPtr)18;
            }
            int nLabelWidth;
            // Cap on the label column width for the names and sqm groups: the group width less the
            // element spacing and 40 more, e.g. 240 - 10 - 40 = 190.
            int iMaxWidthTop = checked(nMaxWidthLeft - oDrawerProperties.HorizontalSpacingBetweenElements - 40);
            // The top strip spans the whole usable width, unlike the column groups, which are
            // narrowed to nMaxWidthLeft later.
            oDrawerProperties.GroupWidth = nCanvasWidth;
            DynamicGUIDrawer oDynamicGUIDrawer = new DynamicGUIDrawer(new Vulcan.__Usual[] {__Usual.op_Implicit(oDrawerProperties)});
            Vulcan.VO.BoundingBox oBoundingBox;
            // Only single-item mode shows the read-only placement and status lines. Each is a
            // fixed text bound through bindOnlyRead, and the bound element it returns is the one
            // aligned and added beside its label.
            if (!this.lWithCheckBoxes)
            {
                oGE = (Vo.ProjectLibrary.GUIElement)__Usual.ToObject(oItemContainer.bindOnlyRead(new __Usual[] {Vulcan.__Usual.op_Implicit(new Vo.ProjectLibrary.GUIElementFixedText(new __Usual[] {__Usual._NIL, new Vulcan.VO.Dimension(new __Usual[] {nCanvasWidth, 12})})), new __Symbol("TEXTVALUE"), new __Symbol("LEVELSABOVEROOMTEXT")}));
                oGE.OwnerAlignment = (__Usual)1152u;
                oGELabel = new Vo.ProjectLibrary.GUIElementFixedText(new __Usual[] {Language.GetLang("LANG_PLACEMENT")+":", __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, 12});
                oGELabel.OwnerAlignment = (__Usual)0;
                oDynamicGUIDrawer.Add(new __Usual[] {(__Usual)new Vulcan.__Array(new __Usual[] {Vulcan.__Usual.op_Implicit(oGELabel), Vulcan.__Usual.op_Implicit(oGE)})});
                oGE = (Vo.ProjectLibrary.GUIElement)__Usual.ToObject(oItemContainer.bindOnlyRead(new __Usual[] {Vulcan.__Usual.op_Implicit(new Vo.ProjectLibrary.GUIElementFixedText(new __Usual[] {__Usual._NIL, new Vulcan.VO.Dimension(new __Usual[] {nCanvasWidth, 12})})), new __Symbol("TEXTVALUE"), new __Symbol("STATUSTEXT")}));
                oGE.OwnerAlignment = (__Usual)1152u;
                oGELabel = new Vo.ProjectLibrary.GUIElementFixedText(new __Usual[] {Language.GetLang("LANG_STATUS")+":", __Usual._NIL, __Usual._NIL, __Usual._NIL, __Usual._NIL, 12});
                oGELabel.OwnerAlignment = (__Usual)0;
                oDynamicGUIDrawer.Add(new __Usual[] {(__Usual)new Vulcan.__Array(new __Usual[] {Vulcan.__Usual.op_Implicit(oGELabel), Vulcan.__Usual.op_Implicit(oGE)})});
                // Draws the strip at x 10, 5 above the canvas height. The returned box gives the
                // names group its starting point and the strip's height for the scroll extent.
                oBoundingBox = (Vulcan.VO.BoundingBox)__Usual.ToObject(this.Draw(new __Usual[] {Vulcan.__Usual.op_Implicit(oDynamicGUIDrawer), new Vulcan.VO.Point(new __Usual[] {10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "height")-5})}));
            }
            else
            {
                // In checkbox mode nothing is drawn, but a zero-size box at the same point keeps
                // the layout code below uniform and makes iMinHeight 0.
                oBoundingBox = new Vulcan.VO.BoundingBox(new __Usual[] {new Vulcan.VO.Point(new __Usual[] {10, VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(this.CanvasArea), "height")-5}), new Vulcan.VO.Dimension(new __Usual[] {0, 0})});
            }
            // Height of the top strip; it is added to the scroll extent at the end.
            int iMinHeight = (int)oBoundingBox.Height;
            // The names group is bordered, has the column width, and uses the names group
            // alignment and label.
            oDrawerProperties.DrawBorder = true;
            oDrawerProperties.GroupWidth = nMaxWidthLeft;
            oDrawerProperties.GroupOwnerAlignment = uNamesGroupAlignment;
            oDrawerProperties.BorderLabel = Language.GetLang("LANG_NAMES_AND_NUMBERS");
            oDynamicGUIDrawer = new DynamicGUIDrawer(new Vulcan.__Usual[] {__Usual.op_Implicit(oDrawerProperties)});
            // The room function number row exists only in single-item mode and is read-only.
            if (!this.lWithCheckBoxes)
            {
                oGE = new Vo.ProjectLibrary.GUIElementText(new __Usual[] {__Usual._NIL, Language.GetLang("LANG_ROOMFUNCNO_DESC")});
                oGE.OwnerAlignment = uNamesAlignment;
                oGELabel = new Vo.ProjectLibrary.GUIElementFixedText(new __Usual[] {Language.GetLang("LANG_ROOM_FUNC_NO_LONG")});
                oGELabel.OwnerAlignment = (__Usual)0;
                oDynamicGUIDrawer.Add(new __Usual[] {(__Usual)new Vulcan.__Array(new __Usual[] {Vulcan.__Usual.op_Implicit(oGELabel), oItemContainer.bindOnlyRead(new __Usual[] {Vulcan.__Usual.op_Implicit(oGE), new __Symbol("TEXTVALUE"), new __Symbol("ROOMFUNCTIONNUMBER")})})});
            }
            // With the preference set, the name combo gets style argument 5 and binds through
            // TEXTVALUE; otherwise it gets 6 and binds through CURRENTTEXT. Both variants fill the
            // list from the preference room names.
            if (((ProjectBase)this.oProject).AppData.GetPreferenceValueAsLogic("disable-edit-roomnames"))
            {
                this.oGERoomName = new Vo.ProjectLibrary.GUIElementComboBox(new __Usual[] {this.oProject.RoomPreferencesManager.RoomNames, 5, __Usual._NIL, Language.GetLang("LANG_ROOMNAME_DESC")});
                this.oGERoomName.OwnerAlignment = uNamesAlignment;
                this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ROOMNAME")+":", this.oGERoomName, new __Symbol("TEXTVALUE"), new __Symbol("NAME"));
            }
            else
            {
                this.oGERoomName = new Vo.ProjectLibrary.GUIElementComboBox(new __Usual[] {this.oProject.RoomPreferencesManager.RoomNames, 6, __Usual._NIL, Language.GetLang("LANG_ROOMNAME_DESC")});
                this.oGERoomName.OwnerAlignment = uNamesAlignment;
                this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ROOMNAME")+":", this.oGERoomName, new __Symbol("CURRENTTEXT"), new __Symbol("NAME"));
            }
            // The description combo follows the same preference pattern with its own key. It gets
            // no initial item list because UpdateDescription fills it per room name.
            if (((ProjectBase)this.oProject).AppData.GetPreferenceValueAsLogic("disable-edit-roomname-description"))
            {
                this.oGEDescription = new Vo.ProjectLibrary.GUIElementComboBox(new __Usual[] {__Usual._NIL, 5, __Usual._NIL, Language.GetLang("LANG_ROOMDESC_DESC")});
                this.oGEDescription.OwnerAlignment = uNamesAlignment;
                this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ROOM_DESCRIPTION")+":", this.oGEDescription, new __Symbol("TEXTVALUE"), new __Symbol("DESCRIPTION"));
            }
            else
            {
                this.oGEDescription = new Vo.ProjectLibrary.GUIElementComboBox(new __Usual[] {__Usual._NIL, 6, __Usual._NIL, Language.GetLang("LANG_ROOMDESC_DESC")});
                this.oGEDescription.OwnerAlignment = uNamesAlignment;
                this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ROOM_DESCRIPTION")+":", this.oGEDescription, new __Symbol("CURRENTTEXT"), new __Symbol("DESCRIPTION"));
            }
            // Fixed rows for the actual room number, user room number, drawing number and drawing
            // name; the drawing name element is kept in a field for later.
            oGE = new Vo.ProjectLibrary.GUIElementText(new __Usual[] {__Usual._NIL, Language.GetLang("LANG_ACTUALROOMNO_DESC")});
            oGE.OwnerAlignment = uNamesAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ACTUAL_ROOMNUMBER_SHORT"), oGE, new __Symbol("TEXTVALUE"), new __Symbol("ARCITECTNUMBER"));
            oGE = new Vo.ProjectLibrary.GUIElementText(new __Usual[] {__Usual._NIL, Language.GetLang("LANG_USERROOMNO_DESC")});
            oGE.OwnerAlignment = uNamesAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_USERROOMNO")+":", oGE, new __Symbol("TEXTVALUE"), new __Symbol("USERROOMNUMBER"));
            oGE = new Vo.ProjectLibrary.GUIElementText(new __Usual[] {__Usual._NIL, Language.GetLang("LANG_DRAWINGNO_DESC")});
            oGE.OwnerAlignment = uNamesAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_DRAWING_NO"), oGE, new __Symbol("TEXTVALUE"), new __Symbol("DRAWINGNUMBER"));
            this.oGEDrawingName = new Vo.ProjectLibrary.GUIElementText(new __Usual[] {__Usual._NIL, Language.GetLang("LANG_DRAWING_NAME_DESC")});
            this.oGEDrawingName.OwnerAlignment = uNamesAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_DRAWING_NAME"), this.oGEDrawingName, new __Symbol("TEXTVALUE"), new __Symbol("DRAWINGNAME"));
            // Description attribute rows hold the name in column 0 and a logic flag in column 1. A
            // true flag makes a read-only row. Each row binds through the RoomDescription method,
            // keyed by the untrimmed name, while its label is the trimmed name plus a colon.
            aAttributeNames = this.oProject.RoomPreferencesManager.RoomDescriptionAttributeNames;
            nCount = VulcanRTFuncs.Functions.ALen(aAttributeNames);
            for (uint nIndex = 1u; nIndex <= nCount; nIndex++)
            {
                // __GetElement takes 0-based indices, so the 1-based loop counter is shifted down
                // by one; the same pattern repeats in every loop here.
                int nRow = (int)nIndex - 1;
                oGE = new Vo.ProjectLibrary.GUIElementText(new __Usual[0]);
                oGE.OwnerAlignment = uNamesAlignment;
                if ((bool)aAttributeNames.__GetElement(new int[] {nRow, 1}))
                {
                    this._AddReadOnlyControlBindMethod(oDynamicGUIDrawer, VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(aAttributeNames.__GetElement(new int[] {nRow, 0})))+":", oGE, new __Symbol("TEXTVALUE"), "RoomDescription", aAttributeNames.__GetElement(new int[] {nRow, 0}), (__Usual)0);
                }
                else
                {
                    this._AddControlBindMethod(oDynamicGUIDrawer, VulcanRTFuncs.Functions.AllTrim(VulcanRTFuncs.Functions.AsString(aAttributeNames.__GetElement(new int[] {nRow, 0})))+":", oGE, new __Symbol("TEXTVALUE"), "RoomDescription", aAttributeNames.__GetElement(new int[] {nRow, 0}));
                }
            }
            // Column width is the smaller of the cap and the widest label; with cap 190 and widest
            // label 150 the column is 150 wide.
            nLabelWidth = checked((int)oDynamicGUIDrawer.GetMaxLabelWidth(this));
            oDrawerProperties.ColumnWidth = new Vulcan.__Array(new Vulcan.__Usual[] {VulcanRTFuncs.Functions.Min(iMaxWidthTop, nLabelWidth)});
            // The names group starts at the strip's left edge, 10 below the strip's bottom.
            oBoundingBox = (Vulcan.VO.BoundingBox)__Usual.ToObject(this.Draw(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit(oDynamicGUIDrawer), new Vulcan.VO.Point(new __Usual[] {oBoundingBox.Left, oBoundingBox.Bottom-10})}));
            // Native controls exist only after Draw, so they are fetched here and not when the
            // elements are created.
            this.oDCF_room_name = (Vulcan.VO.ComboBox)this.oGERoomName.Control;
            this.oDCF_description = (Vulcan.VO.ComboBox)this.oGEDescription.Control;
            this.oDCF_drawing_name = (Vulcan.VO.SingleLineEdit)this.oGEDrawingName.Control;
            // The second column starts 10 to the right of the names group and is aligned with its
            // top.
            int nLeftColumn2PromptX = (int)(oBoundingBox.Right+10);
            int nColumn2PromptY = (int)oBoundingBox.Top;
            oDrawerProperties.GroupWidth = nMaxWidthLeft;
            // Tracks the tallest group drawn so far for the scroll extent.
            int nBBoxMaxHight = (int)oBoundingBox.Height;
            oZones = ((LevelItem)oZonesTopNode).Children;
            nCount = VulcanRTFuncs.Functions.ALen(oZones);
            // A zones group is drawn only when the zone top item has children, matching the
            // three-column layout choice above.
            if (nCount!=0)
            {
                oDrawerProperties.BorderLabel = Language.GetLang("LANG_ZONES");
                oDrawerProperties.GroupOwnerAlignment = uZonesGroupAlignment;
                oDynamicGUIDrawer = new DynamicGUIDrawer(new Vulcan.__Usual[] {__Usual.op_Implicit(oDrawerProperties)});
                this.aZonesGE = new Vulcan.__Array(new __Usual[0]);
                for (uint nIndex = 1u; nIndex <= nCount; nIndex++)
                {
                    oZone = (ZoneType)__Usual.ToObject(oZones.__GetElement((int)nIndex - 1));
                    // AEvalA writes each block result back into the array it is given, so the
                    // children are cloned first to leave the zone's own Children array unchanged.
                    Vulcan.__Array oZoneChildren = VulcanRTFuncs.Functions.AClone(((LevelItem)oZone).Children);
                    // Each child becomes a {NAME, NAME} pair, so every combo item shows and stores
                    // the same zone child name.
                    oGE = new Vo.ProjectLibrary.GUIElementComboBox(new __Usual[] {(__Usual)VulcanRTFuncs.Functions.AEvalA(oZoneChildren, new ZoneNamePairBlock()), 5});
                    oGE.OwnerAlignment = uZoneAlignment;
                    // The row label is the zone name, and the row binds through the Zone method
                    // keyed by that name. The name and element are recorded in aZonesGE so Load
                    // can later set editability per zone.
                    this._AddControlBindMethod(oDynamicGUIDrawer, ((DBRecord)oZone).Name, oGE, new __Symbol("VALUE"), "Zone", (__Usual)((DBRecord)oZone).Name, uZoneLabelAlignment);
                    VulcanRTFuncs.Functions.AAdd(this.aZonesGE, (__Usual)new Vulcan.__Array(new __Usual[] {((DBRecord)oZone).Name, Vulcan.__Usual.op_Implicit(oGE)}));
                }
                nLabelWidth = checked((int)oDynamicGUIDrawer.GetMaxLabelWidth(this));
                // The zone label column is capped at two thirds of the group width less spacing;
                // with width 240 and spacing 10 the cap is (230 * 2) / 3 = 153.
                oDrawerProperties.ColumnWidth = new Vulcan.__Array(new Vulcan.__Usual[] {VulcanRTFuncs.Functions.Min(checked((nMaxWidthLeft-oDrawerProperties.HorizontalSpacingBetweenElements)*2)/3, nLabelWidth)});
                oBoundingBox = (Vulcan.VO.BoundingBox)__Usual.ToObject(this.Draw(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit(oDynamicGUIDrawer), new Vulcan.VO.Point(new __Usual[] {nLeftColumn2PromptX, nColumn2PromptY})}));
                nBBoxMaxHight = (int)VulcanRTFuncs.Functions.Max(nBBoxMaxHight, oBoundingBox.Height);
            }
            // The sqm group goes 10 to the right of the last drawn group: the zones group if it
            // was drawn, otherwise the names group.
            nLeftColumn2PromptX = (int)(oBoundingBox.Right+10);
            oDrawerProperties.BorderLabel = Language.GetLang("LANG_SQMS_AND_MEASURES");
            oDrawerProperties.GroupOwnerAlignment = uSqmGroupAlignment;
            oDrawerProperties.GroupWidth = nMaxWidthLeft;
            oDynamicGUIDrawer = new DynamicGUIDrawer(new Vulcan.__Usual[] {__Usual.op_Implicit(oDrawerProperties)});
            aAttributeNames = this.oProject.RoomPreferencesManager.RoomSqmAttributeNames;
            nCount = VulcanRTFuncs.Functions.ALen(aAttributeNames);
            oGE = new Vo.ProjectLibrary.GUIElementNumeric(new __Usual[] {12, 2});
            oGE.OwnerAlignment = uSqmAlignment;
            // When per-attribute sqm rows exist, programmed sqm is shown read-only as a total;
            // without them it is directly editable.
            if (nCount!=0)
            {
                this._AddReadOnlyControl(oDynamicGUIDrawer, Language.GetLang("LANG_TOTAL_PROG_SQM_LONG"), oGE, new __Symbol("VALUE"), new __Symbol("PROGRAMMEDSQM"), uSqmLabelAlignment);
            }
            else
            {
                this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_PROG_SQM_LONG"), oGE, new __Symbol("VALUE"), new __Symbol("PROGRAMMEDSQM"), uSqmLabelAlignment);
            }
            for (uint nIndex = 1u; nIndex <= nCount; nIndex++)
            {
                int nRow = (int)nIndex - 1;
                oGE = new Vo.ProjectLibrary.GUIElementNumeric(new __Usual[] {12, 2});
                oGE.OwnerAlignment = uSqmAlignment;
                // Sqm attribute rows use column 1 both as the label and as the key for the Sqm
                // bind method.
                this._AddControlBindMethod(oDynamicGUIDrawer, (string)aAttributeNames.__GetElement(new int[] {nRow, 1}), oGE, new __Symbol("VALUE"), "Sqm", aAttributeNames.__GetElement(new int[] {nRow, 1}), uSqmLabelAlignment);
            }
            oGE = new Vo.ProjectLibrary.GUIElementNumeric(new __Usual[] {12, 2});
            oGE.OwnerAlignment = uSqmAlignment;
            this._AddReadOnlyControl(oDynamicGUIDrawer, Language.GetLang("LANG_PROG_GROSS_AREA"), oGE, new __Symbol("VALUE"), new __Symbol("PROGRAMMEDGROSSSQM"), uSqmLabelAlignment);
            oGE = new Vo.ProjectLibrary.GUIElementNumeric(new __Usual[] {12, 2});
            oGE.OwnerAlignment = uSqmAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_ACTUAL_SQM"), oGE, new __Symbol("VALUE"), new __Symbol("ACTUALSQM"), uSqmLabelAlignment);
            oGE = new Vo.ProjectLibrary.GUIElementNumeric(new __Usual[] {12, 2});
            oGE.OwnerAlignment = uSqmAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_TREATMENT_HEIGHT"), oGE, new __Symbol("VALUE"), new __Symbol("TREATMENTHEIGHT"), uSqmLabelAlignment);
            oGE = new Vo.ProjectLibrary.GUIElementNumeric(new __Usual[] {12, 2});
            oGE.OwnerAlignment = uSqmAlignment;
            this._AddControl(oDynamicGUIDrawer, Language.GetLang("LANG_CIRCUMFERENCE"), oGE, new __Symbol("VALUE"), new __Symbol("TREATMENTCIRCUMFERENCE"), uSqmLabelAlignment);
            // Measurement rows hold the label in column 0, the bind key in column 1 and a logic
            // read-only flag in column 2, all bound through MeasurementValue.
            aAttributeNames = this.oProject.RoomPreferencesManager.RoomMeasurementTypes;
            nCount = VulcanRTFuncs.Functions.ALen(aAttributeNames);
            for (uint nIndex = 1u; nIndex <= nCount; nIndex++)
            {
                int nRow = (int)nIndex - 1;
                oGE = new Vo.ProjectLibrary.GUIElementNumeric(new __Usual[] {12, 2});
                oGE.OwnerAlignment = uSqmAlignment;
                if ((bool)aAttributeNames.__GetElement(new int[] {nRow, 2}))
                {
                    this._AddReadOnlyControlBindMethod(oDynamicGUIDrawer, (string)aAttributeNames.__GetElement(new int[] {nRow, 0}), oGE, new __Symbol("VALUE"), "MeasurementValue", aAttributeNames.__GetElement(new int[] {nRow, 1}), uSqmLabelAlignment);
                }
                else
                {
                    this._AddControlBindMethod(oDynamicGUIDrawer, (string)aAttributeNames.__GetElement(new int[] {nRow, 0}), oGE, new __Symbol("VALUE"), "MeasurementValue", aAttributeNames.__GetElement(new int[] {nRow, 1}), uSqmLabelAlignment);
                }
            }
            nLabelWidth = checked((int)oDynamicGUIDrawer.GetMaxLabelWidth(this));
            oDrawerProperties.ColumnWidth = new Vulcan.__Array(new Vulcan.__Usual[] {VulcanRTFuncs.Functions.Min(iMaxWidthTop, nLabelWidth)});
            oBoundingBox = (Vulcan.VO.BoundingBox)__Usual.ToObject(this.Draw(new Vulcan.__Usual[] {Vulcan.__Usual.op_Implicit(oDynamicGUIDrawer), new Vulcan.VO.Point(new __Usual[] {nLeftColumn2PromptX, nColumn2PromptY})}));
            // Post-draw processing receives the inherited aGUIElements collection.
            this._PostDrawControls(aGUIElements);
            // The subscription is made only after all combos exist, because the handler reads and
            // refills them.
            this.oRoomNameAndDescriptionEventHandler = new NotifyCollectionChangedEventHandler(RoomNamesAndDescriptionsChanged);
            this.oProject.RoomPreferencesManager.CollectionChanged += this.oRoomNameAndDescriptionEventHandler;
            nBBoxMaxHight = (int)VulcanRTFuncs.Functions.Max(nBBoxMaxHight, oBoundingBox.Height);
            // Scroll extent height is the tallest group plus the top strip plus 10, e.g. 300 + 40
            // + 10 = 350; the width is fixed at 100 and only vertical scrolling is enabled.
            this.oScrollBarHelper = new Vo.ProjectLibrary.ScrollBarHelper(this, new Vulcan.VO.Dimension(new __Usual[] {100, checked(nBBoxMaxHight+iMinHeight+10)}));
            this.oScrollBarHelper.EnableScrollBars(Vo.ProjectLibrary.ScrollBarHelperStyle.Vertical);
        }
        /// <summary>
        /// Events whose message number is 522 go to the scroll helper's mouse-scroll handler first.
        /// Every event, including that one, is then passed to the base Dispatch, whose result is
        /// returned.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oE" })]
        public override __Usual Dispatch(params __Usual[] a)
        {
            __Usual uResult;
            __Usual oEvent = default;
            if (a!=null && a.Length>0)
            {
                oEvent = a[0];
            }
            Vulcan.VO.Event oVoEvent = (Vulcan.VO.Event)__Usual.ToObject(oEvent);
            if (!(VulcanRTFuncs.Functions.Empty(oVoEvent))&&oVoEvent.uMsg==522u)
            {
                this.oScrollBarHelper.HandleMouseScrollEvent(oVoEvent);
            }
            uResult = base.Dispatch(new Vulcan.__Usual[] {oVoEvent});
            return uResult;
        }
        /// <summary>
        /// Handles focus changes on the combos. The description text is captured before the base
        /// handler runs so the old and new values can be compared afterwards. When the name combo
        /// loses focus with text in it, the description list is refilled for that name. When either
        /// combo loses focus, the drawing name is recomputed. NIL is returned whatever the base
        /// returns.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oEFCE" })]
        public override __Usual EditFocusChange(params __Usual[] a)
        {
            __Usual uResult;
            __Usual oEFCE = default;
            if (a!=null && a.Length>0)
            {
                oEFCE = a[0];
            }
            string sOldDescription = "";
            string sNewDescription = "";
            int iIndex;
            // sOldDescription is filled only for the description combo; it stays "" otherwise but
            // is read only in that same case.
            if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEFCE), "Control")==this.oDCF_description)
            {
                sOldDescription = VulcanRTFuncs.Functions.AllTrim((string)((Vulcan.VO.BaseListBox)this.oDCF_description).CurrentText);
            }
            base.EditFocusChange(new Vulcan.__Usual[] {oEFCE});
            Room oRoom = (Room)this.Item;
            if (!VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEFCE), "GotFocus")&&VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEFCE), "Control")==this.oDCF_room_name)
            {
                string sRoomName = VulcanRTFuncs.Functions.AllTrim((string)((Vulcan.VO.BaseListBox)this.oDCF_room_name).CurrentText);
                if (!(VulcanRTFuncs.Functions.Empty(sRoomName)))
                {
                    this.UpdateDescription(oRoom, sRoomName, false);
                }
            }
            // Both branches below act only on losing focus, never on gaining it.
            if (!VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEFCE), "GotFocus")&&(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEFCE), "Control")==this.oDCF_room_name||VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEFCE), "Control")==this.oDCF_description))
            {
                if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEFCE), "Control")==this.oDCF_description)
                {
                    sNewDescription = VulcanRTFuncs.Functions.AllTrim((string)((Vulcan.VO.BaseListBox)this.oDCF_description).CurrentText);
                    // If a room is loaded and the trimmed description text changed while focused,
                    // and the new text is found in the list at a positive index, that entry is
                    // deleted, the previous description is appended and selected, and the combo
                    // text is set back to the previous description.
                    if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))&&string.Compare(sOldDescription, sNewDescription, false)!=0)
                    {
                        iIndex = (int)((Vulcan.VO.BaseListBox)this.oDCF_description).FindItem(new Vulcan.__Usual[] {sNewDescription});
                        if (iIndex>0)
                        {
                            ((Vulcan.VO.ListBox)this.oDCF_description).DeleteItem(new Vulcan.__Usual[] {iIndex});
                            ((Vulcan.VO.ListBox)this.oDCF_description).AddItem(new Vulcan.__Usual[] {sOldDescription});
                            ((Vulcan.VO.ListBox)this.oDCF_description).CurrentItemNo = (int)((Vulcan.VO.BaseListBox)this.oDCF_description).FindItem(new Vulcan.__Usual[] {sOldDescription});
                            this.oDCF_description.CurrentText = (__Usual)sOldDescription;
                        }
                    }
                }
                this.UpdateDrawingName(oRoom);
            }
            uResult = __Usual._NIL;
            return uResult;
        }
        /// <summary>
        /// Removes the preferences subscription before the base teardown. The handler is then
        /// nulled, so a second call skips the removal.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override __Usual Destroy(params __Usual[] a)
        {
            if (this.oRoomNameAndDescriptionEventHandler!=null)
            {
                this.oProject.RoomPreferencesManager.CollectionChanged -= this.oRoomNameAndDescriptionEventHandler;
                this.oRoomNameAndDescriptionEventHandler = null;
            }
            return base.Destroy(new __Usual[0]);
        }
        /// <summary>
        /// The scroll position is reset to the top before the base resize, and the helper then
        /// adapts to the new size. Both steps are skipped if the helper has not been created yet.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oResizeEvent" })]
        public override __Usual Resize(params __Usual[] a)
        {
            __Usual uResult;
            __Usual oResizeEvent = default;
            if (a!=null && a.Length>0)
            {
                oResizeEvent = a[0];
            }
            Vulcan.VO.ResizeEvent oResizeEvent1 = (Vulcan.VO.ResizeEvent)__Usual.ToObject(oResizeEvent);
            if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oScrollBarHelper))))
            {
                this.oScrollBarHelper.ScrollToTop();
            }
            base.Resize(new Vulcan.__Usual[] {oResizeEvent1});
            if (!(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(this.oScrollBarHelper))))
            {
                this.oScrollBarHelper.HandleReSizeEvent(oResizeEvent1);
            }
            uResult = __Usual._NIL;
            return uResult;
        }
        /// <summary>
        /// Runs when the preferences collection changes. The current name and description texts are
        /// read before the combos are cleared and the name list is refilled. With no item loaded,
        /// nothing more is done. With unsaved changes, the user's name and description are put back
        /// and the dependent lists are recomputed. Otherwise the room is reloaded from storage if
        /// the item itself is unchanged, and the dialog reloads it by force.
        /// </summary>
        private void RoomNamesAndDescriptionsChanged(object oSender, NotifyCollectionChangedEventArgs e)
        {
            string sRoomName = (string)((Vulcan.VO.BaseListBox)this.oDCF_room_name).CurrentText;
            string sDescription = (string)((Vulcan.VO.BaseListBox)this.oDCF_description).CurrentText;
            Vulcan.__Array aRoomNames = this.oProject.RoomPreferencesManager.RoomNames;
            ((Vulcan.VO.ListBox)this.oDCF_room_name).Clear(new Vulcan.__Usual[0]);
            ((Vulcan.VO.ListBox)this.oDCF_room_name).FillUsing(new Vulcan.__Usual[] {aRoomNames});
            ((Vulcan.VO.ListBox)this.oDCF_description).Clear(new Vulcan.__Usual[0]);
            if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit(this.Item)))
            {
            }
            else if (this.HasChanged)
            {
                if (!(VulcanRTFuncs.Functions.Empty(sRoomName)))
                {
                    // The name is selected again only if it still exists exactly in the new list;
                    // otherwise the combo keeps no selection.
                    if (VulcanRTFuncs.Functions.AScanExact(new Vulcan.__Usual[] {aRoomNames, sRoomName})!=0u)
                    {
                        ((Vulcan.VO.ListBox)this.oDCF_room_name).CurrentItemNo = (int)((Vulcan.VO.BaseListBox)this.oDCF_room_name).FindItem(new Vulcan.__Usual[] {sRoomName});
                    }
                }
                // The cache is cleared because the description list was just emptied, so
                // UpdateDescription must refill it even for the same name.
                this.cCurrentNameForDescription = "";
                this.UpdateDescription((Room)this.Item, VulcanRTFuncs.Functions.AllTrim(sRoomName), true);
                if (!(VulcanRTFuncs.Functions.Empty(sDescription)))
                {
                    // The description is written back through TextValue or CurrentText depending
                    // on the same preference that chose the combo's binding in _DrawControls.
                    if (((ProjectBase)this.oProject).AppData.GetPreferenceValueAsLogic("disable-edit-roomname-description"))
                    {
                        ((Vulcan.VO.ListBox)this.oDCF_description).TextValue = (__Usual)sDescription;
                    }
                    else
                    {
                        this.oDCF_description.CurrentText = (__Usual)sDescription;
                    }
                }
                // Clearing both drawing caches forces UpdateDrawingName to recompute from the
                // restored texts.
                this.cCurrentNameForDrawingName = "";
                this.cCurrentDescriptionForDrawingName = "";
                this.UpdateDrawingName((Room)this.Item);
            }
            else
            {
                if (!this.Item.HasChanged)
                {
                    ((Room)this.Item).Load((Vo.Library.SQLQuery)null);
                }
                this.Load(this.Item, true);
            }
        }
        /// <summary>
        /// The helper handles the scroll first, then the base receives the original event value,
        /// and its result is returned.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oScrollEvent" })]
        public override __Usual VerticalScroll(params __Usual[] a)
        {
            __Usual uResult;
            __Usual oScrollEvent = default;
            if (a!=null && a.Length>0)
            {
                oScrollEvent = a[0];
            }
            Vulcan.VO.ScrollEvent oScrollEvent1 = (Vulcan.VO.ScrollEvent)__Usual.ToObject(oScrollEvent);
            this.oScrollBarHelper.HandleVerticalScrollEvent(oScrollEvent1);
            uResult = base.VerticalScroll(new Vulcan.__Usual[] {oScrollEvent});
            return uResult;
        }
        /// <summary>
        /// Same order as vertical scrolling: helper first, then the base with the original event.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oScrollEvent" })]
        public override __Usual HorizontalScroll(params __Usual[] a)
        {
            __Usual uResult;
            __Usual oScrollEvent = default;
            if (a!=null && a.Length>0)
            {
                oScrollEvent = a[0];
            }
            Vulcan.VO.ScrollEvent oScrollEvent1 = (Vulcan.VO.ScrollEvent)__Usual.ToObject(oScrollEvent);
            this.oScrollBarHelper.HandleHorizontalScrollEvent(oScrollEvent1);
            uResult = base.HorizontalScroll(new Vulcan.__Usual[] {oScrollEvent});
            return uResult;
        }
        /// <summary>
        /// The dialog is read-only when the user's room rights value is above 1 or the room is
        /// marked, and editable otherwise. For example, rights 2 lock even an unmarked room, and
        /// rights 1 with an unmarked room unlock it.
        /// </summary>
        public virtual void CheckRoomStatus(Room oRoom)
        {
            if ((int)this.oProject.User.RoomRights>1)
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
        /// <summary>
        /// Saves only when lHasChanged is set; otherwise it returns true without saving. Each
        /// dialog below can abort with false before the base save runs. Afterwards the dialog
        /// reloads: in single mode by always forcing a reload, in checkbox mode only when the
        /// drawing name notice was shown.
        /// </summary>
        [ClipperCallingConvention(new string[] { })]
        public override bool Save(params Vulcan.__Usual[] a)
        {
            int iResult;
            Room oDescriptionRoom;
            bool lTmpDescriptionChanges = true;
            if (this.lHasChanged)
            {
                string sRoomName;
                string sRoomDescription;
                sRoomName = VulcanRTFuncs.Functions.AllTrim((string)((Vulcan.VO.BaseListBox)this.oDCF_room_name).CurrentText);
                // An unknown non-empty room name must be accepted: OK adds it to the preferences,
                // refills the combo and restores the text, while Cancel aborts the whole save.
                if (!(VulcanRTFuncs.Functions.Empty(sRoomName))&&!this.oProject.RoomPreferencesManager.RoomNameExists(sRoomName))
                {
                    if (Library.Functions.OkCancelBox(Language.GetLang("LANG_ROOMNAME"), Language.GetLang("LANG_ADD_ROOMNAME"), this))
                    {
                        this.oProject.RoomPreferencesManager.AddRoomName(sRoomName);
                        ((Vulcan.VO.ListBox)this.oDCF_room_name).FillUsing(new Vulcan.__Usual[] {this.oProject.RoomPreferencesManager.RoomNames});
                        this.oDCF_room_name.CurrentText = (__Usual)sRoomName;
                    }
                    else
                    {
                        return false;
                    }
                }
                sRoomDescription = VulcanRTFuncs.Functions.AllTrim((string)((Vulcan.VO.BaseListBox)this.oDCF_description).CurrentText);
                if (!(VulcanRTFuncs.Functions.Empty(sRoomDescription))&&!(VulcanRTFuncs.Functions.Empty(sRoomName)))
                {
                    // For an unknown name and description pair, 3 aborts, 1 adds the description,
                    // and any other answer continues without adding it.
                    if (!this.oProject.RoomPreferencesManager.RoomNameDescriptionExists(sRoomName, sRoomDescription))
                    {
                        iResult = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_ROOMNAME"), Language.GetLang("LANG_ADD_ROOMDESCRIPTION"), this);
                        if (iResult==3)
                        {
                            return false;
                        }
                        if (iResult==1)
                        {
                            this.oProject.RoomPreferencesManager.AddRoomDescription(sRoomName, sRoomDescription);
                        }
                    }
                    else
                    {
                        // For a known pair, the description is replaced only on rooms whose
                        // current description differs, comparing case-sensitively: every item in
                        // checkbox mode, or just the current item.
                        if (this.lWithCheckBoxes)
                        {
                            int iMax = this.aItems.Count;
                            for (int i = 1; i <= iMax; i++)
                            {
                                oDescriptionRoom = (Room)__Usual.ToObject(this.aItems.__GetElement(i-1));
                                if (string.Compare(sRoomDescription, oDescriptionRoom.Description, false)!=0)
                                {
                                    this.oProject.RoomPreferencesManager.ReplaceRoomDescription(oDescriptionRoom, sRoomDescription);
                                }
                            }
                        }
                        else
                        {
                            oDescriptionRoom = (Room)this.Item;
                            if (string.Compare(sRoomDescription, oDescriptionRoom.Description, false)!=0)
                            {
                                this.oProject.RoomPreferencesManager.ReplaceRoomDescription(oDescriptionRoom, sRoomDescription);
                            }
                        }
                    }
                }
                Vulcan.__Usual mRefresh = (__Usual)false;
                // Offering to store the drawing name requires single-item mode, a non-empty
                // editable drawing name and a non-empty room name.
                if (!(this.lWithCheckBoxes)&&!(VulcanRTFuncs.Functions.Empty(this.oDCF_drawing_name.TextValue))&&((Vulcan.VO.Edit)this.oDCF_drawing_name).ReadOnly==(__Usual)false&&!(VulcanRTFuncs.Functions.Empty(sRoomName))&&!(this.lWithCheckBoxes))
                {
                    iResult = Library.Functions.YesNoCancelBox(Language.GetLang("LANG_DRAWING_NAME")+":", Language.GetLang("LANG_ADD_DRAWING_NAME"), this);
                    if (iResult==3)
                    {
                        return false;
                    }
                    if (iResult==1)
                    {
                        // If the room manager refuses the drawing name, the save stops with false.
                        // On success the user is told and the field is locked.
                        if (!this.oRoomManager.AddRoomDrawingName((string)this.oDCF_drawing_name.TextValue, sRoomName, sRoomDescription))
                        {
                            return false;
                        }
                        Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_WARNING_UPDATED_DRAWING_NAME"), this);
                        ((Vulcan.VO.Edit)this.oDCF_drawing_name).ReadOnly = (__Usual)true;
                    }
                }
                else
                {
                    // In checkbox mode an editable drawing name field only triggers a notice and
                    // marks the items for a full refresh after saving.
                    if (this.lWithCheckBoxes&&((Vulcan.VO.Edit)this.oDCF_drawing_name).ReadOnly==(__Usual)false)
                    {
                        Library.Functions.InformationBox(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_WARNING_UPDATED_DRAWING_NAME_MULTIPLE"), this);
                        mRefresh = (__Usual)true;
                    }
                }
                // The base save result is what Save returns. When the base save fails, the edited
                // item is reloaded from storage with a null query.
                lTmpDescriptionChanges = base.Save(new Vulcan.__Usual[0]);
                if (!lTmpDescriptionChanges)
                {
                    this.oItem.Load((Vo.Library.SQLQuery)null);
                }
                // Clearing these flags makes the forced Load read measurements and descriptions
                // again instead of reusing what the room already holds.
                if (!this.lWithCheckBoxes)
                {
                    ((Room)this.Item).MeasurementsRead = false;
                    ((AbstractRoom)(Room)this.Item).DescriptionsRead = false;
                    this.Load(this.Item, true);
                }
                else if ((bool)mRefresh)
                {
                    // Every selected item reloads itself, the owner is notified with
                    // UPDATESELECTED, and the multi-item view is loaded again.
                    VulcanRTFuncs.Functions.ASend(this.aItems, "Load", new Vulcan.__Usual[] {__Usual.op_Implicit((Vo.Library.SQLQuery)null)});
                    VulcanRTFuncs.Functions.Send(new Vulcan.__Usual[] {this.Owner, new Vulcan.__Symbol("NOTIFY"), new Vulcan.__Symbol("UPDATESELECTED")});
                    this.LoadMultiple(this.aItems);
                }
            }
            return lTmpDescriptionChanges;
        }
        /// <summary>
        /// The base handler runs first. Only when the dialog has unsaved changes does a selection
        /// in the name combo refill the description list (if the name is not empty), and a
        /// selection in either combo recompute the drawing name. NIL is always returned.
        /// </summary>
        [ClipperCallingConvention(new string[] { "oCE" })]
        public override __Usual ListBoxSelect(params __Usual[] a)
        {
            __Usual uResult;
            __Usual oControlEvent = default;
            if (a!=null && a.Length>0)
            {
                oControlEvent = a[0];
            }
            Room oRoom;
            string sNewName = "";
            base.ListBoxSelect(new Vulcan.__Usual[] {oControlEvent});
            if (this.lHasChanged)
            {
                oRoom = (Room)this.Item;
                sNewName = VulcanRTFuncs.Functions.AllTrim((string)((Vulcan.VO.BaseListBox)this.oDCF_room_name).CurrentText);
                if (VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")==this.oDCF_room_name&&!(VulcanRTFuncs.Functions.Empty(sNewName)))
                {
                    this.UpdateDescription(oRoom, sNewName, false);
                }
                if ((VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")==this.oDCF_room_name||VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oControlEvent), "Control")==this.oDCF_description))
                {
                    this.UpdateDrawingName(oRoom);
                }
            }
            uResult = __Usual._NIL;
            return uResult;
        }
        /// <summary>
        /// Loading the same item again without force returns true and does nothing. An empty item
        /// goes straight to the base. For a room, the three caches are reset and the description
        /// list is filled, including the room's own description, before the base binds the values.
        /// Afterwards read-only status, the drawing name and per-zone editability are applied.
        /// </summary>
        public override unsafe bool Load(DBRecord oItem, bool lForce)
        {
            if (((object)this.oItem==(object)oItem)&&(!(lForce)))
            {
                return true;
            }
            if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                return base.Load(oItem, lForce);
            }
            else
            {
                Room oRoom = (Room)oItem;
                this.cCurrentNameForDescription = "";
                this.cCurrentNameForDrawingName = "";
                this.cCurrentDescriptionForDrawingName = "";
                this.UpdateDescription(oRoom, oRoom.Name, true);
                // A forced load clears the room's zones-loaded flag so its zones are read again.
                if (lForce)
                {
                    ((AbstractRoom)oRoom).lZonesLoaded = false;
                }
                bool lResult = base.Load(oRoom, lForce);
                this.CheckRoomStatus(oRoom);
                this.UpdateDrawingName(oRoom);
                uint nZoneCount = VulcanRTFuncs.Functions.ALen(this.aZonesGE);
                for (uint nIndex = 1u; nIndex <= nZoneCount; nIndex++)
                {
                    int nRow = (int)nIndex - 1;
                    Vo.ProjectLibrary.GUIElement oGUIElement = (Vo.ProjectLibrary.GUIElement)__Usual.ToObject(this.aZonesGE.__GetElement(new int[] {nRow, 1}));
                    // Zone editability is applied only when the dialog itself is editable; a
                    // read-only dialog leaves the zone elements as SetReadOnly made them.
                    if (!this.lIsReadOnly)
                    {
                        oGUIElement.SetReadOnly(!oRoom.GetZoneEditableStatus((string)this.aZonesGE.__GetElement(new int[] {nRow, 0})));
                    }
                }
                // The change flag is cleared after the programmatic updates above, so they are not
                // treated as user edits.
                this.lHasChanged = false;
                // Posts message 322 with wParam 0 and lParam -1 to both combo handles; being
                // posted, it is handled after Load returns.
                VulcanVOWin32APILibrary.Functions.PostMessage(((Vulcan.VO.Control)this.oDCF_room_name).Handle(new Vulcan.__Usual[0]), 322u, 0u, -1);
                VulcanVOWin32APILibrary.Functions.PostMessage(((Vulcan.VO.Control)this.oDCF_description).Handle(new Vulcan.__Usual[0]), 322u, 0u, -1);
                return lResult;
            }
        }
        /// <summary>
        /// After the base multi-item load, rights above 1 make the dialog read-only. Otherwise it
        /// becomes editable and the same combo messages as in Load are posted; unlike
        /// CheckRoomStatus, room marks are not checked here.
        /// </summary>
        public override unsafe void LoadMultiple(Vulcan.__Array aItems)
        {
            base.LoadMultiple(aItems);
            if ((int)this.oProject.User.RoomRights>1)
            {
                this.SetReadOnly(true);
            }
            else
            {
                this.SetReadOnly(false);
                VulcanVOWin32APILibrary.Functions.PostMessage(((Vulcan.VO.Control)this.oDCF_room_name).Handle(new Vulcan.__Usual[0]), 322u, 0u, -1);
                VulcanVOWin32APILibrary.Functions.PostMessage(((Vulcan.VO.Control)this.oDCF_description).Handle(new Vulcan.__Usual[0]), 322u, 0u, -1);
            }
        }
        /// <summary>
        /// Fills the description combo with the descriptions the preferences allow for cName. The
        /// cache is set before anything else, so a later call with the same name returns early
        /// whatever its flag. When lAddTemporaryDescriptions is true and the room's own description
        /// is missing, it is appended. Example: possible {"A","B"} and room description "C" give
        /// {"A","B","C"}; a room description of "A" leaves the list as is.
        /// </summary>
        public virtual void UpdateDescription(Room oRoom, string cName, bool lAddTemporaryDescriptions)
        {
            if (cName==this.cCurrentNameForDescription)
            {
                return;
            }
            this.cCurrentNameForDescription = cName;
            Vulcan.__Array aDescriptions = this.oProject.RoomPreferencesManager.PossibleDescriptions(cName);
            if (lAddTemporaryDescriptions&&oRoom!=null&&VulcanRTFuncs.Functions.AScan(new Vulcan.__Usual[] {aDescriptions, (__Usual)(Vulcan.Codeblock)new DescriptionMatchBlock(oRoom)})==0u)
            {
                // An empty result becomes a new one-element array; a non-empty one is cloned
                // before adding, so the manager's array is not modified.
                if (VulcanRTFuncs.Functions.Empty(aDescriptions))
                {
                    aDescriptions = new Vulcan.__Array(new Vulcan.__Usual[] {oRoom.Description});
                }
                else
                {
                    aDescriptions = VulcanRTFuncs.Functions.AClone(aDescriptions);
                    aDescriptions.Add((__Usual)oRoom.Description);
                }
            }
            ((Vulcan.VO.ListBox)this.oDCF_description).FillUsing(new Vulcan.__Usual[] {aDescriptions});
        }
    /// <summary>
    /// Default focus goes to the room name element.
    /// </summary>
    [ClipperCallingConvention(new string[] { })]
    public override void SetFocusInDefaultControl(params Vulcan.__Usual[] a)
    {
        this.oGERoomName.SetFocus(new Vulcan.__Usual[0]);
    }
    /// <summary>
    /// Returns at once in checkbox mode. Otherwise it recomputes the drawing name only when the
    /// trimmed name or description differs from the cached pair. A non-empty generated name is
    /// written and the field locked. An empty one unlocks and clears a locked field, but only when
    /// the dialog is editable. Example: a generated name locks the field; if a later pair generates
    /// nothing, the field is emptied and editable again, while an already-editable field keeps the
    /// user's text.
    /// </summary>
    public virtual void UpdateDrawingName(Room oRoom)
    {
        bool lTemporaryDrawingNameFeatureIsDisabled = true;
        string sGeneratedDrawingName = "";
        string sNewDescription = "";
        string sNewName = "";
        if (this.lWithCheckBoxes==lTemporaryDrawingNameFeatureIsDisabled)
        {
            return;
        }
        sNewName = VulcanRTFuncs.Functions.AllTrim((string)((Vulcan.VO.BaseListBox)this.oDCF_room_name).CurrentText);
        sNewDescription = VulcanRTFuncs.Functions.AllTrim((string)((Vulcan.VO.BaseListBox)this.oDCF_description).CurrentText);
        if (sNewName==this.cCurrentNameForDrawingName&&sNewDescription==this.cCurrentDescriptionForDrawingName)
        {
            return;
        }
        this.cCurrentNameForDrawingName = sNewName;
        this.cCurrentDescriptionForDrawingName = sNewDescription;
        sGeneratedDrawingName = this.oRoomManager.GeneratedDrawingName(sNewName, sNewDescription);
        if (!(VulcanRTFuncs.Functions.Empty(sGeneratedDrawingName)))
        {
            this.oDCF_drawing_name.TextValue = (__Usual)sGeneratedDrawingName;
            ((Vulcan.VO.Edit)this.oDCF_drawing_name).ReadOnly = (__Usual)true;
        }
        else
        {
            if ((bool)((Vulcan.VO.Edit)this.oDCF_drawing_name).ReadOnly)
            {
                if (!this.lIsReadOnly)
                {
                    ((Vulcan.VO.Edit)this.oDCF_drawing_name).ReadOnly = (__Usual)false;
                    ((Vulcan.VO.TextControl)this.oDCF_drawing_name).CurrentText = (__Usual)"";
                }
            }
        }
    }
    /// <summary>
    /// Maps one zone child to a {NAME, NAME} pair for the zone combo's item list.
    /// </summary>
    private sealed class ZoneNamePairBlock : Vulcan.Codeblock
    {
        /// <summary>
        /// The base argument declares one block parameter.
        /// </summary>
        internal ZoneNamePairBlock() : base(1)
        {
        }
        public override __Usual Eval(params __Usual[] a)
        {
            __Usual x = _BlockArg(a, 0);
            return (__Usual)new Vulcan.__Array(new Vulcan.__Usual[] {VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "NAME"), VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(x), "NAME")});
        }
    }
    /// <summary>
    /// Matches an array element against the captured room's description, which is read again on
    /// each evaluation; the element-to-string comparison uses the __Usual equality operator.
    /// </summary>
    private sealed class DescriptionMatchBlock : Vulcan.Codeblock
    {
        private readonly Room oRoom;
        /// <summary>
        /// Captures the room whose description the scan looks for; the block takes one parameter.
        /// </summary>
        internal DescriptionMatchBlock(Room oRoom) : base(1)
        {
            this.oRoom = oRoom;
        }
        public override __Usual Eval(params __Usual[] a)
        {
            __Usual x = _BlockArg(a, 0);
            return (__Usual)(x==(__Usual)this.oRoom.Description);
        }
    }
}
