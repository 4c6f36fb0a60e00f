/*
 * Counts the external rooms that fall under each domain room level or room group and sums their
 * areas. Levels down to a depth limit set in preferences match rooms whose key attribute starts
 * with a prefix built from the level's full number. Deeper levels match exactly against the room
 * numbers the room level service lists below them. All three counting paths share the same summing
 * rules: every matched room is counted, and its area is read in the user's current area unit
 * through AreaRequest and converted with ConvertToDecimal. The sum is tagged with the one unit
 * type the rooms agree on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources.Rooms;
using Integration.Concepts.Model;
using Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.Units;
using Domain;
using Domain.Services.Rooms;
using Infrastructure.Preferences;
using Ifc.Base.IfcClasses;

namespace Integration.Ifc.Room
{
    internal class SpaceDataCounter
    {
        /// <summary>
        /// Supplies the depth limit and the separator preferences; these are read on every call, so
        /// a changed preference applies to the next count.
        /// </summary>
        private readonly IUserPreferenceService preferenceService;
        /// <summary>
        /// Passed into each AreaRequest to choose the area unit that values are requested in.
        /// </summary>
        private readonly IUnitPreferences unitPreferences;
        /// <summary>
        /// Consulted only for levels deeper than the depth limit.
        /// </summary>
        private readonly IRoomLevelService roomLevelService;

        public SpaceDataCounter(IUserPreferenceService preferenceService, IUnitPreferences unitPreferences, IRoomLevelService roomLevelService)
        {
            this.preferenceService = preferenceService;
            this.unitPreferences = unitPreferences;
            this.roomLevelService = roomLevelService;
        }

        /// <summary>
        /// Returns one result per input level, in input order. A first pass marks which levels are
        /// parents, and a second pass picks prefix or exact-number matching for each level. The
        /// external rooms are materialized once so that every level filters the same list.
        /// </summary>
        public IEnumerable<RoomLevelQueryResult> GetSpaceCountAndAreaForRoomsInRoomLevels(IEnumerable<Domain.RoomLevel> roomLevels,
            IExternalAttributeDefinition keyAttributeDefinition,
            IExternalAttributeDefinition areaAttributeDefinition,
            IEnumerable<IExternalRoom> externalRooms)
        {
            // Ifc Structure functional number count level (0,1 or 2)
            var roomLevelDepth = this.preferenceService.GetPreference<int>("func_no_room_level_depth", 2);
            // Keys are ids of levels that are the parent of at least one input level, and only the
            // keys are checked. The ContainsKey guard stops a parent shared by several children
            // from making Add throw.
            var levelsWithSubLevels = new Dictionary<int, bool>();
            var roomLevelList = roomLevels.ToList();
            foreach (var roomLevel in roomLevelList)
            {
                if (roomLevel.ParentId.HasValue)
                {
                    if (!levelsWithSubLevels.ContainsKey(roomLevel.ParentId.Value))
                    {
                        levelsWithSubLevels.Add(roomLevel.ParentId.Value, true);
                    }
                }
            }

            var queryResults = new List<RoomLevelQueryResult>();
            var externalRoomList = externalRooms.ToList();
            foreach (var roomLevel in roomLevelList)
            {
                // With the default limit of 2, levels at depth 0, 1 and 2 use prefix matching and
                // a level at depth 3 takes the service path.
                if (roomLevel.Depth <= roomLevelDepth)
                {
                    var roomLevelHasSubLevels = levelsWithSubLevels.ContainsKey(roomLevel.Id);

                    // Ifc Structure labels functional numbers with seperator
                    // Default is '.' seperator
                    var prefix = this.CreatePrefix(roomLevel, roomLevelHasSubLevels);

                    var queryResult = this.GetSpaceCountAndAreaByPrefix(roomLevel, prefix, keyAttributeDefinition, areaAttributeDefinition, externalRoomList);
                    queryResults.Add(queryResult);
                }
                else
                {
                    var numbers = this.roomLevelService.GetRoomsBelowRoomLevel(roomLevel.Id);
                    var roomFunctionNumberMap = new Dictionary<string, object>();
                    // The dictionary serves as a lookup set, so values stay null. Dictionary.Add
                    // throws ArgumentException if the service returns the same number twice.
                    numbers.ForEach(number => { roomFunctionNumberMap.Add(number, null); });
                    var queryResult = this.GetSpaceCountAndAreaByRooms(roomLevel, roomFunctionNumberMap, keyAttributeDefinition, areaAttributeDefinition, externalRoomList);
                    queryResults.Add(queryResult);
                }
            }

            return queryResults;
        }

        /// <summary>
        /// No filtering happens here: every room passed in is counted, so the caller decides which
        /// rooms belong to the group.
        /// </summary>
        public RoomGroupQueryResult GetSpaceCountAndAreaForRoomsInRoomGroup(Domain.RoomGroup roomGroup, IExternalAttributeDefinition areaAttributeDefinition, IEnumerable<IExternalRoom> externalRooms)
        {
            var queryResult = new RoomGroupQueryResult(roomGroup);

            var sumSpaceArea = 0m;
            var commonUnitType = UnitTypes.Undefined;
            externalRooms.ForEach(externalRoom =>
            {
                // The count rises before the area checks, so rooms with no area definition or with
                // a null or DBNull area still count as spaces but add nothing to the sum.
                queryResult.MatchingSpaceCount++;
                if (areaAttributeDefinition == null)
                {
                    return;
                }

                var areaElement = externalRoom.GetElementValue(areaAttributeDefinition, new AreaRequest(this.unitPreferences));
                if (areaElement.Value == null || areaElement.Value is DBNull)
                {
                    return;
                }

                // Ifc property accept only one type of unit type
                if (areaElement.UnitType != UnitTypes.Undefined)
                {
                    // The first defined unit becomes the common one, and a later room with a
                    // different defined unit aborts the whole query. For example, m² followed by
                    // m² is fine, but m² followed by ft² throws. Rooms with an Undefined unit skip
                    // this check yet are still summed.
                    if (commonUnitType == UnitTypes.Undefined)
                    {
                        commonUnitType = areaElement.UnitType;
                    }
                    else if (commonUnitType != areaElement.UnitType)
                    {
                        throw new InvalidOperationException($"Two or more rooms have designed area with different unit type. CommonUnitType: {commonUnitType} CurrentUnitType: {areaElement.UnitType}");
                    }
                }

                sumSpaceArea += this.ConvertToDecimal(areaElement);
            });

            // If no room reported a unit, the sum carries Undefined; with no rooms the sum is 0.
            queryResult.SumSpaceArea = new ElementValue(sumSpaceArea, commonUnitType);
            return queryResult;

        }

        // Prefix may not be the functional number of room level, it can be
        // two or three levels longer of the functional number.

        // 5004		→ room level prefix 
        //  5004.60 	→ function number of room level
        //	7019.50.30 	→ room number
        private RoomLevelQueryResult GetSpaceCountAndAreaByPrefix(Domain.RoomLevel roomLevel, string prefix, IExternalAttributeDefinition keyAttributeDefinition, IExternalAttributeDefinition areaAttributeDefinition, IEnumerable<IExternalRoom> externalRooms)
        {
            var queryResult = new RoomLevelQueryResult(roomLevel);
            // Rooms whose key value is null are dropped, and matching is a culture-aware
            // StartsWith that ignores case. Prefix "5004." matches "5004.60" and "5004.60.10" but
            // not "50041", whereas a bare "5004" used for a level without sub-levels would also
            // match "50041".
            var filteredExternalRooms = externalRooms.Where(externalRoom =>
            {
                var functioNumber = externalRoom.GetElementValue(keyAttributeDefinition);
                if (functioNumber == null) return false;
                if (functioNumber.StringValue.StartsWith(prefix,StringComparison.CurrentCultureIgnoreCase)) return true;
                return false;
            }).ToList();

            var sumSpaceArea = 0m;
            var commonUnitType = UnitTypes.Undefined;
            // Uses the same summing and unit rules as the room group path, including the exception
            // on mixed units.
            filteredExternalRooms.ForEach(externalRoom =>
            {
                queryResult.MatchingSpaceCount++;
                if (areaAttributeDefinition == null)
                {
                    return;
                }

                var areaElement = externalRoom.GetElementValue(areaAttributeDefinition, new AreaRequest(this.unitPreferences));
                if (areaElement.Value == null || areaElement.Value is DBNull)
                {
                    return;
                }

                // Ifc property accept only one type of unit type
                if (areaElement.UnitType != UnitTypes.Undefined)
                {
                    if (commonUnitType == UnitTypes.Undefined)
                    {
                        commonUnitType = areaElement.UnitType;
                    }
                    else if (commonUnitType != areaElement.UnitType)
                    {
                        throw new InvalidOperationException($"Two or more rooms have designed area with different unit type. CommonUnitType: {commonUnitType} CurrentUnitType: {areaElement.UnitType}");
                    }
                }

                sumSpaceArea += this.ConvertToDecimal(areaElement);
            });

            queryResult.SumSpaceArea = new ElementValue(sumSpaceArea, commonUnitType);
            return queryResult;
        }

        private RoomLevelQueryResult GetSpaceCountAndAreaByRooms(Domain.RoomLevel roomLevel, Dictionary<string, object> roomFunctionNumberMap, 
            IExternalAttributeDefinition keyAttributeDefinition, IExternalAttributeDefinition areaAttributeDefinition, IEnumerable<IExternalRoom> externalRooms)
        {
            var queryResult = new RoomLevelQueryResult(roomLevel);
            // Matching here is exact and case-sensitive, because the dictionary uses the default
            // string comparer; a room numbered "a1" does not match "A1".
            var filteredExternalRooms = externalRooms.Where(externalRoom =>
            {
                var functioNumber = externalRoom.GetElementValue(keyAttributeDefinition);
                if (functioNumber == null) return false;
                if (roomFunctionNumberMap.ContainsKey(functioNumber.StringValue)) return true;
                return false;
            }).ToList();

            var sumSpaceArea = 0m;
            var commonUnitType = UnitTypes.Undefined;
            filteredExternalRooms.ForEach(externalRoom =>
            {
                queryResult.MatchingSpaceCount++;
                if (areaAttributeDefinition == null)
                {
                    return;
                }

                var areaElement = externalRoom.GetElementValue(areaAttributeDefinition, new AreaRequest(this.unitPreferences));
                if (areaElement.Value == null || areaElement.Value is DBNull)
                {
                    return;
                }

                // Ifc property accept only one type of unit type
                if (areaElement.UnitType != UnitTypes.Undefined)
                {
                    if (commonUnitType == UnitTypes.Undefined)
                    {
                        commonUnitType = areaElement.UnitType;
                    }
                    else if (commonUnitType != areaElement.UnitType)
                    {
                        throw new InvalidOperationException($"Two or more rooms have designed area with different unit type. CommonUnitType: {commonUnitType} CurrentUnitType: {areaElement.UnitType}");
                    }
                }

                sumSpaceArea += this.ConvertToDecimal(areaElement);
            });

            queryResult.SumSpaceArea = new ElementValue(sumSpaceArea, commonUnitType);
            return queryResult;
        }

        /// <summary>
        /// IfcAreaMeasure is cast to a nullable double and unwrapped, and int, decimal and double
        /// are converted directly. Any other value type adds 0 to the sum instead of failing.
        /// Convert.ToDecimal on a double throws OverflowException for NaN or for values outside the
        /// decimal range.
        /// </summary>
        private decimal ConvertToDecimal(ElementValue elementValue)
        {
            switch (elementValue?.Value)
            {
                case global::Ifc.Base.IfcClasses.IfcAreaMeasure cValue:
                    return Convert.ToDecimal(((double?)cValue).Value);
                case int iValue:
                    return Convert.ToDecimal(iValue);
                case decimal dValue:
                    return dValue;
                case double doubleValue:
                    return Convert.ToDecimal(doubleValue);
            }
            return 0m;
        }

        // Ifc Structure labels functional numbers with seperator
        // Default is '.' seperator
        private string CreatePrefix(Domain.RoomLevel roomLevel,bool roomLevelHasSubLevels)
        {
            // A level without sub-levels keeps its bare FullNumber as the prefix, with no
            // separator appended.
            var prefix = roomLevel.FullNumber;
            var seperator = this.preferenceService.GetPreference<string>("func_no_room_level_seperator", ".");
            if (roomLevelHasSubLevels)
            {
                // The array is split on "^" with empty pieces removed, and Depth n picks the nth
                // piece. For example, "-^/" at Depth 2 gives "/", so "5004" becomes "5004/". Depth
                // 0, or an array with fewer pieces than the depth, keeps the single separator.
                // Removing empty pieces shifts positions: "^/" yields only "/" for Depth 1.
                var seperatorArray = this.preferenceService.GetPreference<string>("func_no_room_level_seperator_array", string.Empty);
                if(!seperatorArray.IsNullOrEmpty())
                {
                    var seperators = seperatorArray.Split(new [] { "^" }, StringSplitOptions.RemoveEmptyEntries);
                    if (roomLevel.Depth > 0 && seperators.Length >= roomLevel.Depth)
                    {
                        seperator = seperators[roomLevel.Depth - 1];
                    }
                }

                prefix = prefix + seperator;
            }
            return prefix;
            
        }

        /// <summary>
        /// Asks GetElementValue for a double area with a precision of 2 in the user's current area
        /// unit. A new request is made for each room, so the unit preference is read per room.
        /// </summary>
        private sealed class AreaRequest : IGetElementValueRequestType
        {
            public AreaRequest(IUnitPreferences unitPreferences)
            {
                this.RequestDataType = AttributeDataType.Double;
                this.RequestUnitType = unitPreferences.GetCurrentAreaUnitType();
                this.Precision = 2;
            }

            /// <summary>
            /// Will probably not be used in this scenario
            /// </summary>
            public AttributeDataType RequestDataType { get; }

            public UnitTypes RequestUnitType { get; }

            public int? Precision { get; }
        }
    }
}
