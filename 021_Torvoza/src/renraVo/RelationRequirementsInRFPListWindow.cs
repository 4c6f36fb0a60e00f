/*
 * Lists the requirement relations that involve the room currently held by a field data manager.
 * DrawControls runs once and creates a list window with type, name and relation-target columns.
 * Load then queries requirement_relation joined with requirement_definition for rows where the
 * room is at either end. It turns each row into a Requirement whose target is the room or level at
 * the other end, loads those targets, and hands the array to the list window. Load does nothing
 * until DrawControls has set lControlsDrawn, so the controls must be drawn first.
 */
using System.Linq;

using renraVo;
using Torvoza.Galtenix.Classes;
using Vo.Library;
using Vulcan;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Graph;
using Torvoza.Galtenix.Graph.Model;

namespace renraVo
{
    public class RelationRequirementsInRFPListWindow : Vo.ProjectLibrary.TabDialogPage
    {
    	public RelationRequirementsInRFPListWindow(params Vulcan.__Usual[] args) : base(args) { }
        protected Vo.ProjectLibrary.DBRecordListWindow2 oListWindow;
        protected Project oProject;

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void DrawControls(params __Usual[] a)
        {
            // The lControlsDrawn guard makes later calls a no-op, so the list window and its
            // columns are created only once per page.
            if (!this.lControlsDrawn)
            {
                base.DrawControls();

                this.oListWindow = new DBRecordListWindow2(new Vulcan.__Usual[] { __Usual.op_Implicit(this), __Usual.op_Implicit(oProject) });

                DBRecordListWindowProperties oProps = new DBRecordListWindowProperties();
                // The key is the runtime class name, so a subclass gets a different key from this
                // class.
                oProps.cUniqueSavedListColumnsKey = VulcanRTFuncs.Functions.Symbol2String((__Symbol)VulcanRTFuncs.Functions.ClassName(this));
                oListWindow.SetProperties(oProps);

                this.oListWindow.OwnerAlignment = 10;
                this.oListWindow.ListView.ContextMenu = new __Usual((object)null);

                // Type and name are reached through each item's DEFINITION symbol, while the third
                // column reads TOITEMNAME straight from the item.
                oListWindow.AddAccessColumn(
                    Languages.Language.GetLang("LANG_TYPE") + ":",
                    new __Symbol("DEFINITION"), new __Symbol("TYPE"), 20,
                    "C", 1);

                oListWindow.AddAccessColumn(
                    Languages.Language.GetLang("LANG_NAME") + ":",
                    new __Symbol("DEFINITION"), new __Symbol("NAME"), 20,
                    "C", 1);

                oListWindow.AddSimpleColumn(
                    Languages.Language.GetLang("LANG_RELATION_TO") + ":",
                    new __Symbol("TOITEMNAME"), 20,
                    "C", 1);

                // Must come after every Add...Column call so the view is built with all three
                // columns.
                oListWindow.BuildListView();

                oListWindow.Show();

                this.lControlsDrawn = true;
            }
        }

        public override bool Load(FieldDataManager oFieldDataManager, bool lForceReload)
        {
            RequirementDefinition oRequirementDefinition;
            Requirement oRequirement = null;
            uint iFromLevel, iFromRoom, iToLevel, iToRoom, iRequirementDefinitionID;
            RoomLevel oLevel;
            Room oRoom;
            __Array aRelatedRequirements;
            Vo.Library.SQLQuery oSQLQuery;

            // The base load always gets false, whatever lForceReload was passed in.
            base.Load(oFieldDataManager, false);

            // jos ikkunaa ei ole viel채 alustettu
            if ((!lControlsDrawn) ||
                (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFieldDataManager))) ||
                (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oFieldDataManager.Item))))
            {
                // Returning true here treats "not ready yet" as success rather than as a failed
                // load.
                return true;
            }

            DBItem oItem = oFieldDataManager.Item;
            // The cast assumes the item is a Room; any other DBItem throws InvalidCastException.
            Room oNewRoom = (Room)oItem;

            // Hakee seuraavassa selatetyt huoneet
            oSQLQuery = new Vo.Library.SQLQuery(oProject.Connection,
                @"SELECT r.*, d.* FROM requirement_relation r "
                + "JOIN requirement_definition d ON (d.id= r.definition_id) "
                + "WHERE (r.from_room=? OR r.to_room=?) "
                + "ORDER BY d.type, d.name",
                new __Array(new __Usual[] { oNewRoom.ID, oNewRoom.ID }),
                new __Usual((object)null), false);

            // Jos haku ei onnistunut
            if (!oSQLQuery.Success)
            {
                // Suljetaan haunyhteys
                oSQLQuery.Close();

                // The query is closed before returning false, so a failed search does not leave it
                // open.
                return false;
            }

            aRelatedRequirements = new __Array(new __Usual[0]);

            while (!oSQLQuery.EOF)
            {
                oRequirementDefinition = new RequirementDefinition(
                                                 oSQLQuery.FieldGetIntByName("definition_id"),
                                                 oProject);

                oRequirementDefinition.Load(oSQLQuery);

                // A zero room id means that end of the relation is a level, so the level id is
                // used instead.
                iFromLevel = (uint)oSQLQuery.FieldGetIntByName("from_level");
                iFromRoom = (uint)oSQLQuery.FieldGetIntByName("from_room");
                iToLevel = (uint)oSQLQuery.FieldGetIntByName("to_level");
                iToRoom = (uint)oSQLQuery.FieldGetIntByName("to_room");
                //
                // Jos alkuper채isew m채채rittely
                if (iFromRoom == oNewRoom.ID)
                {
                    // Jos m채채ritellyn tilan tiedot on ladattu
                    if (iToRoom > 0)
                    {
                        // The current room is the "from" side here. For example, with current ID 5
                        // and a row of from_room=5, to_room=0, to_level=3, the else branch makes
                        // RoomLevel 3 the target.
                        oRoom = new Room((int)oSQLQuery.FieldGetIntByName("to_room"), oProject, (Vo.Library.SQLQuery)null, false);
                        oRequirement = new Requirement(oRequirementDefinition.ID, oProject, oRequirementDefinition, oNewRoom, oRoom);
                    }
                    else
                    {
                        oLevel = new RoomLevel((int)oSQLQuery.FieldGetIntByName("to_level"), "", oProject, "", 0);
                        oRequirement = new Requirement(oRequirementDefinition.ID, oProject, oRequirementDefinition, oNewRoom, oLevel);
                    }
                }
                else if (iToRoom == oNewRoom.ID)
                {
                    // Jos m‰ò‰ritellyn tilan tiedot on ladattu
                    if (iFromRoom > 0)
                    {
                        // When the current room is the "to" side, it is still passed as the first
                        // endpoint, so the list always shows the opposite end as the target.
                        oRoom = new Room((int)oSQLQuery.FieldGetIntByName("from_room"), oProject, (Vo.Library.SQLQuery)null, false);
                        oRequirement = new Requirement(oRequirementDefinition.ID, oProject, oRequirementDefinition, oNewRoom, oRoom);
                    }
                    else
                    {
                        oLevel = new RoomLevel((int)oSQLQuery.FieldGetIntByName("from_level"), "", oProject, "", 0);
                        oRequirement = new Requirement(oRequirementDefinition.ID, oProject, oRequirementDefinition, oNewRoom, oLevel);
                    }
                }

                VulcanRTFuncs.Functions.AAdd(aRelatedRequirements, (object)oRequirement);

                // Advancing the cursor is what ends the loop at EOF; without it the same row would
                // be read forever.
                oSQLQuery.Skip(1);
            }
            oSQLQuery.Close();

            // The counter runs from 1 to ALen, and nCounter - 1 converts it to the zero-based
            // index that __GetElement takes.
            for (int nCounter = 1; nCounter <= VulcanRTFuncs.Functions.ALen(aRelatedRequirements); nCounter++)
            {
                oRequirement = (Requirement)__Usual.ToObject(aRelatedRequirements.__GetElement(nCounter - 1));

                // Ladataan kohdetilan tiedot
                if (oRequirement.ToLevel != null)
                {
                    // Targets are loaded in this second pass, after the main query has been
                    // closed; each Load gets a null query.
                    oRequirement.ToLevel.Load((Vo.Library.SQLQuery)null);
                }
                else
                {
                    oRequirement.ToRoom.Load((Vo.Library.SQLQuery)null);
                }
            }

            // Assigning Items replaces the list contents with this load's results.
            oListWindow.Items = aRelatedRequirements;

            return true;
        }
    }
}
