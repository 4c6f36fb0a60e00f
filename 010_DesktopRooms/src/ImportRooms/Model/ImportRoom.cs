/*
 * Wraps an external room for import, exposing its name and number and one level import entry per
 * defined function level. UpdateLevelPreviewInfo reads the room's attribute for each level and
 * splits it into a number and name pair according to that level's mode. The pairs are stored by
 * nesting index for preview.
 */
namespace Desktop.Rooms.ImportRooms.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Integration.Concepts.Model;

    public class ImportRoom : IImportedItem
    {
        private readonly List<IRoomLevelImportInfo> levelReferences;

        public ImportRoom(ISpatialExternalItem fromRoom, IEnumerable<IFunctionLevelAttributeContainer> definedLevels)
        {
            this.FromRoom = fromRoom;
            this.CanImport = false;
            // One entry per defined level, in the given order, so an index here is the nesting
            // level that the grouping code reads.
            this.levelReferences = new List<IRoomLevelImportInfo>(definedLevels.Select(lvl => new ExternalRoomLevelImportInfo(fromRoom, lvl)));
        }
        
        public ISpatialExternalItem FromRoom { get; }

        public bool CanImport { get; private set; }

        /// <summary>
        /// Key is the level number and value is the level name; a level whose attribute has no
        /// value gets two empty strings.
        /// </summary>
        public KeyValuePair<string, string>[] LevelDefinitions { get; private set; }
        
        public string Name
        {
            get { return this.FromRoom.Name; }
        }

        public string Number
        {
            get { return this.FromRoom.Number; }
        }

        public IList<IRoomLevelImportInfo> LevelReferences
        {
            get { return this.levelReferences; }
        }
        
        public void UpdateLevelPreviewInfo(IFunctionLevelAttributeContainer[] roomFunctionLevels)
        {
            // The array is replaced on every call and sized to the levels passed here, which may
            // differ from those given to the constructor.
            this.LevelDefinitions = new KeyValuePair<string, string>[roomFunctionLevels.Length];
            for (int levelOfNesting = 0; levelOfNesting < roomFunctionLevels.Length; levelOfNesting++)
            {
                IFunctionLevelAttributeContainer currentLevel = roomFunctionLevels[levelOfNesting];

                // A null value skips parsing and falls through to the empty pair below.
                object rawValue = this.FromRoom.GetElementValue(currentLevel.KeyAttribute).Value;
                if (rawValue != null)
                {
                    string levelName = string.Empty;
                    string levelNumber = string.Empty;
                    string fullValueOfGivenAttribute = rawValue.ToString().Trim();
                    switch (currentLevel.SeparateNumberAndNameMode)
                    {
                        case RoomLevelAttributeImportOptions.NameOnly:
                            levelName = fullValueOfGivenAttribute;
                            break;
                        case RoomLevelAttributeImportOptions.NumberOnly:
                            levelNumber = fullValueOfGivenAttribute;
                            break;
                        case RoomLevelAttributeImportOptions.NumberAndName:
                            // An empty or null separator gives -1, so the whole value becomes the
                            // number.
                            int index = !string.IsNullOrEmpty(currentLevel.NumberAndNameSeparator) ? fullValueOfGivenAttribute.IndexOf(currentLevel.NumberAndNameSeparator, StringComparison.Ordinal) : -1;
                            // Index 0 also counts as not found. With separator "-", "03 - Office"
                            // gives number "03" and name "Office", while "-Office" stays whole as
                            // the number.
                            if (index > 0)
                            {
                                levelNumber = fullValueOfGivenAttribute.Substring(0, index).Trim();
                                levelName = fullValueOfGivenAttribute.Substring(index + currentLevel.NumberAndNameSeparator.Length).Trim();
                            }
                            else
                            {
                                levelNumber = fullValueOfGivenAttribute;
                            }
                            break;
                        default:
                            // Any mode other than the three handled ones aborts the preview update
                            // with an exception, leaving later levels unset.
                            throw new NotSupportedException(string.Format("Provided mode of parsing a field that defines a room function level is not supported. currentLevel.SeparateNumberAndNameMode = \"{0}\"", currentLevel.SeparateNumberAndNameMode));
                    }

                    this.LevelDefinitions[levelOfNesting] = new KeyValuePair<string, string>(levelNumber, levelName);
                }
                else
                {
                    this.LevelDefinitions[levelOfNesting] = new KeyValuePair<string, string>(string.Empty, string.Empty);
                }
            }
        }
    }
}
