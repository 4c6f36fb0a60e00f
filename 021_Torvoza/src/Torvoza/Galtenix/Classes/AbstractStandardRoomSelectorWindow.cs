/*
 * Lists the standard rooms of one template type and can narrow them to a zone, a quick-search text
 * or a given set of rooms. Load gets its SQL from _BuildQuery, reads every row into aItems with a
 * parallel row in aExtraColData, and then refreshes the base list view. RefreshListView and Search
 * both call Load again, so a new search text or a stored zone takes effect on the next reload.
 * When the selection changes, the chosen StandardRoom is stored and sent to the owner's
 * ChangeRoom, which is how dependent lists follow this selector.
 */
using System;
using System.Windows.Forms;
using System.Xml.Schema;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo.Library;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Domain;
using Infrastructure;
using Torvoza.Galtenix.SQL;
using Torvoza.Galtenix.Library;
using Frontend.Infrastructure;
using Library;

namespace Torvoza.Galtenix.Classes
{
    public abstract class AbstractStandardRoomSelectorWindow : AbstractDBRecordListWindow
    {
        /// <summary>
        /// Holds the last selected room, or null when nothing is selected.
        /// </summary>
        protected StandardRoom oSelectedStandardRoom;
        /// <summary>
        /// Set only by Load when it is passed a Zone. Calls without a zone keep the earlier one, so
        /// reloads stay filtered.
        /// </summary>
        protected Zone oZone;
        /// <summary>
        /// An empty value selects rooms whose template_type is NULL. Any other value must match
        /// template_type exactly.
        /// </summary>
        public abstract string TemplateType { get; }

        /// <summary>
        /// The SQL from the latest Load, kept after the query has run.
        /// </summary>
        protected string cQuery;
        /// <summary>
        /// Compared without regard to case in Search. It is only written there and is read when the
        /// query is built.
        /// </summary>
        protected string cSearchClause;

        public AbstractStandardRoomSelectorWindow() { }

        // The form the selectors are created in (owner, project, and "" from TemplateSelectorWindow or true from
        // RoomViewTabWindow's standard room list): owner and project set, as the lost VO Init did; the third
        // argument is not read.
        public AbstractStandardRoomSelectorWindow(__Usual oOwner, Project oProject, __Usual uArg)
        {
            this.Owner = oOwner;
            this.oProject = oProject;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oItem", "cDefaultName" })]
        public override Vulcan.__Usual GetListItemDesc(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual _Returnvalue, oItem, cDefaultName;
            oItem = a.Length > 0 ? a[0] : Vulcan.__Usual._UNDEF;
            cDefaultName = a.Length > 1 ? a[1] : Vulcan.__Usual._UNDEF;
            if (VulcanRTFuncs.Functions.IsInstanceOfUsual(oItem, "STANDARDROOM"))
            {
                StandardRoom oStandardRoom = (StandardRoom)Vulcan.__Usual.ToObject(oItem);
                // Standard rooms are labelled by their room function number; any other item gets
                // the default name the caller passed in.
                _Returnvalue = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc(new Vulcan.__Usual[] { oStandardRoom.RoomFunctionNumber, oItem }));
            }
            else
            {
                _Returnvalue = Vulcan.__Usual.op_Implicit(new DBRecordListItemDesc(new Vulcan.__Usual[] { cDefaultName, oItem }));
            }

            return _Returnvalue;
        }

        // Overrided since standardrooms can be reloaded
        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override void RefreshListView(params Vulcan.__Usual[] a)
        {
            // A NIL object leaves oZone as it is, so the reload keeps the current zone, template
            // type and search filters.
            Load(__Usual._NIL, true);
        }


        public override int GetItemIndexByQueryResult(Vo.Library.SQLQuery oQuery)
        {
            int retIndex;

            // AScan returns the 1-based position of the first item whose ID equals the row's id
            // column, or 0 when none matches.
            retIndex = (int)VulcanRTFuncs.Functions.AScan((Vulcan.__Usual)aItems, (Vulcan.__Usual)(Vulcan.Codeblock)new MatchIdBlock(oQuery));

            return retIndex;
        }

        [Vulcan.Internal.ClipperCallingConvention(new string[] { })]
        public override Vulcan.__Usual ListViewSelectionChanged(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual _Returnvalue;
            DBRecord oItem;

            oItem = this.GetSelectedDBRecord();

            // An empty selection only clears the stored room; the owner is not told.
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                oSelectedStandardRoom = (StandardRoom)oItem;

                // The owner is called by method name and only if it has ChangeRoom, so owners
                // without that method still work as plain containers.
                if (VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(Owner), "CHANGEROOM"))
                {
                    VulcanRTFuncs.Functions.__InternalSend(Owner, "ChangeRoom", new Vulcan.__Usual[] { __Usual.op_Implicit(oSelectedStandardRoom) });
                }
            }
            else
            {
                oSelectedStandardRoom = null;
            }

            _Returnvalue = Vulcan.__Usual._NIL;
            return _Returnvalue;
        }

        public virtual void Search(string cSearchText)
        {
            // The same text in a different case counts as no change, so the list is not queried
            // again.
            if (string.Compare(cSearchClause, cSearchText, true) == 0)
            {
            }
            else
            {
                cSearchClause = cSearchText;
                this.RefreshListView();
                SetFocus();
            }
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oControl", "wKeyCode" })]
        public override void OnKey(params Vulcan.__Usual[] a)
        {
            Vulcan.__Usual oControl, wKeyCode;
            oControl = a.Length > 0 ? a[0] : Vulcan.__Usual._UNDEF;
            wKeyCode = a.Length > 1 ? a[1] : Vulcan.__Usual._UNDEF;

            // Key code 114 moves focus to the owner's quick search when the owner provides that
            // method. The key is then passed to the base handler in every case.
            if (wKeyCode == 114)
            {
                if (!VulcanRTFuncs.Functions.Empty(Owner) && VulcanRTFuncs.Functions.IsMethod(Vulcan.__Usual.ToObject(Owner), "SETFOCUSINQUICKSEARCH"))
                {
                    VulcanRTFuncs.Functions.Send(Owner, (Vulcan.__Usual)new Vulcan.__Symbol("SETFOCUSINQUICKSEARCH"));
                }
            }

            base.OnKey(oControl, wKeyCode);
        }

        /// <summary>
        /// Placeholders are added in a fixed order: FROM parameters, LEFT FROM parameters, template
        /// type, zone type and label, three search patterns, then room ids. aParams must be
        /// appended in that same order. oLevel is not read here.
        /// </summary>
        public override string _BuildQuery(LevelItem oLevel, __Array aOnlyRooms,
             SearchViewWindowResult oAdvancedSearchRes, __Array aParams)
        {
            String retVal;
            QueryPartsResult oQParts;
            String cSelectedPart = "";

            oQParts = _BuildQueryParts(oAdvancedSearchRes);

            // Any columns from the advanced-search parts are placed after "SELECT *", so r.*
            // always comes first.
            cSelectedPart = "SELECT * " + (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQParts)) ? "" : oQParts.SelectPart) + " FROM standard_room r";

            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQParts)))
            {
                cSelectedPart += oQParts.FromPart;
                global::Library.Functions.AAppend(aParams, oQParts.FromParams);
            }

            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oQParts)))
            {
                cSelectedPart += oQParts.LeftFromPart;
                global::Library.Functions.AAppend(aParams, oQParts.LeftFromParams);
            }

            if (VulcanRTFuncs.Functions.Empty(TemplateType))
                cSelectedPart += " WHERE r.template_type IS NULL ";
            else
            {
                cSelectedPart += " WHERE r.template_type = ? ";
                VulcanRTFuncs.Functions.AAdd(aParams, TemplateType);
            }

            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oZone)))
            {
                // The room is kept only if zone_std_room_map links it to the zone's type text and
                // label.
                cSelectedPart += " AND (SELECT COUNT(*) FROM zone_std_room_map zm WHERE zm.zone_type = ? AND zm.zone = ? AND zm.room = r.id) > 0 ";
                VulcanRTFuncs.Functions.AAdd(aParams, oZone.TypeText);
                VulcanRTFuncs.Functions.AAdd(aParams, oZone.Label);              
            }

            if (!VulcanRTFuncs.Functions.Empty(cSearchClause))
            {
                // A '*' typed by the user becomes the SQL wildcard, and the pattern is wrapped in
                // '%'. For example, "ab*c" becomes "%ab%c%", and that value is bound three times,
                // once each for function number, name and note.
                String cSearchTemp = VulcanRTFuncs.Functions.StrTran(cSearchClause, "*", "%");

                cSelectedPart += "AND (r.room_func_no ILIKE ? OR r.name ILIKE ? OR r.room_note ILIKE ?)";
                VulcanRTFuncs.Functions.AAdd(aParams, "%" + cSearchTemp + "%");
                VulcanRTFuncs.Functions.AAdd(aParams, "%" + cSearchTemp + "%");
                VulcanRTFuncs.Functions.AAdd(aParams, "%" + cSearchTemp + "%");

            }

            if (!VulcanRTFuncs.Functions.Empty(aOnlyRooms))
            {
                // One placeholder per room. For example, three rooms give "r.id=?" followed by two
                // " OR r.id=?". A single room repeats the OR part zero times. The Empty check
                // keeps ALen minus one from being taken on an empty array.
                cSelectedPart += " AND (r.id=? " + VulcanRTFuncs.Functions.Replicate(" OR r.id=?", VulcanRTFuncs.Functions.ALen(aOnlyRooms) - 1u) + ")";
                // Adds each room's ID, in array order, to fill the placeholders just written.
                VulcanRTFuncs.Functions.AEval(aOnlyRooms, new AddIdParamBlock(aParams));
            }

            retVal = cSelectedPart + " ORDER BY r.room_func_no";
            return retVal;
        }


        [Vulcan.Internal.ClipperCallingConvention(new string[] { "oObject", "lForceReload" })]
        public virtual bool Load(params Vulcan.__Usual[] a)
        {
            bool _Returnvalue;
            Vulcan.__Usual oObject, lForceReload;
            Vo.Library.SQLQuery oQuery;
            StandardRoom oStandardRoom;
            __Array aParams = new __Array();

            oObject = a.Length > 0 ? a[0] : Vulcan.__Usual._UNDEF;
            lForceReload = a.Length > 1 ? a[1] : Vulcan.__Usual._UNDEF;

            // Only a Zone replaces the stored zone. lForceReload is not read, so every call
            // queries the database again.
            if (!VulcanRTFuncs.Functions.Empty(oObject) && VulcanRTFuncs.Functions.IsInstanceOfUsual(oObject, "ZONE"))
            {
                oZone = (Zone)Vulcan.__Usual.ToObject(oObject);
            }

            aExtraColData = new __Array();
            // Both arrays are cleared before the query runs, so if the query fails the list data
            // is left empty.
            aItems = new __Array();

            cQuery = _BuildQuery(null, null, null, aParams);

            oQuery = new Vo.Library.SQLQuery(oProject.Connection, cQuery, aParams);

            if (!oQuery.Success)
            {
                oQuery.Close();
                _Returnvalue = false;
            }
            else
            {
                while (!oQuery.EOF)
                {
                    oStandardRoom = new StandardRoom(oQuery, oProject);
                    VulcanRTFuncs.Functions.AAdd(aItems, Vulcan.__Usual.op_Implicit(oStandardRoom));

                    // Each extra-data row is added right after its room, which keeps aExtraColData
                    // in step with aItems by index.
                    __Array aRow = _FillExtraDataForRow(oQuery);
                    VulcanRTFuncs.Functions.AAdd(aExtraColData, aRow);

                    oQuery.Skip(1);
                }

                oQuery.Close();

                // The base refresh is called directly because this class's RefreshListView calls
                // Load again.
                base.RefreshListView();

                _Returnvalue = true;
            }

            return _Returnvalue;
        }

        /// <summary>
        /// Callback for AEval: it appends the ID of each passed room to the shared aParams array.
        /// </summary>
        private sealed class AddIdParamBlock : Vulcan.Codeblock
        {
            private __Array aParams;

            internal AddIdParamBlock(__Array aParams) : base(1)
            {
                this.aParams = aParams;
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a)
            {
                Vulcan.__Usual oRoom = Vulcan.Codeblock._BlockArg(a, 0);
                return VulcanRTFuncs.Functions.AAdd(aParams, VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oRoom), "ID"));
            }
        }

        /// <summary>
        /// Callback for AScan: it is true when an item's ID equals the id column of the current row
        /// of the query.
        /// </summary>
        private sealed class MatchIdBlock : Vulcan.Codeblock
        {
            private Vo.Library.SQLQuery oQuery;

            internal MatchIdBlock(Vo.Library.SQLQuery oQuery) : base(1)
            {
                this.oQuery = oQuery;
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a)
            {
                Vulcan.__Usual oItem = Vulcan.Codeblock._BlockArg(a, 0);
                return (Vulcan.__Usual)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(oItem), "ID") == oQuery.FieldGetByName("id"));
            }
        }
    }
}
