/*
 * Holds one Revit room that could be imported and works out which room level it should go into.
 * The level is read from a chosen room attribute, parsed as selected, and stored in three results.
 * LevelPreviewInfo is a display and grouping text. LevelNameToImportTo is a level name.
 * LevelToImportTo is an array of level numbers from top to bottom, or null when the level is found
 * by name alone. UpdateLevelPreviewInfo must run before these results are read; each call also
 * re-evaluates CanImport from scratch.
 */
using System;
using System.Collections.Generic;
using Torvoza.Galtenix.Classes.Item;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
    public class ImportRoom
    {
        /// <summary>
        /// A room that already carries an external application unique id is already linked, so it
        /// starts out as not importable.
        /// </summary>
        public ImportRoom(RevitSpatialElement room)
        {
            FromRoom = room;

            if (room.ExternalApplicationUniqueId != null)
            {
                CanImport = false;
            }
            else
            {
                CanImport = true;
            }
        }

        public RevitSpatialElement FromRoom { get; private set; }
        public bool CanImport { get; set; }

        public void UpdateLevelPreviewInfo(IExternalAttributeDefinition levelAttribute, RoomLevelAttributeImportOptions levelOption, string[] numberSeperators, string nameAndNumberSeperator, Dictionary<string,string> hierarchicalLevelNameCache)
        {
            // Each refresh starts again from the link state, so an earlier parse rejection does
            // not persist once the option or value changes.
            CanImport = FromRoom.ExternalApplicationUniqueId == null;
            string name = FromRoom.GetValue(levelAttribute) as string;
            // When the attribute has no string value, CanImport is left as computed above, and the
            // room is grouped under "N/A" with no level target.
            if (name == null)
            {
                LevelPreviewInfo = "N/A";
                LevelNameToImportTo = null;
                LevelToImportTo = null;
                return;
            }

            switch (levelOption)
            {
                case RoomLevelAttributeImportOptions.NUMBER_ONLY:
                    //If the attribute only contains a level number, use this
                    if (name.Trim().Split(numberSeperators, StringSplitOptions.RemoveEmptyEntries).Length == 1)
                    {
                        // With "." as the number separator, "12" splits into one part and goes on
                        // as a single level number. "1.2" splits into two parts and is rejected
                        // below. The untrimmed value is passed on here.
                        SetLevelPreviewInfoFromLevelNo(name, hierarchicalLevelNameCache);
                    }
                    // else ignore this room
                    else 
                    {
                        // Set false here; each later refresh evaluates CanImport again, so a
                        // changed option or value can make the room importable.
                        CanImport = false;
                        LevelPreviewInfo = "Expected only number, found: " + name;
                        LevelToImportTo = null;
                        LevelNameToImportTo = null;
                    }
                    break;

                case RoomLevelAttributeImportOptions.NAME_ONLY:
                    // The whole attribute text is taken as a level name, so the room is later
                    // matched or created as a top-level level with that name.
                    LevelPreviewInfo = name;
                    LevelNameToImportTo = name;
                    LevelToImportTo = null;
                    break;

                case RoomLevelAttributeImportOptions.NUMBER_AND_NAME:
                    //Check if both number and name is present otherwise this room cannot be imported
                    string[] temp = name.Trim().Split(numberSeperators, StringSplitOptions.RemoveEmptyEntries);
                    // At least two parts are required. With separator ".", "1.2 Office" splits
                    // into "1" and "2 Office" and is accepted, while "12" alone is rejected.
                    if (temp.Length > 1)
                    {
                        // A null array from the caller makes Split use whitespace as the
                        // delimiter. An empty nameAndNumberSeperator gives index 0 here.
                        int i = name.IndexOf(nameAndNumberSeperator);
                        //If nothing is before the nameAndNumberSeperator
                        if (i == 0)
                        {
                            // A value such as " 1.2" with separator " " has the separator at index
                            // 0, so everything after it is parsed as a level number.
                            SetLevelPreviewInfoFromLevelNo(name.Substring(nameAndNumberSeperator.Length).Trim(), hierarchicalLevelNameCache);
                        }
                            // if nothing or something is after the nameAndNumberSeperator
                        else if (i > 0)
                        {
                            // For "1.2 Office" with separator " ", the index is 3 and the name
                            // becomes "Office". The number part before the separator is not kept.
                            LevelPreviewInfo = name.Substring(i + nameAndNumberSeperator.Length).Trim();
                            LevelNameToImportTo = LevelPreviewInfo;
                            LevelToImportTo = null;
                        }
                            //if the nameAndNumberSeperator is not found, search for levelNo seperators
                        else
                        {
                            // For "1.2" with separator " ", the index is -1, so the whole value is
                            // treated as a level number chain.
                            SetLevelPreviewInfoFromLevelNo(name, hierarchicalLevelNameCache);

                        }
                    }
                    else
                    {
                        CanImport = false;
                        LevelPreviewInfo = "Expected number and name, found: " + name;
                        LevelToImportTo = null;
                        LevelNameToImportTo = null;
                    }

                    break;
            }

        }

        public string LevelPreviewInfo { get; private set; }
        public string LevelNameToImportTo { get; private set; }
        public string[] LevelToImportTo { get; private set; }

        /// <summary>
        /// The value is split on a fixed set of characters, independent of the separator chosen in
        /// the view model. For example, "1.2" becomes "1" and "2", which is a two-step level chain.
        /// </summary>
        private void SetLevelPreviewInfoFromLevelNo(string name, Dictionary<string,string> hierarchicalLevelNameCache)
        {
            string[] levels = name.Split(new char[] { '/', ' ', '.', ':', ';' }, StringSplitOptions.RemoveEmptyEntries);
            string key;
            if (levels.Length > 1)
            {
                key = name;
            }
            else
            {
                // A single number gets a "#" prefix in its cache key and its preview. This keeps
                // it apart from a multi-part key and from name-only previews in the grouping.
                key = "#" + name;
            }

            //find in hierarchical level name cache
            if (hierarchicalLevelNameCache.ContainsKey(key))
            {
                // A cache hit supplies the display name, but the parsed parts are still used to
                // locate the level chain.
                LevelPreviewInfo = hierarchicalLevelNameCache[key];
                LevelNameToImportTo = hierarchicalLevelNameCache[key];
                LevelToImportTo = levels;
            }
            else if (levels.Length > 1)
            {
                LevelPreviewInfo = name;
                LevelNameToImportTo = name;
                LevelToImportTo = levels;
            }
            else
            {
                // For "12", the preview is "#12" and the name is "12", with no chain. The importer
                // then looks for a top-level level named "12".
                LevelPreviewInfo = "#" + name;
                LevelNameToImportTo = name;
                LevelToImportTo = null;
            }
        }
    }
}
