/*
 * Keeps an in-memory index of room levels for one import, so values can be resolved to levels and
 * checked for number clashes without querying. Load fills four structures kept in step: levels by
 * id, levels by full number, children by parent id, and top levels. A level is indexed only once
 * its parent is. The lookup and check methods read these structures and report problems as
 * localized validation errors, with the level tier named by depth. Clear empties all four so the
 * cache can be reloaded.
 */
using Domain;
using Infrastructure.Extensions;
using Integration.Concepts.Import.Errors;
using Languages;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Integration.Concepts.Import.RoomLevelImporter
{
    using ValidationError = Integration.Concepts.Import.Errors.ValidationError;

    internal class RoomLevelCache
    {
        /// <summary>
        /// Indexed by depth to label levels in messages; a depth outside the list falls back to a
        /// generic label.
        /// </summary>
        private readonly IList<RoomFunctionStructureName> roomFunctionStructureNames;
        /// <summary>
        /// Holds every cached level, and AddRoomLevels uses it to tell whether a parent is already
        /// present.
        /// </summary>
        private readonly Dictionary<int, RoomLevel> idToRoomLevelMap;
        /// <summary>
        /// A parent id gets an entry only once at least one child of it is cached.
        /// </summary>
        private readonly Dictionary<int, IList<RoomLevel>> idToChildrenMap;
        /// <summary>
        /// Uses the default ordinal comparer, and adding a full number that is already present
        /// throws.
        /// </summary>
        private readonly Dictionary<string, RoomLevel> fullNumberToRoomLevelMap;
        /// <summary>
        /// Levels with no Parent.
        /// </summary>
        private readonly IList<RoomLevel> topLevels;

        public RoomLevelCache(IList<RoomFunctionStructureName> roomFunctionStructureNames)
        {
            this.roomFunctionStructureNames = roomFunctionStructureNames;
            idToRoomLevelMap = new Dictionary<int, RoomLevel>();
            idToChildrenMap = new Dictionary<int, IList<RoomLevel>>();
            fullNumberToRoomLevelMap = new Dictionary<string, RoomLevel>();
            topLevels = new List<RoomLevel>();
        }

        public void Clear()
        {
            idToRoomLevelMap.Clear();
            idToChildrenMap.Clear();
            fullNumberToRoomLevelMap.Clear();
            topLevels.Clear();
        }

        public void Load(IEnumerable<RoomLevel> roomLevels)
        {
            // An empty batch adds nothing.
            if (roomLevels.IsNullOrEmpty()) { return; }

            AddRoomLevels(roomLevels);
        }

        /// <summary>
        /// Siblings are the top levels for a root level and the parent's cached children otherwise.
        /// An equal number among them logs an error and returns false. Numbers compare with
        /// CultureEquals here, while the lookup methods use TechnicalEquals.
        /// </summary>
        public bool CheckIfRoomLevelHasUniqueNumber(RoomLevel roomLevel, IImportDataContext context, ImportLogger logger)
        {
            if (roomLevel.Parent == null)
            {
                bool topLevelHasUniqueNumber =
                    topLevels.FirstOrDefault(level => roomLevel.Number.CultureEquals(level.Number, true)) == null;
                if (!topLevelHasUniqueNumber)
                {
                    string label = GetRoomFunctionStructureName(0);
                    string message =
                        Language.GetLang(
                            "LANG_MAIN_ROOM_LEVEL_WITH_NUMBER_ALREADY_EXISTS",
                            label, roomLevel.Number);
                    logger.LogError(new ValidationError(message), context);
                }
                return topLevelHasUniqueNumber;
            }

            // A parent with no cached children cannot clash, so the check falls through to true.
            if (idToChildrenMap.ContainsKey(roomLevel.Parent.Id))
            {
                bool levelIsUnique =
                idToChildrenMap[roomLevel.Parent.Id]
                    .FirstOrDefault(level => roomLevel.Number.CultureEquals(level.Number, true)) == null;
                if (!levelIsUnique)
                {
                    // The parent's Depth is the index into the tier names, whereas the top-level
                    // case always uses index 0.
                    int depth = roomLevel.Parent.Depth;
                    string children = GetRoomFunctionStructureName(depth);
                    string message =
                        Language.GetLang(
                            "LANG_CHILD_ROOM_LEVEL_WITH_NUMBER_ALREADY_EXISTS",
                            children, roomLevel.Number, roomLevel.Parent.FullNumber);
                    logger.LogError(new ValidationError(message), context);
                }
                return levelIsUnique;
            }

            return true;
        }

        /// <summary>
        /// An empty number returns a result with neither a level nor an error. Otherwise it returns
        /// the matching child, or an error when the parent has no cached children or none matches.
        /// </summary>
        public RoomLevelConversionResult FindChildLevelByNumber(RoomLevel parentLevel, string childLevelNumber, int depth)
        {
            if (childLevelNumber.IsNullOrEmpty()) { return new RoomLevelConversionResult(null, null); }

            if (!idToChildrenMap.ContainsKey(parentLevel.Id))
            {
                string label = GetRoomFunctionStructureName(depth);
                string message =
                    Language.GetLang(
                        "LANG_VALUE_IS_NOT_A_VALID_NUMBER_OF_A_CHILD_ROOM_LEVEL",
                        childLevelNumber, label, parentLevel.FullNumber);
                return new RoomLevelConversionResult(null, new ValidationError(message));
            }

            // Trimming happens after the parent check, so the error for a childless parent shows
            // the input untrimmed.
            childLevelNumber = childLevelNumber.Trim();
            var roomLevel =
                idToChildrenMap[parentLevel.Id]
                    .FirstOrDefault(x => x.Number.TechnicalEquals(childLevelNumber));
            if (roomLevel == null)
            {
                string label = GetRoomFunctionStructureName(depth);
                string message =
                    Language.GetLang(
                        "LANG_VALUE_IS_NOT_A_VALID_NUMBER_OF_A_CHILD_ROOM_LEVEL",
                        childLevelNumber, label, parentLevel.FullNumber);
                return new RoomLevelConversionResult(null, new ValidationError(message));
            }

            return new RoomLevelConversionResult(roomLevel, null);
        }

        /// <summary>
        /// Tries the exact key first, then the trimmed one: " 1.2 " misses, then "1.2" hits.
        /// Returns null when neither is cached, and a null argument throws from ContainsKey.
        /// </summary>
        public RoomLevel FindRoomLevelByFullNumber(string fullNumber)
        {
            if (fullNumberToRoomLevelMap.ContainsKey(fullNumber))
            {
                return fullNumberToRoomLevelMap[fullNumber];
            }

            var fullNumberTrimmed = fullNumber.Trim();
            if (fullNumberToRoomLevelMap.ContainsKey(fullNumberTrimmed))
            {
                return fullNumberToRoomLevelMap[fullNumberTrimmed];
            }

            return null;
        }

        public RoomLevelConversionResult FindTopLevelByNumber(string number)
        {
            if (number.IsNullOrEmpty()) { return new RoomLevelConversionResult(null, null); }

            // The error message shows the trimmed number.
            string topLevelNumber = number.Trim();
            var roomLevel = topLevels
                .FirstOrDefault(x => x.Number.TechnicalEquals(topLevelNumber));

            if (roomLevel == null)
            {
                string label = GetRoomFunctionStructureName(0);
                string message =
                    Language.GetLang(
                        "LANG_VALUE_IS_NOT_A_VALID_NUMBER_OF_A_MAIN_ROOM_LEVEL",
                        topLevelNumber, label);
                return new RoomLevelConversionResult(null, new ValidationError(message));
            }

            return new RoomLevelConversionResult(roomLevel, null);
        }

        /// <summary>
        /// A child is added only once its parent is cached. Children seen before their parent are
        /// retried in another pass, so input order does not matter. If a parent never becomes
        /// cached, its children are left out of the cache.
        /// </summary>
        private void AddRoomLevels(IEnumerable<RoomLevel> roomLevelList)
        {
            IList<RoomLevel> skippedRoomLevels = new List<RoomLevel>();
            // If a pass caches nothing new, the retries stop, so children of a parent that never
            // arrives end the recursion.
            int cachedCountBefore = idToRoomLevelMap.Count;
            roomLevelList.ForEach(level =>
            {
                // Levels already cached are skipped, so reloading a level does not throw on the
                // duplicate id.
                if (idToRoomLevelMap.ContainsKey(level.Id)) { return;}

                if (level.Parent == null)
                {
                    idToRoomLevelMap.Add(level.Id, level);
                    fullNumberToRoomLevelMap.Add(level.FullNumber, level);
                    topLevels.Add(level);
                    return;
                }

                int parentId = level.Parent.Id;
                if (idToRoomLevelMap.ContainsKey(parentId))
                {
                    idToRoomLevelMap.Add(level.Id, level);
                    fullNumberToRoomLevelMap.Add(level.FullNumber, level);

                    // The children list is created on a parent's first cached child.
                    if (idToChildrenMap.ContainsKey(parentId))
                    {
                        idToChildrenMap[parentId].Add(level);
                        return;
                    }
                    var children = new List<RoomLevel> { level };
                    idToChildrenMap.Add(parentId, children);
                    return;
                }
                skippedRoomLevels.Add(level);
            });

            // Worked trace with input [C child of B, B child of A, A]. Pass one caches only A,
            // pass two caches B, and pass three caches C, each pass being a recursive call.
            if (skippedRoomLevels.Any() && idToRoomLevelMap.Count > cachedCountBefore) { AddRoomLevels(skippedRoomLevels); }
        }

        private string GetRoomFunctionStructureName(int depth)
        {
            // With two names, depth 2 or -1 falls back to the generic room function label.
            if (depth < 0 || depth >= roomFunctionStructureNames.Count)
            {
                return Language.GetLang("LANG_ROOM_FUNCTION");
            }

            return roomFunctionStructureNames[depth].Name;
        }
    }
}
