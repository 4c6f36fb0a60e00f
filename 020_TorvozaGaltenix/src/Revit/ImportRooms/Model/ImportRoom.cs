using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class ImportRoom : IImportedItem
    {
        private readonly List<IRoomLevelImportInfo> levelReferences;

        public ImportRoom(RevitSpatialElement fromRoom, IEnumerable<IFunctionLevelAttributeContainer> definedLevels)
        {
            FromRoom = fromRoom;
            // Always false here, because nothing shown in this class sets it.
            CanImport = false;
            levelReferences = new List<IRoomLevelImportInfo>(definedLevels.Select(lvl => new ExternalRoomLevelImportInfo(fromRoom, lvl)));
        }

        /// <summary>
        /// Logic information responsible for:
        /// 1) finding parenting node in the graph
        /// 2) checking if the room can be imported in the selected place indicated by the user
        /// 3) checking if the the room has a valid combination of fields specified in a special room key attribute 
        /// </summary>
        public bool CanImport { get; private set; }
        /// <summary>
        /// String pairs that store level numbers and names.
        /// The first string is a level number, the second one is a name.
        /// </summary>
        public KeyValuePair<string, string>[] LevelDefinitions { get; private set; }

        public RevitSpatialElement FromRoom { get; private set; }

        /// <summary>
        /// Takes all levels and calculates a number and name of a level based on the configuration a user specified before
        /// In other words the method provides a preview information in the matrix of data.
        /// </summary>
        public void UpdateLevelPreviewInfo(IFunctionLevelAttributeContainer[] roomFunctionLevels)
        {
            // One entry for each configured level, in the same order. A level whose property value
            // is null gets a pair of empty strings.
            LevelDefinitions = new KeyValuePair<string, string>[roomFunctionLevels.Length];
            for (var counter = 0; counter < roomFunctionLevels.Length; counter++)
            {
                var currentLevel = roomFunctionLevels[counter];
                var levelValue = FromRoom.GetElementValue(currentLevel.KeyAttribute).Value;
                if (levelValue != null)
                {
                    var levelValueString = string.Empty;
                    var levelNameValueString = string.Empty;
                    string unifiedLevelDefString = levelValue.ToString().Trim();
                    switch (currentLevel.SeparateNumberAndNameMode)
                    {
                        case RoomLevelAttributeImportOptions.NameOnly:
                            levelValueString = unifiedLevelDefString;
                            break;
                        case RoomLevelAttributeImportOptions.NumberOnly:
                            levelNameValueString = unifiedLevelDefString;
                            break;
                        case RoomLevelAttributeImportOptions.NumberAndName:
                            // A null or empty separator gives -1, so the whole value is kept in
                            // the key.
                            var firstDotIndex = !string.IsNullOrEmpty(currentLevel.NumberAndNameSeparator)
                                ? unifiedLevelDefString.IndexOf(currentLevel.NumberAndNameSeparator, StringComparison.Ordinal)
                                : -1;
                            // The check is > 0, so a separator at index 0 does not split the value
                            // and the whole string goes to the key. With separator "." the value
                            // "01.Ground" gives key "01" and value "Ground".
                            if (firstDotIndex > 0)
                            {
                                levelNameValueString = unifiedLevelDefString.Substring(0, firstDotIndex).Trim();
                                levelValueString = unifiedLevelDefString.Substring(firstDotIndex + currentLevel.NumberAndNameSeparator.Length).Trim();
                            }
                            else
                            {
                                levelNameValueString = unifiedLevelDefString;
                            }
                            break;
                        // Any mode other than the three handled ones throws.
                        default:
                            throw new ApplicationException($"Provided mode of parsing a field that defines a room function level is not supported. currentLevel.SeparateNumberAndNameMode = \"{currentLevel.SeparateNumberAndNameMode}\"");
                    }
                    LevelDefinitions[counter] = new KeyValuePair<string, string>(levelNameValueString, levelValueString);
                }
                else
                {
                    LevelDefinitions[counter] = new KeyValuePair<string, string>(string.Empty, string.Empty);
                }
            }
        }

        public string Name { get { return FromRoom.Name; } }

        public string Number { get { return FromRoom.Number; } }

        public IList<IRoomLevelImportInfo> LevelReferences { get { return levelReferences; } }
    }
}
