/*
 * Lists the requirement relations of the room held by the page's field data manager. It covers
 * relations where that room is either the source or the target, and each row names the relation's
 * other end, which is either a room or a level. The constructor stores the project. DrawControls
 * builds the list window once. Load fills the list, but only after the controls are drawn; before
 * that it runs the base load and returns true. Rows are read in a single query pass, and the other
 * end of each relation is loaded afterwards, in a second pass.
 */
using System.Runtime.InteropServices;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Graph.Model;
using Torvoza.Galtenix.Language;
using Vo;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.VO;
using SQLQuery = Vo.Library.SQLQuery;


using Vulcan.Internal;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RelationRequirementsInRFPListWindow : TabDialogPage
{
	/// <summary>
	/// VO's Init(oOwner, oProject) as RFPWindow makes its RELATION REQUIREMENTS page: the project its list and
	/// Load's query use; the list is made when the page is first drawn (DrawControls).
	/// </summary>
	public RelationRequirementsInRFPListWindow(params Vulcan.__Usual[] args) : base(args)
	{
		// The second argument is the project used for the list window and the query; if it is
		// missing or not a Project, the field is null.
		oProject = args.Length > 1 ? Vulcan.__Usual.ToObject(args[1]) as Project : null;
	}
    protected DBRecordListWindow2 oListWindow;

    protected Project oProject;

    /// <param name="a"></param>
    [ClipperCallingConvention(new string[] { })]
    public override void DrawControls(params __Usual[] a)
    {
        // The lControlsDrawn flag makes repeated calls do nothing, and Load checks the same flag
        // before it fills the list.
        if (this.lControlsDrawn)
            return;
        base.DrawControls();
        this.oListWindow = new DBRecordListWindow2(this, Vulcan.__Usual.op_Implicit(this.oProject));
        DBRecordListWindowProperties oProperties = new DBRecordListWindowProperties();
        // The saved column layout is keyed by this page's class name, so it is kept apart from
        // other lists.
        oProperties.cUniqueSavedListColumnsKey = (string)VulcanRTFuncs.Functions.Symbol2String(VulcanRTFuncs.Functions.ClassName((object)this));
        this.oListWindow.SetProperties(oProperties);
        this.oListWindow.OwnerAlignment = 10;
        this.oListWindow.ListView.ContextMenu = __Usual._NIL;
        this.oListWindow.AddAccessColumn(Language.GetLang("LANG_TYPE") + ":",
            new __Symbol("DEFINITION"),
            new __Symbol("TYPE"), 20, "C", 1);
        this.oListWindow.AddAccessColumn(Language.GetLang("LANG_NAME") + ":",
            new __Symbol("DEFINITION"),
            new __Symbol("NAME"),
            20, "C", 1);
        this.oListWindow.AddSimpleColumn(Language.GetLang("LANG_RELATION_TO") + ":",
            new __Symbol("TOITEMNAME"), 20, "C", 1);
        this.oListWindow.BuildListView();
        this.oListWindow.Show();
        this.lControlsDrawn = true;
    }

    /// <param name="oFieldDataManager"></param>
    /// <param name="lForceReload"></param>
    public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
    {
        // The base load runs on every call with force-reload false, even when the list is not yet
        // drawn.
        base.Load(oFieldDataManager, false);
        // The list is refreshed only when the controls exist and the manager holds an item; any
        // other case returns true and leaves the list untouched.
        if (this.lControlsDrawn && !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFieldDataManager)) &&
            !VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFieldDataManager.Item)))
        {
            DBItem oItem = oFieldDataManager.Item;
            // A direct cast, so an item that is not a Room throws InvalidCastException.
            Room oRoom = (Room) oItem;
            // The room id is bound to both placeholders, matching it on either side, and rows come
            // back sorted by definition type, then name.
            SQLQuery oQuery = new SQLQuery(this.oProject.Connection,
                "SELECT r.*, d.* FROM requirement_relation r JOIN requirement_definition d ON (d.id= r.defini" +
                "tion_id) WHERE (r.from_room=? OR r.to_room=?) ORDER BY d.type, d.name",
                new __Array(new __Usual[] { oRoom.ID,
                    oRoom.ID }), __Usual._NIL, false);
            // On a failed query the list keeps its previous items and the method reports false.
            if (!oQuery.Success)
            {
                oQuery.Close();
                return false;
            }
            __Array aReqs = new __Array(new __Usual[0]);
            Requirement oReq = null;
            while (!oQuery.EOF)
            {
                RequirementDefinition oRDef =
                    new RequirementDefinition(oQuery.FieldGetIntByName("definition_id"), this.oProject);
                oRDef.Load(oQuery);
                // from_level is only used when this room is the target and the source side holds
                // no room.
                uint aLevel = (uint) oQuery.FieldGetIntByName("from_level");
                uint nFromRoomID = (uint) oQuery.FieldGetIntByName("from_room");
                uint nLevelID = (uint) oQuery.FieldGetIntByName("to_level");
                uint nToRoomID = (uint) oQuery.FieldGetIntByName("to_room");
                // The other end is a room when its id is above zero, otherwise a level. For
                // example, from_room 12 (this room), to_room 0 and to_level 5 make a requirement
                // to level 5. A row with both sides equal to this room takes this branch.
                if (nFromRoomID == (uint) oRoom.ID)
                {
                    if (nToRoomID > 0U)
                    {
                        oReq = new Requirement(oRDef.ID, this.oProject, oRDef,
                            oRoom, new Room((int) nToRoomID, this.oProject, null, false));
                    }
                    else
                    {
                        oReq = new Requirement(oRDef.ID, this.oProject, oRDef,
                            oRoom, new RoomLevel((int) nLevelID,
                                "", this.oProject, "", 0));
                    }
                }
                else if (nToRoomID == (uint) oRoom.ID)
                {
                    if (nFromRoomID > 0U)
                    {
                        oReq = new Requirement(oRDef.ID, this.oProject, oRDef,
                            oRoom, new Room((int) nFromRoomID, this.oProject, null, false));
                    }
                    else
                    {
                        oReq = new Requirement(oRDef.ID, this.oProject, oRDef,
                            oRoom,
                            new RoomLevel((int) aLevel, "", this.oProject, "", 0));
                    }
                }
                // Requirements are appended in query order, so the list keeps the type and name
                // sort.
                VulcanRTFuncs.Functions.AAdd(aReqs, oReq);
                oQuery.Skip(1);
            }
            oQuery.Close();
            // The other ends are loaded only after the query is closed, so no result set is open
            // during these loads.
            uint nI1 = 1;
            uint nI2 = VulcanRTFuncs.Functions.ALen(aReqs);
            uint nI3 = nI1;
            while (nI3 <= nI2)
            {
                Requirement oReq1 = (Requirement) __Usual.ToObject(aReqs.__GetElement((int) nI3 - 1));
                // A set ToLevel marks a level end; otherwise the row was built with a room end.
                if (oReq1.ToLevel != null)
                {
                    oReq1.ToLevel.Load(null);
                }
                else
                {
                    oReq1.ToRoom.Load(null);
                }
                nI3 = nI3 + 1;
            }
            // Assigning the array replaces the list's whole contents.
            this.oListWindow.Items = aReqs;
            return true;
        }
        return true;
    }
}
