/*
 * Lists the places where an article or an IFC element type occurs and lets the user act on the
 * selected occurrence. Assigning Article or IfcElementType stores the source in oArticle or
 * oIfcElementType and refreshes the list. GetListItemDesc then turns each occurrence into a row
 * descriptor: rows held by a room get room data, and other rows get a default name. MenuInit and
 * GetSelectedRoom both read the selected record through GetSelectedDBRecord; MenuInit toggles one
 * menu item, and GetSelectedRoom caches the last resolved room in oCurrentRoom. Double-click and
 * Return share one path, which either asks the owner window to open its quantity window or calls
 * EditOccurrence.
 */
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

public abstract class ArticleOccurrenceListWindow : Vo.ProjectLibrary.AbstractDBRecordListWindow
{
    /// <summary>
    /// The Article setter sets one of oArticle and oIfcElementType and clears the other, so after
    /// it runs at most one of them is non-null.
    /// </summary>
    protected Torvoza.Galtenix.Classes.Article oArticle;
    protected Torvoza.Galtenix.Classes.IfcElementType oIfcElementType;
    /// <summary>
    /// Room last returned by GetSelectedRoom, so selecting the same room object again returns it
    /// without repeating the checks.
    /// </summary>
    protected Torvoza.Galtenix.Classes.AbstractRoom oCurrentRoom;
    protected ArticleViewWindow oView;

    #region Eigenschaften + Methoden

    public override int GetItemIndexByQueryResult(Vo.Library.SQLQuery oQuery)
    {
        // Returns 0 for any query; the query is not inspected here.
        int siRet = 0;

        return siRet;
    }

    [Vulcan.Internal.ClipperCallingConvention("oEvent")]
    public override __Usual MenuInit(params __Usual[] oObjects)
    {
        var ret = new __Usual(0);
        __Usual oEvent = (oObjects != null && oObjects.Length > 0 ? oObjects[0] : default(__Usual));

        // With an empty event the menu is left as it is and only the base MenuInit runs.
        if (!((VulcanRTFuncs.Functions.Empty(oEvent))))
        {
            Vo.ProjectLibrary._Menu oMenu = (Vo.ProjectLibrary._Menu)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "Menu"));
            Torvoza.Galtenix.Classes.AbstractRoomArticleOccurrence oOccurrence = (Torvoza.Galtenix.Classes.AbstractRoomArticleOccurrence)(this.GetSelectedDBRecord());

            // Menu item 1076 is disabled when nothing is selected or when the selected occurrence
            // has an empty ListType, and enabled otherwise.
            if (((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOccurrence)))) || ((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOccurrence))) || (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOccurrence.ListType)))))
            {
                oMenu.DisableItem((__Usual)1076);
            }
            else
            {
                oMenu.EnableItem((__Usual)1076);
            }
        }   // If .not. EMPTY(uEvent)

        // The base MenuInit runs after the toggle, whichever branch was taken.
        ret = base.MenuInit(oEvent);
        return ret;
    }   // MenuInit

    public virtual Torvoza.Galtenix.Classes.DBRecord Article
    {
        set
        {
            // Checks the type by its class name; any value that is not an ARTICLE instance is
            // stored as an IFC element type.
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(value), "ARTICLE"))
            {
                this.oArticle = (Torvoza.Galtenix.Classes.Article)value;
                this.oIfcElementType = null;
            }   // If IsMethod( xValue, #Article )
            else
            {
                this.oIfcElementType = (Torvoza.Galtenix.Classes.IfcElementType)value;
                this.oArticle = null;
            }   // IsMethod( xValue, #IfcElementType )

            // The refresh comes after both fields are updated, so the list is rebuilt from the new
            // source.
            this.RefreshListView();
        }   // Assign
    }   // Article      

    [Vulcan.Internal.ClipperCallingConvention("oItem", "cDefaultName")]
    public override __Usual GetListItemDesc(params __Usual[] oObjects)
    {
        var ret = new __Usual(0);
        __Usual oItem = (oObjects != null && oObjects.Length > 0 ? oObjects[0] : default(__Usual));
        __Usual cDefaultName = (oObjects != null && oObjects.Length > 1 ? oObjects[1] : default(__Usual));

        Torvoza.Galtenix.Classes.RoomArticleOccurrence oOccurrence = (Torvoza.Galtenix.Classes.RoomArticleOccurrence)__Usual.ToObject(oItem);

        if ((VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oOccurrence.OccursIn), "ABSTRACTROOM")))
        {
            var oRoom = (Torvoza.Galtenix.Classes.AbstractRoom)oOccurrence.OccursIn;
            // Style is 1 for a room with a positive ID and 0 otherwise; for example, a room with
            // ID 0 gets style 0.
            uint nOriginStyle = (uint)((oRoom.ID>0 ? 1 : 0));

            int nIndex = 0;
            // The equipment index stays 0 without a ListType; otherwise the room maps the list
            // type to an index.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOccurrence.ListType)))
                nIndex = oRoom.EquipmentTypeFor(oOccurrence.ListType);
            ret = __Usual.op_Implicit(new Torvoza.Galtenix.Classes.RoomlistItemDesc(__Usual.op_Implicit(oRoom), oRoom.RoomFunctionNumber, oRoom.RFPType, nIndex, oRoom.RoomSurfaceTreatmentType, nOriginStyle, true));
        }   // If IsInstanceOfUsual( oOccurrence:oOccursIn, #ABSTRACTROOM )
        else
        {
            // A holder that is not a room gets a generic descriptor built from the caller's
            // default name and the holder itself.
            ret = __Usual.op_Implicit(new Torvoza.Galtenix.Classes.DBRecordListItemDesc(cDefaultName, __Usual.op_Implicit(oOccurrence.OccursIn)));
        }   // If IsInstanceOfUsual( oOccurrence:oOccursIn, #ABSTRACTROOM )

        return ret;
    }   // GetListItemDesc   

    public virtual Torvoza.Galtenix.Classes.IfcElementType IfcElementType
    {
        set
        {
            // Unlike the Article setter, this one leaves oArticle unchanged.
            this.oIfcElementType = value;
            this.RefreshListView();
        }

    }


    [Vulcan.Internal.ClipperCallingConvention()]
    public virtual bool EditOccurrence(params __Usual[] oParams)
    {
        // Returns false here; OnReturnKeyDown calls it when the Return key is pressed without the
        // checked key held.
        return false;
    }

    /// <summary>
    /// Raum abfragen und zurückgeben
    /// </summary>
    [Vulcan.Internal.ClipperCallingConvention()]
    public virtual Torvoza.Galtenix.Classes.AbstractRoom GetSelectedRoom(params __Usual[] oParams)
    {
        Torvoza.Galtenix.Classes.AbstractRoom ret = null;

        // The result stays null when nothing is selected or when the occurrence has no room.
        Torvoza.Galtenix.Classes.AbstractRoomArticleOccurrence oOccurrence = (Torvoza.Galtenix.Classes.AbstractRoomArticleOccurrence)(this.GetSelectedDBRecord());

        if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oOccurrence)))
        {
            Torvoza.Galtenix.Classes.AbstractRoom oRoom = (Torvoza.Galtenix.Classes.AbstractRoom)oOccurrence.Room;

            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRoom)))
            {
                // Reference comparison: the cached room is reused only if it is the same object.
                if (oRoom == oCurrentRoom)
                {
                    // Aktuellen Raum nehmen
                    ret = oCurrentRoom;
                }
                else // oRoom != oCurrentRoom
                {
                    if (VulcanRTFuncs.Functions.IsInstanceOf(oRoom, "ROOM"))
                    {
                        var oROOM = (Torvoza.Galtenix.Classes.Room)oRoom;

                        // A Room with ID 0 is never returned; LoadFromFuncNo is called on it if it
                        // has a room function number, but the method still returns null and leaves
                        // oCurrentRoom unchanged.
                        if (oROOM.ID == 0)
                        {
                            // Versuchen den Raum zu laden
                            if ((!VulcanRTFuncs.Functions.Empty((__Usual)oROOM.RoomFunctionNumber)))
                            {
                                oROOM.LoadFromFuncNo(oROOM.RoomFunctionNumber);
                            }   // If !( EMPTY( oROOM:RoomFunctionNumber ) )

                            return null;
                        }   // If oROOM:ID == 0
                    }   // if IsInstanceOfUsual( oRoom, #Room

                    // Any other room, or a Room with a nonzero ID, becomes the cached current
                    // room.
                    this.oCurrentRoom = oRoom;
                    ret = oRoom;
                }
            }   // If !( EMPTY( oRoom ) )
        }   // If !( EMPTY( oOccurrence ) )
        else
        {
            ret = null;
        }   // If !( EMPTY( oOccurrence ) )

        return ret;
    }   // GetSelectedRoom

    [Vulcan.Internal.ClipperCallingConvention()]
    public override __Usual ListViewMouseButtonDoubleClick(params __Usual[] oParams)
    {
        // Double-click reuses the Return key handling and passes NIL as the control.
        OnReturnKeyDown(__Usual._NIL);
        return __Usual._NIL;
    }

    [Vulcan.Internal.ClipperCallingConvention("oControl")]
    public override __Usual OnReturnKeyDown(params __Usual[] oParams)
    {
        __Usual oControl = (oParams != null && oParams.Length > 0 ? oParams[0] : default(__Usual));

        // Nothing happens unless the owner window has this method.
        if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner), "OPENROOMARTICLEQUANTITYWINDOW"))
        {
            // A negative GetKeyState result means key 17 is held down; in that case the owner
            // opens its window through a late-bound Send, and otherwise EditOccurrence runs.
            if (VulcanVOWin32APILibrary.Functions.GetKeyState(17) < 0)
            {
                VulcanRTFuncs.Functions.Send(this.Owner, new __Symbol("OPENROOMARTICLEQUANTITYWINDOW"));
            }
            else
            {
                EditOccurrence();
            }
        }

        return __Usual._NIL;
    }   // OnReturnKeyDown	

    /// <summary>
    /// Empty here, so this class itself prints nothing.
    /// </summary>
    public virtual void PrintReport()
    {
    }

    #endregion


}
