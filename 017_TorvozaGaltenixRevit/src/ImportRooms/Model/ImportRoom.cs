/*
 * Wraps one Revit spatial element for import. At construction it creates one parsed level
 * reference for each defined level; the grouping code reads these by index. UpdateLevelPreviewInfo
 * applies the same parsing rules to a given level array and stores number-and-name pairs in
 * LevelDefinitions for preview. CanImport is set to false and is not changed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class ImportRoom : IImportedItem
    {
	    private readonly RevitSpatialElement fromRoom;
        public RevitSpatialElement FromRoom
        {
            get { return fromRoom; }
        }

	    public ImportRoom(RevitSpatialElement fromRoom, IEnumerable<IFunctionLevelAttributeContainer> definedLevels)
		{
			this.fromRoom = fromRoom;
		    CanImport = false;
		    // The order of definedLevels fixes the index used as LevelReferences[levelOfNesting].
		    levelReferences = new List<IRoomLevelImportInfo>(definedLevels.Select(lvl => new ExternalRoomLevelImportInfo(fromRoom, lvl)));
		}

		public bool CanImport { get; private set; }
		public KeyValuePair<string, string>[] LevelDefinitions { get; private set; }

		/// <summary>
		/// Rebuilds LevelDefinitions on each call, with the number as key and the name as value.
		/// LevelDefinitions is null until this has been called.
		/// </summary>
		public void UpdateLevelPreviewInfo(IFunctionLevelAttributeContainer[] roomFunctionLevels)
		{
			LevelDefinitions = new KeyValuePair<string, string>[roomFunctionLevels.Length];
		    for (int i = 0; i < roomFunctionLevels.Length; i++)
            {
                var currentLevel = roomFunctionLevels[i];
                var value = fromRoom.GetElementValue(currentLevel.KeyAttribute);

                if (value != null)
                {
                    string levelName = string.Empty;
                    string levelNumber = string.Empty;
                    var strValue = value.ToString().Trim();
                    switch (currentLevel.SeparateNumberAndNameMode)
                    {
                        case RoomLevelAttributeImportOptions.NameOnly:
                            levelName = strValue;
                            break;
                        case RoomLevelAttributeImportOptions.NumberOnly:
                            levelNumber = strValue;
                            break;
                        case RoomLevelAttributeImportOptions.NumberAndName:
                            // "3/Lab" with separator "/" gives ("3","Lab"). "/Lab" finds the
                            // separator at index 0, so the whole text becomes the number.
                            int separatorIndex = !string.IsNullOrEmpty(currentLevel.NumberAndNameSeparator) 
                                ? strValue.IndexOf(currentLevel.NumberAndNameSeparator, System.StringComparison.Ordinal) 
                                : -1;
                            if (separatorIndex > 0)
                            {
                                // Starts with a number, then contains the structure {Number}{separator}{Name}
                                levelNumber = strValue.Substring(0, separatorIndex).Trim();
                                levelName = strValue.Substring(separatorIndex + currentLevel.NumberAndNameSeparator.Length).Trim();
                            }
                            else
                                levelNumber = strValue;
					        break;
                        default:
                            // Any mode other than the three handled ones throws, leaving the rest
                            // of LevelDefinitions unfilled.
                            throw new ApplicationException(string.Format("Provided mode of parsing a field that defines a room function level is not supported. currentLevel.SeparateNumberAndNameMode = \"{0}\"", currentLevel.SeparateNumberAndNameMode));
                    }
                    LevelDefinitions[i] = new KeyValuePair<string,string>(levelNumber, levelName);
                } 
                else
                {
					// A missing attribute value still fills the slot, with an empty pair.
					LevelDefinitions[i] = new KeyValuePair<string, string>(string.Empty, string.Empty);
                }
            }
		}

        public string Name { get { return fromRoom.Name; } }
        public string Number { get { return fromRoom.Number; } }

		private readonly List<IRoomLevelImportInfo> levelReferences;
		public IList<IRoomLevelImportInfo> LevelReferences
		{
			get { return levelReferences; }
		}
    }
}
