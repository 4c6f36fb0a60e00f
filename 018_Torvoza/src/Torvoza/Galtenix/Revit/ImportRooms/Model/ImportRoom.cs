/*
 * Wraps one Revit spatial element chosen for import and keeps one level import info for each
 * defined function level. UpdateLevelPreviewInfo reads the element's value for each level's key
 * attribute and splits it into a number and name pair according to that level's parsing mode, so a
 * preview can show which level path the room would land under. The pairs are stored in the same
 * order as the levels passed in.
 */
namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using JetBrains.Annotations;

    using Torvoza.Galtenix.Language;
    using Torvoza.Galtenix.Revit.Classes;

    public class ImportRoom : IImportedItem
    {
        private readonly List<IRoomLevelImportInfo> levelReferences;

        private readonly RevitSpatialElement fromRoom;

        public RevitSpatialElement FromRoom 
        { 
            get 
            { 
                return this.fromRoom; 
            } 
        }

        /// <summary>
        /// Each defined level becomes an ExternalRoomLevelImportInfo bound to this room, and
        /// CanImport starts false.
        /// </summary>
        public ImportRoom([NotNull] RevitSpatialElement fromRoom, [NotNull] IEnumerable<IFunctionLevelAttributeContainer> definedLevels)
        {
            this.fromRoom = fromRoom;
            this.CanImport = false;

            this.levelReferences = new List<IRoomLevelImportInfo>(
                definedLevels.Select(lvl => new ExternalRoomLevelImportInfo(fromRoom, lvl)));
        }

        public bool CanImport { get; private set; }

        public KeyValuePair<string, string>[] LevelDefinitions { get; private set; }

        public void UpdateLevelPreviewInfo(IFunctionLevelAttributeContainer[] roomFunctionLevels)
        {
            // A fresh array replaces any earlier preview, so entry i always matches
            // roomFunctionLevels[i].
            this.LevelDefinitions = new KeyValuePair<string, string>[roomFunctionLevels.Length];

            for (int i = 0; i < roomFunctionLevels.Length; i++)
            {
                var currentLevel = roomFunctionLevels[i];

                var valueProperty = this.fromRoom.GetElementValue(currentLevel.KeyAttribute).Value;
                // A room with no value for the key attribute gets an empty number and name pair
                // for this level.
                if (valueProperty != null)
                {
                    string nextLevelName = string.Empty;
                    string nextLevelNumber = string.Empty;
                    // The whole value is trimmed before parsing, and in the split case each part
                    // is trimmed again.
                    string un = valueProperty.ToString().Trim();

                    switch (currentLevel.SeparateNumberAndNameMode)
                    {
                        case RoomLevelAttributeImportOptions.NameOnly:
                            {
                                nextLevelName = un;
                                break;
                            }

                        case RoomLevelAttributeImportOptions.NumberOnly:
                            {
                                nextLevelNumber = un;
                                break;
                            }

                        case RoomLevelAttributeImportOptions.NumberAndName:
                            {
                                // Splits at the first ordinal occurrence of the separator; for
                                // example, "02 - Office" with separator "-" gives index 3, number
                                // "02" and name "Office". An empty separator yields -1.
                                int nameStarts = !string.IsNullOrEmpty(currentLevel.NumberAndNameSeparator) ? un.IndexOf(currentLevel.NumberAndNameSeparator, StringComparison.Ordinal) : -1;
                                // Index 0, a separator at the very start, is treated like no
                                // separator, so the whole text becomes the number and the name
                                // stays empty.
                                if (nameStarts > 0)
                                {
                                    nextLevelNumber = un.Substring(0, nameStarts).Trim();
                                    nextLevelName = un.Substring(nameStarts + currentLevel.NumberAndNameSeparator.Length).Trim();
                                }
                                else
                                {
                                    nextLevelNumber = un;
                                }

                                break;
                            }

                        // Any other mode value stops the preview with an ApplicationException.
                        default:
                            {
                                throw new ApplicationException(string.Format("Provided mode of parsing a field that defines a room function level is not supported. currentLevel.SeparateNumberAndNameMode = \"{0}\"", currentLevel.SeparateNumberAndNameMode));
                            }
                    }

                    // Key holds the level number and Value holds the level name.
                    this.LevelDefinitions[i] = new KeyValuePair<string, string>(nextLevelNumber, nextLevelName);
                }
                else
                {
                    this.LevelDefinitions[i] = new KeyValuePair<string, string>(string.Empty, string.Empty);
                }
            }
        }

        public string Name
        {
            get
            {
                return this.fromRoom.Name;
            }
        }

        public string Number
        {
            get
            {
                return this.fromRoom.Number;
            }
        }

        public IList<IRoomLevelImportInfo> LevelReferences
        {
            get
            {
                return this.levelReferences;
            }
        }
    }
}
