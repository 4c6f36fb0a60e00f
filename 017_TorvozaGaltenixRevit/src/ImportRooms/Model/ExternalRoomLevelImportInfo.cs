/*
 * Reads one level attribute from an external item and splits its trimmed text into a level number
 * and name, following the configured mode. Both parts start empty and stay empty when the
 * attribute has no value; the other part stays empty in the name-only and number-only modes.
 */
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.ImportRooms.Model
{
    public class ExternalRoomLevelImportInfo : IRoomLevelImportInfo
    {
        private readonly string levelName;
        private readonly string levelNumber;

        public ExternalRoomLevelImportInfo(IExternalItem externalItem, IFunctionLevelAttributeContainer levelSettings)
        {
            levelName = string.Empty;
            levelNumber = string.Empty;

            var value = externalItem.GetElementValue(levelSettings.KeyAttribute);
            if (value != null)
            {
                string strValue = value.ToString().Trim();
                switch (levelSettings.SeparateNumberAndNameMode)
                {
                    case RoomLevelAttributeImportOptions.NameOnly:
                        levelName = strValue;
                        break;
                    case RoomLevelAttributeImportOptions.NumberOnly:
                        levelNumber = strValue;
                        break;
                    case RoomLevelAttributeImportOptions.NumberAndName:
                        // The separator only counts when it is found past the first character.
                        // With separator "-", "02 - Office" gives number "02" and name "Office". A
                        // missing separator, an empty one or one at index 0 puts the whole text
                        // into the number.
                        int separatorIndex = !string.IsNullOrEmpty(levelSettings.NumberAndNameSeparator) ? strValue.IndexOf(levelSettings.NumberAndNameSeparator, System.StringComparison.Ordinal) : -1;
                        if (separatorIndex > 0)
                        {
                            // Starts with a number, then contains the structure {Number}{separator}{Name}
                            levelNumber = strValue.Substring(0, separatorIndex).Trim();
                            levelName = strValue.Substring(separatorIndex + levelSettings.NumberAndNameSeparator.Length).Trim();
                        }
                        else
                            levelNumber = strValue;
                        break;
                    default:
                        // Only the three handled modes are accepted; any other value fails
                        // construction.
                        throw new System.ApplicationException(string.Format("Provided mode is not supported. currentLevel.SeparateNumberAndNameMode = \"{0}\"", levelSettings.SeparateNumberAndNameMode));
                }
            }
        }

        public string Name
        {
            get { return levelName; }
        }

        public string Number
        {
            get { return levelNumber; }
        }
    }
}
