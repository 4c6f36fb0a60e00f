using Integration.Concepts.Model;
using System;

namespace Desktop.Rooms.ImportRooms.Model
{
    /// <summary>
    /// Reads the level number and name for one function level from an external item according to
    /// the chosen split mode. A missing value leaves both empty.
    /// </summary>
    public class ExternalRoomLevelImportInfo : IRoomLevelImportInfo
    {
        private readonly string levelName;
        private readonly string levelNumber;

        /// <summary>
        /// Parses external item's attributes and replicates function levels from the external model
        /// New level information is extracted from the external item as is and based on the import settings
        /// Changes to function level names and numbers may propage later in the internal room model
        /// in case level numbers match
        /// </summary>
        public ExternalRoomLevelImportInfo(IExternalItem externalItem, IFunctionLevelAttributeContainer levelSettings)
        {
            this.levelName = string.Empty;
            this.levelNumber = string.Empty;

            var elVal = externalItem.GetElementValue(levelSettings.KeyAttribute);
            if (elVal.Value != null)
            {
                var levelInfoStr = elVal.Value.ToString().Trim();

                switch (levelSettings.SeparateNumberAndNameMode)
                {
                    case RoomLevelAttributeImportOptions.NameOnly:
                        this.levelName = levelInfoStr;
                        break;
                    case RoomLevelAttributeImportOptions.NumberOnly:
                        this.levelNumber = levelInfoStr;
                        break;
                    case RoomLevelAttributeImportOptions.NumberAndName:
                        // Example: with the separator "-", the value "01 - Office" gives number
                        // "01" and name "Office". Only the first occurrence splits, so "01-A-B"
                        // gives name "A-B".
                        int separatorIndex = levelSettings.NumberAndNameSeparator != null ?
                            levelInfoStr.IndexOf(levelSettings.NumberAndNameSeparator, StringComparison.Ordinal) : -1;
                        // A separator at index 0 or a missing separator makes the whole value the
                        // number and leaves the name empty.
                        if (separatorIndex > 0) // if there's a non-empty string before the separator
                        {
                            this.levelNumber = levelInfoStr.Substring(0, separatorIndex).Trim(); //trim, just in case
                            this.levelName = levelInfoStr.Substring(separatorIndex + levelSettings.NumberAndNameSeparator.Length).Trim(); //trim, just in case
                        }
                        else
                        {
                            this.levelNumber = levelInfoStr;
                        }
                        break;
                    default:
                        throw new NotSupportedException(string.Format("Provided mode is not supported. currentLevel.SeparateNumberAndNameMode = \"{0}\"", levelSettings.SeparateNumberAndNameMode));
                }
            }
        }

        public string Name
        {
            get
            {
                return this.levelName;
            }
        }

        public string Number
        {
            get
            {
                return this.levelNumber;
            }
        }
    }
}
