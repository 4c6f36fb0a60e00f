/*
 * Reads rooms from the project's SQL tables and IFC spaces, zones, classification references and
 * space types from the project's EDM model, and pairs rooms with spaces by room function number.
 * Rooms come from _GetActiveRoomsInProject, and spaces come from _GetAllSpacesInModel,
 * _GetSpacesForRooms or _GetSpacesByFuncNoPrefix. The public readers pass both lists to
 * _MergeRoomsAndSpaces, whose nType argument chooses which subset is returned. The merge also sets
 * Room.IfcSpace and IfcSpace.Room on every matched pair, so callers that drop its result still get
 * the links. ImportSpaceTypes loads IFC files into a temporary model and saves the IfcSpaceType
 * rows the user picks as standard rooms. The nested codeblock classes supply the sort orders and
 * the scan and collect callbacks used with ASort, AScan and AEval.
 */
namespace Torvoza.Galtenix.ProjectLibrary.IFC
{
	using Language = Torvoza.Galtenix.Language.Language;
    using System;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Collections.Generic;
    using System.Text;
    using Vulcan;
    using VulcanVOSystemClasses;
    using VulcanVOWin32APILibrary;
    using VulcanVOGUIClasses;
    using Vulcan.VO;
    using Vulcan.Internal;
    using VulcanRTFuncs;
    using Torvoza.Galtenix.Classes;
    using Torvoza.Galtenix.Language;
    using Vo.Library;
    using Library;
    using Torvoza.Galtenix.Library;
    using Infrastructure.Data;
    using Integration.Excel;
    using Infrastructure.Preferences;

    /// <summary>
    /// Declares no fields of its own; every method works through the inherited oProject, and
    /// ImportSpaceTypes also replaces the inherited oConnection with a temporary model.
    /// </summary>
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class IfcRoomReader : IfcReader
    {
    	/// <summary>
    	/// Passes its arguments on to IfcReader unchanged.
    	/// </summary>
    	public IfcRoomReader(params Vulcan.__Usual[] args) : base(args) { }
        /// <exclude/>
        public virtual Vulcan.__Array _GetActiveRoomsInProject(string cExtraWhere, Vulcan.__Array aExtraWhereParams)
        {
            // Turns each non-deleted room of the project into a Room, in room_func_no order, and
            // returns them in an array. cExtraWhere is pasted verbatim after the base conditions,
            // so it must begin with AND, and its ? placeholders are bound from aExtraWhereParams
            // after the project number. Returns null when the query fails and an empty array when
            // nothing matches.
            Vulcan.__Array aRooms = new Vulcan.__Array(new __Usual[] {
                });
            Torvoza.Galtenix.Classes.Room oRoom;
            string cQuery = "";
            // Joins room to room_function_structure through r.level = f.id and filters on the
            // structure's project_id. Two columns are computed: gross_net_factor from the room's
            // level, and hasanyequipmentlists, which is true when the room has at least one
            // room_equipment_type row. The ORDER BY room_func_no gives the ascending order that
            // _MergeRoomsAndSpaces depends on when it walks rooms and spaces in step.
            cQuery = "" + "SELECT r.id, r.name, r.created, r.created_by, r.rfp_created, r.rfp_created_by, r.equipment_created, r.equipme" +
                "nt_created_by, r.room_func_no, r.level, r.no, r.rfp_type, r.rfp_standard_room, r.drawing_no, r.drawing_name, r.arcitect_no, r.user_room" +
                "_no, r.programmed_sqm, r.actual_sqm, r.deleted, r.description, r.room_note,  r.treatment_circumference, r.treatment_height, r.room_surfa" +
                "ce_treatment_type, r.room_surface_treatment_created, r.room_surface_treatment_created_by, r.room_surface_treatment_standard_room, r.w" +
                "all_area_deduction, room_rfp_type(r.id), room_surface_treatment_type(r.id) as room_surface_treatment_type_text, (SELECT room_function" +
                "_structure.gross_net_factor FROM room_function_structure WHERE room_function_structure.id = r.level) as gross_net_factor, (SELECT cou" +
                "nt(*)>0 FROM room_equipment_type WHERE room_id=r.id) as hasanyequipmentlists  FROM room_function_structure f, room r   WHERE f.proje" +
                "ct_id = ? AND r.level=f.id AND r.deleted IS FALSE " + cExtraWhere + " ORDER BY room_func_no ";
          try
            {
                // The parameter array is the project number followed by the extra values, which
                // matches the placeholder order: f.project_id first, then whatever cExtraWhere
                // adds.
                Vo.Library.SQLQuery qRooms = new Vo.Library.SQLQuery(
                    ((Torvoza.Galtenix.Classes.ProjectBase)(oProject)).Connection, cQuery, global::Library.Functions.ArrayMerge(new __Array(new __Usual[] {
                    this.oProject.Number}), aExtraWhereParams));
                // A failed query closes and yields null rather than an empty array, so callers can
                // tell a failure apart from a project with no rooms.
                if (!qRooms.Success)
                {
                    qRooms.Close();
                    return null;
                }
                while (!qRooms.EOF)
                {
                    // The query is handed to the Room while it sits on the current row, so Skip(1)
                    // must come only after the Room has been built.
                    oRoom = new Torvoza.Galtenix.Classes.Room(((int)(qRooms.FieldGetByName("id"))), this.oProject, qRooms, true);
                    aRooms.Add(__Usual.op_Implicit(oRoom));
                    qRooms.Skip(1);
                }
                // The query is closed on the normal path before the array is returned.
                qRooms.Close();
                return aRooms;
            }
            finally
            {
            }
        }

        /// <exclude/>
        [ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array GetSpacesWithNoRooms(params Vulcan.__Usual[] _)
        {
            // Loads every active room and every model space, then merges them with type 3. The
            // result holds the spaces whose function number matches no room, plus any space that
            // repeats the number of the space just before it in sorted order.
            try
            {
                __Array GetSpacesWithNoRooms = default(__Array);
                Vulcan.__Array aRooms = this._GetActiveRoomsInProject("", null);
                Vulcan.__Array aSpaces = this._GetAllSpacesInModel();
                GetSpacesWithNoRooms = this._MergeRoomsAndSpaces(aRooms, aSpaces, 3);
                return GetSpacesWithNoRooms;
            }
            finally
            {
            }
        }

        /// <summary>
        /// 
        /// aRooms - sorteret paa funcNo
        /// </summary>
        /// <exclude/>
        public virtual Vulcan.__Array _MergeRoomsAndSpaces(Vulcan.__Array aRooms, Vulcan.__Array aSpaces, uint nType)
        {
            // Walks rooms and spaces side by side, like a sort-merge, comparing the room's
            // RoomFunctionNumber with the space's trimmed ROOMFUNCTIONNUMBER property. Spaces are
            // sorted here, but rooms are not, so aRooms must already be in ascending
            // function-number order. nType selects the result: 1 returns aRooms with links set, 2
            // rooms without a space, 3 spaces without a room, 4 matched rooms only, 5 all rooms
            // followed by the unmatched spaces; any other value gives an empty array.
            try
            {
                uint nRoomCounter;
                uint nRoomMaxCounter;
                uint nSpaceCounter;
                uint nSpaceMaxCounter;
                Torvoza.Galtenix.Classes.Room oRoom;
                Torvoza.Galtenix.Classes.IfcSpace oSpace;
                string cRoomFuncNo = "";
                string cPreviousSpaceRoomFuncNo = "";
                // A null space list, which _GetSpacesByFuncNoPrefix and _GetAllSpacesInModel can
                // return, is treated as empty.
                if ((object)(aSpaces) == null)
                {
                    aSpaces = new Vulcan.__Array(new __Usual[] {
                        });
                }
                // Sorting by the same String.Compare used in the walk below keeps the space order
                // in line with the comparisons made during the merge.
                aSpaces = VulcanRTFuncs.Functions.ASort(new __Usual[] {
                    aSpaces,
                    __Usual._NIL,
                    __Usual._NIL,
                    (__Usual)(Vulcan.Codeblock)new SpaceFuncNoOrderBlock()});
                Vulcan.__Array aOnlyRooms = new Vulcan.__Array(new __Usual[] {
                    });
                Vulcan.__Array aOnlySpaces = new Vulcan.__Array(new __Usual[] {
                    });
                Vulcan.__Array aMergedRecords = new Vulcan.__Array(new __Usual[] {
                    });
                nRoomMaxCounter = VulcanRTFuncs.Functions.ALen(aRooms);
                nSpaceMaxCounter = VulcanRTFuncs.Functions.ALen(aSpaces);
                // nMaxCounter is zero exactly when one of the lists is empty; it is not used as a
                // loop bound.
                uint nMaxCounter = ((uint)(Math.Min(nRoomMaxCounter, nSpaceMaxCounter)));
                nRoomCounter = 1;
                nSpaceCounter = 1;

                // With one side empty nothing can match. Types 1 and 2 return aRooms, type 5
                // concatenates rooms and spaces, and every other type, 4 included, returns aSpaces
                // as it is.
                if ((nMaxCounter == 0))
                {
                    if (((nType == 1) || (nType == 2)))
                    {
                        return aRooms;
                    }
                    else if ((nType == 5))
                    {
                        return global::Library.Functions.ArrayMerge(aRooms, aSpaces);
                    }
                    else
                    {
                        return aSpaces;
                    }
                }

                cPreviousSpaceRoomFuncNo = "";

                // Each pass looks at one room and one space. The loop ends as soon as either list
                // runs out, and the leftover tail of the other list is handled below for each
                // type.
                while (((nRoomCounter <= nRoomMaxCounter) && (nSpaceCounter <= nSpaceMaxCounter)))
                {
                    oRoom = ((Torvoza.Galtenix.Classes.Room)(Vulcan.__Usual.ToObject(aRooms[((int)(nRoomCounter - 1))])));
                    oSpace = ((Torvoza.Galtenix.Classes.IfcSpace)(Vulcan.__Usual.ToObject(aSpaces[((int)(nSpaceCounter - 1))])));
                    // Only the space's number is trimmed; the room's RoomFunctionNumber is
                    // compared as stored.
                    cRoomFuncNo = VulcanRTFuncs.Functions.AllTrim((string)oSpace.GetProperty(new __Symbol("ROOMFUNCTIONNUMBER")));
                    // A space whose number equals the previous space's is set aside as space-only
                    // and does not use up a room. For example, spaces 1.01, 1.01, 1.02 against
                    // rooms 1.01, 1.02: the first 1.01 matches, the second 1.01 goes to
                    // aOnlySpaces, and 1.02 matches room 1.02.
                    if ((cRoomFuncNo == cPreviousSpaceRoomFuncNo))
                    {
                        aOnlySpaces.Add(__Usual.op_Implicit(oSpace));
                        nSpaceCounter = (nSpaceCounter + 1);
                        continue;
                    }
                    // The number is recorded before the comparison, so the next space with the
                    // same number is caught by the repeat check above whichever branch runs now.
                    cPreviousSpaceRoomFuncNo = cRoomFuncNo;
                    // On a match, the room and the space are linked both ways, and both counters
                    // move on.
                    if ((oRoom.RoomFunctionNumber == cRoomFuncNo))
                    {
                        aMergedRecords.Add(__Usual.op_Implicit(oRoom));
                        oRoom.IfcSpace = oSpace;
                        oSpace.Room = oRoom;
                        nRoomCounter = (nRoomCounter + 1);
                        nSpaceCounter = (nSpaceCounter + 1);
                    }
                    else if ((String.Compare(oRoom.RoomFunctionNumber, cRoomFuncNo) < 0))
                    {
                        // The room's number sorts first, so it has no space. The previous number
                        // is reset so that the same space, looked at again with the next room, is
                        // not taken for a repeat of itself. With rooms 1.01, 1.02 and space 1.02,
                        // room 1.01 goes here and the space then matches room 1.02; without the
                        // reset, that space would fall into aOnlySpaces.
                        aOnlyRooms.Add(__Usual.op_Implicit(oRoom));
                        cPreviousSpaceRoomFuncNo = "";
                        nRoomCounter = (nRoomCounter + 1);
                    }
                    else if ((String.Compare(oRoom.RoomFunctionNumber, cRoomFuncNo) > 0))
                    {
                        // The space's number sorts first, so it has no room. The room stays
                        // current, and the remembered number sends any following space with the
                        // same number through the repeat branch.
                        aOnlySpaces.Add(__Usual.op_Implicit(oSpace));
                        nSpaceCounter = (nSpaceCounter + 1);
                    }
                    else
                    {
                        // This branch runs only when String.Compare, which compares by culture,
                        // finds the two numbers equal while ==, which compares ordinally, does
                        // not. The pair is logged and the room is passed over.
                        global::Library.Functions.DebugOutput("ERROR - this state should never happend. Increasting room - room: ", oRoom.RoomFunctionNumber, 
                                " space: ", cRoomFuncNo);
                        nRoomCounter = (nRoomCounter + 1);
                    }
                }

                // Type 1 returns the rooms in their input order; what it adds is the IfcSpace
                // links set during the walk.
                if ((nType == 1))
                {
                    return aRooms;
                }
                else if ((nType == 2))
                {
                    #region acWhile
                    // The spaces ran out first, so every remaining room has no space.
                    while ((nRoomCounter <= nRoomMaxCounter))
                    {
                        aOnlyRooms.Add(aRooms[((int)(nRoomCounter - 1))]);
                        nRoomCounter = (nRoomCounter + 1);
                    }

                    #endregion acWhile
                    return aOnlyRooms;
                }
                else if ((nType == 3))
                {
                    #region acWhile
                    // The rooms ran out first, so every remaining space has no room.
                    while ((nSpaceCounter <= nSpaceMaxCounter))
                    {
                        aOnlySpaces.Add(aSpaces[((int)(nSpaceCounter - 1))]);
                        nSpaceCounter = (nSpaceCounter + 1);
                    }

                    #endregion acWhile

                    return aOnlySpaces;
                }
                else if ((nType == 4))
                {
                    // Matched rooms are complete once the walk ends, so no tail needs adding.
                    return aMergedRecords;
                }
                else if ((nType == 5))
                {
                    #region acWhile
                    // Type 5 adds the unwalked spaces as unmatched, then returns every room
                    // followed by all unmatched and repeated spaces.
                    while ((nSpaceCounter <= nSpaceMaxCounter))
                    {
                        aOnlySpaces.Add(aSpaces[((int)(nSpaceCounter - 1))]);
                        nSpaceCounter = (nSpaceCounter + 1);
                    }

                    #endregion acWhile
                    return global::Library.Functions.ArrayMerge(aRooms, aOnlySpaces);
                }
                else
                {
                    // An unrecognised type returns an empty array.
                    return new Vulcan.__Array(new __Usual[] {
                        });
                }
            }
            finally
            {
            }
        }

        /// <exclude/>
        [ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array _GetAllSpacesInModel(params Vulcan.__Usual[] _)
        {
            // Reads every IfcSpace in the project's EDM model, ordered by the configured
            // RoomFunctionNumber attribute. Returns an empty array when there is no EDM
            // connection, when the query fails or when it finds no rows. Returns null, after an
            // error box, when the configuration has no RoomFunctionNumber entry for IfcSpace.
            try
            {
                Vulcan.__Array aSpaces = new Vulcan.__Array(new __Usual[] {
                    });
                Vo.Library.EDMIConnection oEDM = oProject.EDM;
                soltaDex.edmiCOM.RemoteQuery remQuery = default(soltaDex.edmiCOM.RemoteQuery);

                uint r;
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oEDM)))
                {
                    return new Vulcan.__Array(new __Usual[] {
                        });
                }
                // The IFC configuration maps the logical attribute RoomFunctionNumber to the
                // model's own select expression and column alias.
                Vo.Library.IfcConfiguration oConfiguration = oEDM.Configuration;
                remQuery = oEDM.Query;
                Vo.Library.IfcConfigurationAttribute oConAttribute = oConfiguration.GetAttribute(
                        "IfcSpace", "RoomFunctionNumber");
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oConAttribute)))
                {
                    // The message is the language text filled in with IfcSpace, RoomFunctionNumber
                    // and the configuration's name.
                    new Vulcan.VO.ErrorBox(new __Usual[] {
                                    __Usual._NIL,
                                    global::Library.Functions.StringMergeArray(Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new Vulcan.__Array(new __Usual[] {
                                        "IfcSpace",
                                        "RoomFunctionNumber",
                                        oConfiguration.Name}))}).Show(new __Usual[0]);
                    return null;
                }

                // The server returns spaces already ordered by function number, using the alias
                // from the configuration.
                remQuery.OrderBy = oConAttribute.SelectAs;
                // The select asks for the GlobalID, the decomposing parent's GlobalID as
                // parentGlobalID and its id as parentID, followed by the columns the configuration
                // lists for IfcSpace.
                soltaDex.edmiCOM.QueryResult qrResult = remQuery.SelectInstances(
                        "IfcSpace", "GlobalID,Decomposes[1].RelatingObject->parentGlobalID, Decomposes[1].RelatingObject->parentID, " + 
                        oConfiguration.GetEdmiSelectByType("IfcSpace"), "", 0, 0, "", "", "", 0);
                // A failed query, no result object or zero rows all give an empty array rather
                // than null.
                if ((!(oEDM.Success()) || VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)qrResult)) 
                        || qrResult.NumberOfRows == 0))
                {
                    return new Vulcan.__Array(new __Usual[] {
                        });
                }
                else
                {
                    // Result rows are zero-based; the zero-row case returns above, so NumberOfRows
                    // - 1 is never negative here.
                    for (r = 0; (r <= (qrResult.NumberOfRows - 1)); r = (r + 1))
                    {
                        // Val turns the parent cell text into a number, giving 0 for non-numeric
                        // text. The row index is then passed to LoadFromEDM, which builds the
                        // space's properties, ROOMFUNCTIONNUMBER among them, from that row.
                        Torvoza.Galtenix.Classes.IfcSpace oSpace = new Torvoza.Galtenix.Classes.IfcSpace(
                                    qrResult.RowInstanceId(((int)(r))), 
                                    (int)VulcanRTFuncs.Functions.Val(qrResult.CellTextByName((long)r, "parent")), this.oProject);
                        oSpace.ParentID = (int)VulcanRTFuncs.Functions.Val(qrResult.CellTextByName((long)r, "parentID"));
                        oSpace.LoadFromEDM(qrResult, r);
                        aSpaces.Add(__Usual.op_Implicit(oSpace));
                    }

                    return aSpaces;
                }
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array _GetRoomsForSpaces(Vulcan.__Array aSpaces)
        {
            // Fetches the active rooms whose room_func_no equals the function number of any given
            // space, through _GetActiveRoomsInProject. It returns null when no spaces are given.
            try
            {
                uint nSpaces;
                string cExtraWhere = "";
                nSpaces = VulcanRTFuncs.Functions.ALen(aSpaces);

                if ((nSpaces == 0))
                {
                    return null;
                }
                // Builds one placeholder per space. For three spaces the text is " AND
                // (r.room_func_no = ?  OR r.room_func_no=? OR r.room_func_no=?) ". nSpaces is at
                // least 1 here, so nSpaces - 1 cannot wrap around as an unsigned value.
                cExtraWhere = " AND (r.room_func_no = ? " + VulcanRTFuncs.Functions.Replicate(" OR r.room_func_no=?", (nSpaces - 1)) + ") ";

                Vulcan.__Array aFuncNumbers = new Vulcan.__Array(new __Usual[] {
            });

                // The trimmed numbers are added in array order, one per space, matching the
                // placeholders one for one; repeated numbers only repeat an OR term.
                VulcanRTFuncs.Functions.AEval(aSpaces, new SpaceFuncNoCollectorBlock(aFuncNumbers));
                return this._GetActiveRoomsInProject(cExtraWhere, aFuncNumbers);
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array _GetSpacesByFuncNoPrefix(string cPrefix)
        {
            // Fetches the IfcSpaces whose configured function-number attribute begins with
            // cPrefix. Returns null when there is no EDM connection or configuration, or, after an
            // error box, when the RoomFunctionNumber entry is missing; returns an empty array when
            // the query fails or finds nothing.
            try
            {
                Vo.Library.EDMIConnection oEDM = oProject.EDM;

                string cRSIDs;
                uint r;
                soltaDex.edmiCOM.RemoteQuery remQuery = default(soltaDex.edmiCOM.RemoteQuery);



                if ((oEDM == null))
                {
                    return null;
                }
                Vo.Library.IfcConfiguration oConfiguration = oEDM.Configuration;
                if ((oConfiguration == null))
                {
                    return null;
                }
                remQuery = oEDM.Query;
                Vo.Library.IfcConfigurationAttribute oConAttribute = oConfiguration.GetAttribute(
                        "IfcSpace", "RoomFunctionNumber");
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oConAttribute)))
                {
                    new Vulcan.VO.ErrorBox(new __Usual[] {
                                    __Usual._NIL,
                                    global::Library.Functions.StringMergeArray(Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new Vulcan.__Array(new __Usual[] {
                                        "IfcSpace",
                                        "RoomFunctionNumber",
                                        oConfiguration.Name}))}).Show(new __Usual[0]);
                    return null;
                }
                remQuery.OrderBy = oConAttribute.SelectAs;
                // Compares the first n characters of the attribute with the prefix. For prefix
                // 2.1. the condition is SelectStatement[1:4]='2.1.'. Single quotes in the prefix
                // are doubled so they stay inside the quoted literal.
                cRSIDs = ((string)(oConAttribute.SelectStatement + "[1:" + VulcanRTFuncs.Functions.AsString((__Usual)((uint)(cPrefix.Length))) + "]='" + cPrefix.Replace("'", "''") + "'"));
                soltaDex.edmiCOM.QueryResult qrResult = remQuery.SelectInstances(
                        "IfcSpace", "GlobalID, Decomposes[1].RelatingObject->parentID, " + oConfiguration.GetEdmiSelectByType("IfcSpace"), 
                        cRSIDs, 0, 0, "", "", "", 0);
                if ((!(oEDM.Success()) || qrResult.NumberOfRows == 0))
                {
                    return new Vulcan.__Array(new __Usual[] {
                        });
                }

                Vulcan.__Array aResult = new Vulcan.__Array(new __Usual[] {
                    });
                for (r = 0; (r <= (qrResult.NumberOfRows - 1)); r = (r + 1))
                {
                    // The space gets its parent from the parent cell and its ParentID from the
                    // parentID alias, then LoadFromEDM reads the rest of row r.
                    Torvoza.Galtenix.Classes.IfcSpace oSpace = new Torvoza.Galtenix.Classes.IfcSpace(
                                qrResult.RowInstanceId(((int)(r))), 
                                (int)VulcanRTFuncs.Functions.Val(qrResult.CellTextByName((long)r, "parent")), this.oProject);
                    oSpace.ParentID = (int)VulcanRTFuncs.Functions.Val(qrResult.CellTextByName((long)r, "parentID"));
                    oSpace.LoadFromEDM(qrResult, r);
                    aResult.Add(__Usual.op_Implicit(oSpace));
                }

                return aResult;
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array ExtractRoomsWithSpaces(Vulcan.__Array aRooms)
        {
            // Fetches the spaces that match the given rooms' numbers and returns only the rooms
            // that got a space, linking each pair. aRooms must be in function-number order. When
            // no spaces come back, the empty-side rule of the merge returns the empty space array.
            try
            {
                __Array ExtractRoomsWithSpaces = default(__Array);
                Vulcan.__Array aSpaces = this._GetSpacesForRooms(aRooms);
                ExtractRoomsWithSpaces = this._MergeRoomsAndSpaces(aRooms, aSpaces, 4);
                return ExtractRoomsWithSpaces;
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array _GetSpacesForRooms(Vulcan.__Array aRooms)
        {
            // Fetches the IfcSpaces whose function number equals one of the rooms' numbers. Under
            // 100 rooms, the numbers go into the EDM condition. From 100 rooms up, the condition
            // stays empty, so every space is read and filtered locally against cFuncNos. Returns
            // an empty array on no rooms, a missing connection, configuration or query, a failed
            // query or zero rows; returns null after an error box when the attribute entry is
            // missing.
            HashSet<string> cFuncNos = null;
            try
            {
                uint nCounter;
                uint nRoomCount = VulcanRTFuncs.Functions.ALen(aRooms);
                if ((nRoomCount == 0))
                {
                    return new Vulcan.__Array(new __Usual[] {
                        });
                }

                Vo.Library.EDMIConnection oEDM = oProject.EDM;
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oEDM)))
                {
                    return new Vulcan.__Array(new __Usual[] {
                        });
                }

                Vo.Library.IfcConfiguration oConfiguration = oEDM.Configuration;
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oConfiguration)))
                {
                    return new Vulcan.__Array(new __Usual[] {
                        });
                }

                soltaDex.edmiCOM.RemoteQuery remQuery = oEDM.Query;
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)remQuery)))
                {
                    return new Vulcan.__Array(new __Usual[] {
                        });
                }

                Vo.Library.IfcConfigurationAttribute oConAttribute = oConfiguration.GetAttribute(
                        "IfcSpace", "RoomFunctionNumber");

                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oConAttribute)))
                {
                    new Vulcan.VO.ErrorBox(new __Usual[] {
                                    __Usual._NIL,
                                    global::Library.Functions.StringMergeArray(Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new Vulcan.__Array(new __Usual[] {
                                        "IfcSpace",
                                        "RoomFunctionNumber",
                                        oConfiguration.Name}))}).Show(new __Usual[0]);
                    return null;
                }

                remQuery.OrderBy = oConAttribute.SelectAs;
                string cRFQ = "";
                // For rooms 1.01 and 2.03 the condition is (Sel ='1.01') OR (Sel ='2.03'), where
                // Sel is the configured select statement. A null room number becomes '' and quotes
                // are doubled.
                if ((nRoomCount < 100))
                {
                    StringBuilder cRFQSB = new StringBuilder();
                    for (nCounter = 1; (nCounter <= nRoomCount); nCounter = nCounter + 1)
                    {
                        Torvoza.Galtenix.Classes.Room oRoom = ((Torvoza.Galtenix.Classes.Room)(Vulcan.__Usual.ToObject(aRooms[((int)(nCounter - 1))])));
                        if (nCounter > 1) { cRFQSB.Append(" OR "); }
                        cRFQSB.Append("(").Append(oConAttribute.SelectStatement).Append(" ='").Append((oRoom.RoomFunctionNumber ?? "").Replace("'", "''")).Append("')");
                    }
                    cRFQ = cRFQSB.ToString();
                }
                else
                {
                    // The set removes duplicate numbers, and its lookups give exact,
                    // case-sensitive matches for the local filter below.
                    cFuncNos = new HashSet<string>();
                    for (nCounter = 1; (nCounter <= nRoomCount); nCounter = (nCounter + 1))
                    {
                        cFuncNos.Add(((Torvoza.Galtenix.Classes.Room)(Vulcan.__Usual.ToObject(aRooms[((int)(nCounter - 1))]))).RoomFunctionNumber);
                    }
                }

                string cSelect = "GlobalID, Decomposes[1].RelatingObject->parentID, " + oConfiguration.GetEdmiSelectByType(
                        "IfcSpace");
                // With an empty condition, as in _GetAllSpacesInModel, every IfcSpace in the model
                // is returned.
                soltaDex.edmiCOM.QueryResult qrSpaces = remQuery.SelectInstances(
                        "IfcSpace", cSelect, cRFQ, 0, 0, "", "", "", 0);
                if ((!(oEDM.Success()) || qrSpaces.NumberOfRows == 0))
                {
                    return new Vulcan.__Array(new __Usual[] {
                        });
                }

                Vulcan.__Array aSpaces = new Vulcan.__Array(new __Usual[] {
                    });
                for (nCounter = 0; (nCounter <= (qrSpaces.NumberOfRows - 1)); nCounter = (nCounter + 1))
                {
                    if ((nRoomCount >= 100))
                    {
                        // Only on the large-list path: the untrimmed roomfunctionnumber cell must
                        // be in the room set, otherwise the row is skipped.
                        if ((cFuncNos.Contains(qrSpaces.CellTextByName((long)nCounter, "roomfunctionnumber")) == false))
                        {
                            continue;
                        }
                    }

                    // Here the parent comes from the parentID alias, and no separate ParentID is
                    // set, unlike the other space readers.
                    Torvoza.Galtenix.Classes.IfcSpace oSpace = new Torvoza.Galtenix.Classes.IfcSpace(
                                qrSpaces.RowInstanceId(((int)(nCounter))), 
                                (int)VulcanRTFuncs.Functions.Val(qrSpaces.CellTextByName((long)nCounter, "parentID")), this.oProject);
                    oSpace.LoadFromEDM(qrSpaces, nCounter);
                    aSpaces.Add(__Usual.op_Implicit(oSpace));

                }

                return aSpaces;
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array ReadAndAssignSpacesToRooms(Vulcan.__Array aRooms, bool lRoomsAreSortedOnFuncNo)
        {
            try
            {
                __Array ReadAndAssignSpacesToRooms = default(__Array);
                Vulcan.__Array aNewRooms;
                Vulcan.__Array aSpaces;
                // The merge needs rooms in ascending function-number order; when the caller says
                // they are not, RoomFuncNoOrderBlock is used to order them before spaces are
                // fetched.
                if (lRoomsAreSortedOnFuncNo)
                {
                    aNewRooms = aRooms;
                }
                else
                {
                    aNewRooms = VulcanRTFuncs.Functions.ACloneShallow(aRooms);
                    aNewRooms = VulcanRTFuncs.Functions.ASort(new __Usual[] {
                        aRooms,
                        __Usual._NIL,
                        __Usual._NIL,
                        (__Usual)(Vulcan.Codeblock)new RoomFuncNoOrderBlock()});
                }

                aSpaces = this._GetSpacesForRooms(aNewRooms);
                // Type 1 returns the rooms, with IfcSpace set on every room that found a space.
                ReadAndAssignSpacesToRooms = this._MergeRoomsAndSpaces(aRooms, aSpaces, 1);
                return ReadAndAssignSpacesToRooms;
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array _GetZones(string cCondition)
        {
            // Builds an IfcZone for each IfcZone instance that meets cCondition, using its
            // instance id, GlobalId, the parent of its first group assignment, Name and
            // Description, and also sets ObjectType. Returns null, never an empty array, when
            // there is no EDM connection, the query fails or no rows match.
            try
            {
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oProject.EDM)))
                {
                    return null;
                }

                #region local
                soltaDex.edmiCOM.QueryResult qrResult = this.oProject.EDM.Query.SelectInstances(
                        "IfcZone", "GlobalId, HasAssignments[1].RelatingGroup->parent, Name, Description, ObjectType", 
                        cCondition, 0, 0, "", "", "", 0);
                #endregion local
                if ((!(oProject.EDM.Success()) || qrResult.NumberOfRows == 0))
                {
                    return null;
                }

                Vulcan.__Array aZones = new Vulcan.__Array(new __Usual[] {
                    });
                for (int i = 0; (i <= (qrResult.NumberOfRows - 1)); i = (i + 1))
                {
                    Torvoza.Galtenix.Classes.IfcZone oZone = new Torvoza.Galtenix.Classes.IfcZone(
                                qrResult.RowInstanceId(i), qrResult.CellTextByName((long)i, "GlobalId"), 
                                (int)VulcanRTFuncs.Functions.Val(qrResult.CellTextByName((long)i, "parent")), 
                                qrResult.CellTextByName((long)i, "Name"), qrResult.CellTextByName((long)i, "Description"), oProject);
                    oZone.ObjectType = qrResult.CellTextByName((long)i, "ObjectType");
                    aZones.Add(__Usual.op_Implicit(oZone));
                }

                return aZones;
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array CheckEquipment(Torvoza.Galtenix.Classes.Room oRoom)
        {
            try
            {
                // Runs _DoCheckEquipment for the room with no article given.
                return this._DoCheckEquipment(oRoom, (Torvoza.Galtenix.Classes.Article)null);
            }
            finally
            {
            }
        }

        /// <exclude/>
        [ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array GetAllButFunctionalZones(params Vulcan.__Usual[] _)
        {
            try
            {
                // Selects zones whose ObjectType is anything other than Functional Zone;
                // GetFunctionalZones uses the matching equality test.
                return this._GetZones("ObjectType<>'Functional Zone'");
            }
            finally
            {
            }
        }

        /// <exclude/>
        [ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array GetFunctionalZones(params Vulcan.__Usual[] _)
        {
            try
            {
                // Selects only zones whose ObjectType is exactly Functional Zone.
                return this._GetZones("ObjectType='Functional Zone'");
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array GetClassificationReferences()
        {
            // Builds one IfcClassificationReference per instance in the model, with its Name and
            // ItemReference. Returns null when there is no EDM connection, the query fails or
            // there are no rows.
            try
            {
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oProject.EDM)))
                {
                    return null;
                }

                #region local
                soltaDex.edmiCOM.QueryResult qrResult = this.oProject.EDM.Query.SelectInstances(
                        "IfcClassificationReference", "Name, ItemReference", "", 0, 0, "", "", "", 0);
                #endregion local
                if ((!(oProject.EDM.Success()) || qrResult.NumberOfRows == 0))
                {
                    return null;
                }

                Vulcan.__Array aClassifications = new Vulcan.__Array(new __Usual[] {
                    });
                for (int i = 0; (i <= (qrResult.NumberOfRows - 1)); i = (i + 1))
                {
                    Torvoza.Galtenix.Classes.IfcClassificationReference oClassification = new Torvoza.Galtenix.Classes.IfcClassificationReference(
                                qrResult.RowInstanceId(i), 
                                qrResult.CellTextByName((long)i, "Name"), oProject);
                    // ItemReference is stored as the cell text, wrapped in a usual.
                    oClassification.ItemReference = ((__Usual)(qrResult.CellTextByName((long)i, "ItemReference")));
                    aClassifications.Add(__Usual.op_Implicit(oClassification));
                }

                return aClassifications;
            }
            finally
            {
            }
        }

        /// <exclude/>
        [ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array GetRoomsWithNoSpaces(params Vulcan.__Usual[] _)
        {
            try
            {
                // Loads all active rooms and all model spaces and merges them with type 2, which
                // returns the rooms whose function number no space has.
                __Array GetRoomsWithNoSpaces = default(__Array);
                Vulcan.__Array aRooms = this._GetActiveRoomsInProject("", null);
                Vulcan.__Array aSpaces = this._GetAllSpacesInModel();
                GetRoomsWithNoSpaces = this._MergeRoomsAndSpaces(aRooms, aSpaces, 2);
                return GetRoomsWithNoSpaces;
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array GetRoomWhereClauseData()
        {
            // Returns a two-item array: a placeholder text with one ? per value, separated by
            // commas, and the array of values. Spaces whose number cell is empty are left out and
            // duplicates are kept, so numbers 1.01, empty, 1.02 give "?,?" with {1.01, 1.02}.
            // Returns null when the attribute entry is missing, the query fails or the model has
            // no spaces.
            try
            {
                Vo.Library.EDMIConnection oEDM = oProject.EDM;
                soltaDex.edmiCOM.RemoteQuery remQuery = oEDM.Query;
                Vo.Library.IfcConfiguration oConfiguration = oEDM.Configuration;
                string cSelect = "";
                Vo.Library.IfcConfigurationAttribute oConAttribute = oConfiguration.GetAttribute("IfcSpace", "RoomFunctionNumber");
                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oConAttribute)))
                {
                    new Vulcan.VO.ErrorBox(new __Usual[] {
                    __Usual._NIL,
                    global::Library.Functions.StringMergeArray(Language.GetLang("LANG_MISSING_IFC_CONFIGURATION_ENTRY_UNABLE_TO_CONTINUE"), new Vulcan.__Array(new __Usual[] {
                        "IfcSpace",
                        "RoomFunctionNumber",
                        oConfiguration.Name}))}).Show(new __Usual[0]);
                    return null;
                }
                remQuery.OrderBy = oConAttribute.SelectAs;
                // Only the RoomFunctionNumber cell is read below; the GlobalID and parent columns
                // are selected but not used.
                cSelect = "GlobalID,Decomposes[1].RelatingObject.GlobalId->parent," + oConfiguration.GetEdmiSelectByType("IfcSpace");
                soltaDex.edmiCOM.QueryResult qrSpaces = remQuery.SelectInstances("IfcSpace", cSelect, "", 0, 0, "", "", "", 0);
                if (!oEDM.Success() || qrSpaces.NumberOfRows == 0)
                {
                    return null;
                }

               string cRoomFuncNo = "";
              StringBuilder sbWhereClause = new StringBuilder();
              Vulcan.__Array arrValues = default(__Array);

              // Always true once the zero-row check above has passed, so arrValues is always
              // created before the loop.
              if (qrSpaces.NumberOfRows > 0)
              {
                arrValues = new Vulcan.__Array(new __Usual[] {});
                for (int i = 0; (i <= (qrSpaces.NumberOfRows - 1)); i = (i + 1))
                {
                   cRoomFuncNo = qrSpaces.CellTextByName((long)i, "RoomFunctionNumber");
                    if (!VulcanRTFuncs.Functions.Empty((__Usual)cRoomFuncNo))
                    {
                    arrValues.Add(cRoomFuncNo);
                    // The first value gets a bare ?, and each later value gets ,? so that no comma
                    // leads the list.
                    if (VulcanRTFuncs.Functions.ALen(arrValues) > 1) {sbWhereClause.Append(",?");}else{sbWhereClause.Append("?");}
                  }
                }
              }
              return new Vulcan.__Array(new __Usual[]{ sbWhereClause.ToString(), arrValues});
            }
            finally
            {
            }
        }

        /// <exclude/>
        [ClipperCallingConvention(new string[] { })]
        public virtual Vulcan.__Array GetSpacesWithDuplicateNames(params Vulcan.__Usual[] _)
        {
            try
            {
                // Returns every space whose trimmed function number is shared with at least one
                // other space. The method relies on _GetAllSpacesInModel returning spaces ordered
                // by that number, so that spaces sharing a number sit next to each other. Each
                // returned space is also linked to a room with that number when one exists.
                __Array GetSpacesWithDuplicateNames = default(__Array);
                Vulcan.__Array aOnlySpaces;
                Vulcan.__Array aSpaces;
                uint nCounter;
                uint nCounterMaxCounter;
                string cRoomFuncNo = "";
                string cPreviousCheck = "";
                aOnlySpaces = new Vulcan.__Array(new __Usual[] {
                    });
                aSpaces = this._GetAllSpacesInModel();
                cPreviousCheck = "";
                Torvoza.Galtenix.Classes.IfcSpace oCurrentSpace;
                Torvoza.Galtenix.Classes.IfcSpace oPreviousSpace = null;
                // lHelpLastOne is true while a run of equal numbers is still open. Within a run,
                // each space is added when its successor is seen, and the last one is added when a
                // different number arrives or the loop ends. For numbers A, B, B, B, C: space 2 is
                // added at space 3, space 3 at space 4, and space 4 when C closes the run.
                bool lHelpLastOne = false;
                nCounterMaxCounter = VulcanRTFuncs.Functions.ALen(aSpaces);
                for (nCounter = 1; (nCounter <= nCounterMaxCounter); nCounter = (nCounter + 1))
                {
                    oCurrentSpace = ((Torvoza.Galtenix.Classes.IfcSpace)(Vulcan.__Usual.ToObject(aSpaces[((int)(nCounter - 1))])));
                    cRoomFuncNo = VulcanRTFuncs.Functions.AllTrim((string)oCurrentSpace.GetProperty(new __Symbol("ROOMFUNCTIONNUMBER")));
                    // The oPreviousSpace check keeps the very first space from matching the
                    // starting value "" when its own number is empty.
                    if (((cRoomFuncNo == cPreviousCheck) 
                                && !VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oPreviousSpace))))
                    {
                        aOnlySpaces.Add(__Usual.op_Implicit(oPreviousSpace));
                        lHelpLastOne = true;
                    }
                    else if (lHelpLastOne)
                    {
                        aOnlySpaces.Add(__Usual.op_Implicit(oPreviousSpace));
                        lHelpLastOne = false;
                    }

                    cPreviousCheck = cRoomFuncNo;
                    oPreviousSpace = oCurrentSpace;
                }

                // A run that reaches the end of the list has its last space added here.
                if (lHelpLastOne)
                {
                    aOnlySpaces.Add(__Usual.op_Implicit(oPreviousSpace));
                }

                // The merge's return value is ignored; it runs only to set the room links. Because
                // the merge treats repeated numbers as space-only, just one space in each run gets
                // its Room set.
                Vulcan.__Array aDummyRooms = this._GetRoomsForSpaces(aOnlySpaces);
                this._MergeRoomsAndSpaces(aDummyRooms, aOnlySpaces, 1);
                GetSpacesWithDuplicateNames = aOnlySpaces;
                return GetSpacesWithDuplicateNames;
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array GetSpatialStructure()
        {
            try
            {
                // Builds the spatial tree with the factory: projects, then sites under projects,
                // buildings under sites or projects, and storeys under buildings, sites or
                // projects. Each level is given the merged lists of possible parents. The storey
                // array is not kept. The result is left at its default when there are no projects,
                // which also keeps MergeIfcProjects from reading element 0 of an empty container
                // list.
                __Array GetSpatialStructure = default(__Array);
                Vulcan.__Array aProjects = default(__Array);
                Vulcan.__Array aOutput = default(__Array);
                Torvoza.Galtenix.Classes.IfcSpatialStructureElementFactory oFactory = new Torvoza.Galtenix.Classes.IfcSpatialStructureElementFactory(Vulcan.__Usual.op_Implicit(
                            this.oProject));
                aProjects = ((Vulcan.__Array)(oFactory.GetProjects(new __Usual[0])));
                Vulcan.__Array aIfcSites = oFactory.Build("IfcSite", aProjects);
                Vulcan.__Array aIfcBuildings = oFactory.Build("IfcBuilding", global::Library.Functions.ArrayMerge(aIfcSites, aProjects));
                oFactory.Build("IfcBuildingStorey", global::Library.Functions.ArrayMerge(global::Library.Functions.ArrayMerge(aIfcBuildings, aIfcSites), aProjects));
                if ((VulcanRTFuncs.Functions.ALen(aProjects) != 0))
                {
                    aOutput = this.MergeIfcProjects(aProjects);
                }

                GetSpatialStructure = aOutput;
                return GetSpatialStructure;
            }
            finally
            {
            }
        }

        /// <summary>
        /// Groups the IfcProjects by Label, ignoring case, into containers numbered 1, 2, … in the
        /// order first seen. Each container then merges its level below through MergeLevelBelow,
        /// which receives the next free number and returns the updated one. The final number is
        /// stored on the first container, and the containers are sorted by label. For labels A, a,
        /// B there are two containers, 1 and 2, and the counter is 3 before the level merges. At
        /// least one project is required.
        /// </summary>
        private Vulcan.__Array MergeIfcProjects(Vulcan.__Array aProjects)
        {
            try
            {
                int nCounter;
                int nTargetCounter;
                Torvoza.Galtenix.Classes.IfcProject oIfcProject;
                Vulcan.__Array aContainer = new Vulcan.__Array(new __Usual[] {
                    });
                Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oNewProject;
                int nContainerCounter = 1;
                for (nCounter = 1; (nCounter <= (int)VulcanRTFuncs.Functions.ALen(aProjects)); nCounter = (nCounter + 1))
                {
                    oIfcProject = ((Torvoza.Galtenix.Classes.IfcProject)(Vulcan.__Usual.ToObject(aProjects[((int)(nCounter - 1))])));
                    // AScan gives the 1-based position of a container with the same label, or 0
                    // when there is none.
                    nTargetCounter = (int)(VulcanRTFuncs.Functions.AScan(new __Usual[] {
                        aContainer,
                        (__Usual)(Vulcan.Codeblock)new ProjectLabelMatchBlock(oIfcProject)}));
                    if ((nTargetCounter <= 0))
                    {
                        int nNewContainerNo = nContainerCounter;
                        nContainerCounter = (nContainerCounter + 1);
                        oNewProject = new Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer(
                                    nNewContainerNo, "IfcProject", oIfcProject.Label, this.oProject);
                        aContainer.Add(__Usual.op_Implicit(oNewProject));
                    }
                    else
                    {
                        oNewProject = ((Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)(Vulcan.__Usual.ToObject(aContainer[((int)(nTargetCounter - 1))])));
                    }

                    oNewProject.AddChildElement(oIfcProject);
                }

                #region acFor
                for (nCounter = 1; (nCounter <= (int)VulcanRTFuncs.Functions.ALen(aContainer)); nCounter = (nCounter + 1))
                {
                    Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer oComponent = ((Torvoza.Galtenix.Classes.IfcSpatialStructureElementContainer)(Vulcan.__Usual.ToObject(aContainer[((int)(nCounter - 1))])));
                    // The counter is carried through the containers, so numbers handed out below
                    // stay unique across all of them.
                    nContainerCounter = (int)(oComponent.MergeLevelBelow(nContainerCounter));
                }

                #endregion acFor
                // The final counter is written to the first container's ContainerCounter before
                // sorting, so it goes to the first container in first-seen order.
                VulcanRTFuncs.Functions.IVarPut(Vulcan.__Usual.ToObject(aContainer[0]), 
                        "ContainerCounter", nContainerCounter);
                // ASort works on aContainer in place, so its return value is not needed.
                VulcanRTFuncs.Functions.ASort(new __Usual[] {
                            aContainer,
                            __Usual._NIL,
                            __Usual._NIL,
                            (__Usual)(Vulcan.Codeblock)new ProjectLabelOrderBlock()});
                return aContainer;
            }
            finally
            {
            }
        }


        /// <exclude/>
        public virtual Vulcan.__Array ImportSpaceTypes(Vulcan.__Array aFiles, Vulcan.VO.Window oWin)
        {
            // Loads the given IFC files into a temporary model, lists its IfcSpaceType rows for
            // the user to choose from, and for each chosen row creates or updates a standard room
            // and imports its property sets. Returns the saved standard rooms. Returns null when
            // the temporary model cannot be opened, no types are found, the dialog is cancelled, a
            // save fails or an EDM exception is caught.
            Vo.Library.ProgressBarDialog oDialog = default(Vo.Library.ProgressBarDialog);
            try
            {
                Vulcan.__Array aStdRoomIDs = new Vulcan.__Array(new __Usual[] {
                    });
                Vulcan.__Array aSelectedRowIDs;
                int nFileCount;
                int nFileCounter;
                int nCounter;
                Torvoza.Galtenix.Classes.StdRFPFieldDataManager oFieldDataManager;
                string cLog = "";
                string cDynGuiData = "";
                string cFuncNo = "";
                Domain.DynGui.WindowCache oWindowCache = this.oProject.RFPWindowCache;

                // tcm owns the temporary model. Errors while opening it are shown in a message box
                // and not rethrown, and the emptiness check below decides whether to continue.
                EDMTempConnectionManager tcm = new EDMTempConnectionManager(this.oProject);
                try
                {
                    // tempModel klargï¿½res
                    this.oConnection = tcm.OpenTemporaryModel();
                }
                catch (EdmManagerException e)
                {
                    global::Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, (Vulcan.VO.Window)null);
                }
                catch (EdmException e)
                {
                    global::Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, (Vulcan.VO.Window)null);
                }

                if (VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)this.oConnection)))
                {
                    return null;
                }

                // The finally of this try ends the progress dialog and closes the temporary model,
                // on every early return as well.
                try
                {
                    nFileCount = (int)VulcanRTFuncs.Functions.ALen(aFiles);
                    for (nFileCounter = 1; (nFileCounter <= nFileCount); nFileCounter = (nFileCounter + 1))
                    {
                        // All files go into the same temporary model, so the query below sees the
                        // space types of every file together.
                        tcm.LoadFileToTemporaryModel(((string)(aFiles[((int)(nFileCounter - 1))])));
                    }

                    soltaDex.edmiCOM.RemoteQuery oQuery = this.oConnection.Query;
                    // Empty select and condition arguments read all IFCSPACETYPE instances.
                    soltaDex.edmiCOM.QueryResult qrSpaces = oQuery.SelectInstances("IFCSPACETYPE", "", "", 0, 0, "", "", "", 0);
                    if ((!(oConnection.Success()) || qrSpaces.NumberOfRows == 0))
                    {
                        return null;
                    }

                    // Shows the Name and Description of each row, with checkboxes, and every row
                    // starts out selected.
                    Vo.Library.ListSelectorDialog dlg = new Vo.Library.ListSelectorDialog(Vulcan.__Usual.op_Implicit(
                                oWin), Vulcan.__Usual.op_Implicit(oProject));
                    dlg.ListViewColumFields = new Vulcan.__Array(new __Usual[] {
                            "Name",
                            "Description"});
                    dlg.ListViewColumNames = new Vulcan.__Array(new __Usual[] {
                            Language.GetLang("LANG_NO"),
                            Language.GetLang("LANG_NAME")});
                    dlg.ListViewColumWidth = new Vulcan.__Array(new __Usual[] {
                            10,
                            20});
                    dlg.CheckBoxes = true;
                    dlg.BuildListView();
                    dlg.FillFromEdmQuery(qrSpaces);
                    dlg.SelectAll();
                    dlg.Caption = Language.GetLang("LANG_CHOOSE_ITEMS_TO_IMPORT");
                    dlg.Show(new __Usual[] {
                            3});
                    // A dialog result of 0 ends the import before any standard room is written.
                    if ((dlg.Result == (__Usual)0))
                    {
                        return null;
                    }

                    aSelectedRowIDs = dlg.GetSelectedValues(new __Symbol("NAME"));
                    BuildIfcPropertyNameFieldCacheMap("rfp");

                    // The progress range runs from 0 to rows - 1, and Position is set to nCounter
                    // + 1 after each imported row.
                    int finalValue = (qrSpaces.NumberOfRows - 1);
                    oDialog = new Vo.Library.ProgressBarDialog(Vulcan.__Usual.op_Implicit(oWin));
                    oDialog.Range = new Vulcan.VO.Range(0, finalValue);
                    oDialog.Caption = Language.GetLang("LANG_IMPORTING");
                    oDialog.Show(new __Usual[] {
                            3});
                    VulcanVOGUIClasses.Functions.ApplicationExec(new __Usual[] {
                            1});

                    for (nCounter = 0; (nCounter <= finalValue); nCounter = (nCounter + 1))
                    {
                        // A row is imported only when AScan finds its zero-based index nCounter
                        // among the selected values.
                        if ((VulcanRTFuncs.Functions.AScan(new __Usual[] {
                                        aSelectedRowIDs,
                                        nCounter}) == 0))
                        {
                            continue;
                        }

                        Torvoza.Galtenix.Classes.StandardRoom oStdRoom = new Torvoza.Galtenix.Classes.StandardRoom(0, this.oProject);
                        cFuncNo = qrSpaces.CellTextByName((long)nCounter, "Name");
                        // LoadFromFuncNo fills oStdRoom when a standard room with this Name
                        // already exists. The user is then asked whether to update it. Answering
                        // no replaces it with a new standard room that is saved at once, and a
                        // failed save aborts the whole import with null, leaving earlier rows
                        // saved. Answering yes updates the existing one. When no standard room
                        // exists, the fresh object is filled in and saved below.
                        if ((oStdRoom.LoadFromFuncNo(cFuncNo) 
                                    && !global::Library.Functions.YesNoBox(
                                            Language.GetLang("LANG_CREATE_NEW_OR_UPDATE"), 
                                            Language.GetLang("LANG_UPDATE_STD_ROOM_INFO") + (object)"\r\n" + oStdRoom.RoomFunctionNumber + " - " + oStdRoom.Name + "\r\n" + 

                                    "\r\n" + 
                                    Language.GetLang("LANG_WITH_INFO_FROM") + (object)"\r\n" + cFuncNo + " - " + qrSpaces.CellTextByName((long)nCounter, "Description") + 
                                    "\r\n" + "\r\n" + Language.GetLang("LANG_NEW_ANSWER_NO"), oWin)))
                        {
                            oStdRoom = new Torvoza.Galtenix.Classes.StandardRoom(0, this.oProject);
                            if ((oStdRoom.Save() == false))
                            {
                                return null;
                            }
                        }

                        oDialog.AppendProgress(qrSpaces.CellTextByName((long)nCounter, "Name") + " - " + qrSpaces.CellTextByName((long)nCounter, "Description"));
                        oDialog.Position = nCounter + 1;

                        // The IFC Name becomes the function number and the Description becomes the
                        // standard room's name, and the room is saved before its property data is
                        // imported.
                        oStdRoom.RoomFunctionNumber = cFuncNo;
                        oStdRoom.Name = qrSpaces.CellTextByName((long)nCounter, "Description");

                        oStdRoom.Save();

                        // A stored query on the temporary connection reads the property sets of
                        // this type object, given the row's instance id converted to an integer.
                        soltaDex.edmiCOM.QueryResult dynqrPropSets = this.oConnection.ExecuteQuerySimple("galteNix", 
                           "GetPropertiesFromIfcTypeObjectAsGaltenixSpec", new Vulcan.__Array(new __Usual[] {
                               (__Usual)global::Library.Functions.FromDBToInt((__Usual)qrSpaces.RowInstanceId(nCounter))}), false);
                        // The field data manager is bound to this standard room, so _ImportDynData
                        // writes to it. Any non-empty text it returns is logged under the room's
                        // function number.
                        oFieldDataManager = new StdRFPFieldDataManager(this.oProject);
                        oFieldDataManager.Item = oStdRoom;

                        
                        // Nu kï¿½rer import
                        cDynGuiData = this._ImportDynData(dynqrPropSets, oFieldDataManager, oWindowCache);
                        if ((VulcanRTFuncs.Functions.Empty((__Usual)cDynGuiData) == false)){
                            cLog = cLog + (object)oStdRoom.RoomFunctionNumber + ": " + "\r\n" + cDynGuiData + "\r\n" + "\r\n";
                        }

                        aStdRoomIDs.Add(__Usual.op_Implicit(oStdRoom));
                    }

                    // The log box is shown only when at least one room produced log text.
                    if ((VulcanRTFuncs.Functions.Empty((__Usual)cLog) == false))
                    {
                        new Vo.Library.MLInfoLogBox(Vulcan.__Usual.op_Implicit(oWin), Language.GetLang("LANG_LOG"), cLog).Show(new __Usual[0]);
                    }

                    return aStdRoomIDs;
                }
                catch (EdmManagerException e)
                {
                    global::Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, (Vulcan.VO.Window)null);
                }
                catch (EdmException e)
                {
                    global::Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, (Vulcan.VO.Window)null);
                }
                finally
                {
                    if ((VulcanRTFuncs.Functions.Empty(Vulcan.__Usual.op_Implicit((object)oDialog)) == false))
                    {
                        oDialog.EndDialog(1);
                    }

                    // Closing the temporary model has its own handlers, so a close failure is
                    // reported and does not escape the finally.
                    try
                    {
                        tcm.CloseTemporaryModel();
                    }
                    catch (EdmManagerException e)
                    {
                        global::Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, (Vulcan.VO.Window)null);
                    }
                    catch (EdmException e)
                    {
                        global::Library.Functions.ErrorMsgBox(Language.GetLang("LANG_ERROR"), e.Message, (Vulcan.VO.Window)null);
                    }

                }

                return null;
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual Vulcan.__Array ReadAndAssignSpacesToRoomsForLevel(Torvoza.Galtenix.Classes.RoomLevel oLevel, Vulcan.__Array 
                aRooms)
        {
            try
            {
                // Computes the level's function-number prefix, fetches the spaces whose number
                // starts with it, and merges them with type 5: every given room followed by the
                // level's spaces that have no room. aRooms must be in function-number order; a
                // null space list is treated as empty by the merge.
                __Array ReadAndAssignSpacesToRoomsForLevel = default(__Array);
                Vulcan.__Array aSpaces;
                string cPreFix = "";
                cPreFix = ((string)(this.GetRoomLevelQueryPrefix(oLevel)));
                aSpaces = ((Vulcan.__Array)(this._GetSpacesByFuncNoPrefix(cPreFix)));
                ReadAndAssignSpacesToRoomsForLevel = ((Vulcan.__Array)(this._MergeRoomsAndSpaces(aRooms, aSpaces, 5)));
                return ReadAndAssignSpacesToRoomsForLevel;
            }
            finally
            {
            }
        }

        /// <exclude/>
        public virtual string GetRoomLevelQueryPrefix(Torvoza.Galtenix.Classes.RoomLevel oLevel)
        {
            try
            {
              // Returns FullNo, with a separator added when the level has children. Without the
              // separator, prefix 2.1 would also match numbers starting with 2.10. For FullNo 2.1,
              // Depth 2 and an array preference of -^_^. the split gives -, _, . and the result is
              // 2.1_. With no array preference, the single preference (default .) gives 2.1. A
              // level without children returns 2.1 unchanged.
              string GetRoomLevelQueryPrefix = default(string);
              string cPrefix = "";
              string funcNoSeperator = "";
              string cPreferenceFuncNoSeperator = "";
              cPrefix = oLevel.FullNo;
              if (oLevel.HasChildren)
              {
                // DROF-11752: Read the prefix with a user preference containing the ability to specify a separator for each level in the RoomFunctionNumber.
                // When no user preference is found, the default separator '.' is used.
                funcNoSeperator = (this.oProject.AppData).GetPreferenceValue("func_no_room_level_seperator", ".");
                cPreferenceFuncNoSeperator = (this.oProject.AppData).GetPreferenceValue("func_no_room_level_seperator_array", "");
                if ((!VulcanRTFuncs.Functions.Empty(cPreferenceFuncNoSeperator)))
                {
                  string[] funcNoSeperatorArray = cPreferenceFuncNoSeperator.Split('^');
                  // When the array has fewer entries than Depth, the single separator preference
                  // is kept.
                  if (oLevel.Depth > 0 && !(funcNoSeperatorArray.Length < oLevel.Depth))
                  {
                    // Depth is treated as 1-based; a depth of zero keeps the single separator.
                    funcNoSeperator = funcNoSeperatorArray[oLevel.Depth-1];
                  }
                }
                cPrefix = cPrefix + funcNoSeperator;
              }
              GetRoomLevelQueryPrefix = cPrefix;
              return GetRoomLevelQueryPrefix;
            }
            finally
            {
            }
        }

        /// <summary>
        /// AEval callback that appends each space's trimmed ROOMFUNCTIONNUMBER to the array given
        /// at construction; the caller reads that same array afterwards.
        /// </summary>
        private sealed class SpaceFuncNoCollectorBlock : Vulcan.Codeblock
        {
            /// <summary>
            /// The caller's array, held by reference, so additions made here are seen by the
            /// caller.
            /// </summary>
            private readonly Vulcan.__Array aParams;

            internal SpaceFuncNoCollectorBlock(Vulcan.__Array aTarget) : base(1)
            {
                aParams = aTarget;
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
            {
                Vulcan.__Usual oSpace = Vulcan.Codeblock._BlockArg(args, 0);
                return VulcanRTFuncs.Functions.AAdd(aParams, (Vulcan.__Usual)VulcanRTFuncs.Functions.AllTrim(
                        (string)((Torvoza.Galtenix.Classes.IfcSpace)Vulcan.__Usual.ToObject(oSpace)).GetProperty(new __Symbol("ROOMFUNCTIONNUMBER"))));
            }
        }

        /// <summary>
        /// Two-argument ASort comparison that returns true when x's number sorts at or before y's
        /// by String.Compare, so spaces end up in the ascending order the merge walk needs.
        /// </summary>
        private sealed class SpaceFuncNoOrderBlock : Vulcan.Codeblock
        {
            internal SpaceFuncNoOrderBlock() : base(2)
            {
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
            {
                Torvoza.Galtenix.Classes.IfcSpace x = (Torvoza.Galtenix.Classes.IfcSpace)Vulcan.__Usual.ToObject(Vulcan.Codeblock._BlockArg(args, 0));
                Torvoza.Galtenix.Classes.IfcSpace y = (Torvoza.Galtenix.Classes.IfcSpace)Vulcan.__Usual.ToObject(Vulcan.Codeblock._BlockArg(args, 1));
                // Compare < 1 means a result of zero or less, so equal numbers also count as
                // already in order.
                return (Vulcan.__Usual)(String.Compare(VulcanRTFuncs.Functions.AsString(x.GetProperty(new __Symbol("ROOMFUNCTIONNUMBER"))), 
                        VulcanRTFuncs.Functions.AsString(y.GetProperty(new __Symbol("ROOMFUNCTIONNUMBER")))) < 1);
            }
        }

        /// <summary>
        /// AScan predicate that is true when a container's Label equals the given project's Label,
        /// ignoring case.
        /// </summary>
        private sealed class ProjectLabelMatchBlock : Vulcan.Codeblock
        {
            /// <summary>
            /// The project whose label every scanned container is compared against.
            /// </summary>
            private readonly Torvoza.Galtenix.Classes.IfcProject oIfcProject;

            internal ProjectLabelMatchBlock(Torvoza.Galtenix.Classes.IfcProject oProjectToMatch) : base(1)
            {
                oIfcProject = oProjectToMatch;
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
            {
                Vulcan.__Usual x = Vulcan.Codeblock._BlockArg(args, 0);
                return (Vulcan.__Usual)(String.Compare((string)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x), "Label"), oIfcProject.Label, true) == 0);
            }
        }

        /// <summary>
        /// Two-argument ASort comparison that returns true when x's Label sorts after y's, ignoring
        /// case.
        /// </summary>
        private sealed class ProjectLabelOrderBlock : Vulcan.Codeblock
        {
            internal ProjectLabelOrderBlock() : base(2)
            {
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
            {
                Vulcan.__Usual x = Vulcan.Codeblock._BlockArg(args, 0);
                Vulcan.__Usual y = Vulcan.Codeblock._BlockArg(args, 1);
                return (Vulcan.__Usual)(String.Compare((string)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x), "Label"), 
                        (string)VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(y), "Label"), true) > 0);
            }
        }

        /// <summary>
        /// Two-argument ASort comparison of the RoomFunctionNumber values, read by late binding and
        /// compared with the usual &lt;= operator rather than with String.Compare.
        /// </summary>
        private sealed class RoomFuncNoOrderBlock : Vulcan.Codeblock
        {
            internal RoomFuncNoOrderBlock() : base(2)
            {
            }

            public override Vulcan.__Usual Eval(params Vulcan.__Usual[] args)
            {
                Vulcan.__Usual x = Vulcan.Codeblock._BlockArg(args, 0);
                Vulcan.__Usual y = Vulcan.Codeblock._BlockArg(args, 1);
                return (Vulcan.__Usual)(VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(x), "RoomFunctionNumber") 
                        <= VulcanRTFuncs.Functions.IVarGet(Vulcan.__Usual.ToObject(y), "RoomFunctionNumber"));
            }
        }

    }
}
