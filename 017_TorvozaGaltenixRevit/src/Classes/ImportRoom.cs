using System;
using System.Collections.Generic;
using System.Linq;
using Torvoza.Galtenix.Classes;
using System.Windows.Controls;
using System.Windows;

namespace Torvoza.Galtenix.Revit.Classes
{
    /// <summary>
    /// Represents a new galteNix item to be created
    /// </summary>
    public class ImportRoom
    {
        private IExternalItem _fromRoom;
        public IExternalItem FromRoom
        {
            get { return _fromRoom; }
        }
     
        public ImportRoom(IExternalItem fromRoom)
        {
            _fromRoom = fromRoom;
            CanImport = false;
        }


        #region Analyzed Data Stored

        /// <summary>
        /// A thumbnail of the information that will go into the
        /// level/storey columns.
        /// </summary>
        public string LevelPreviewInfo { get; private set; }
        public string[] LevelToImportTo { get; private set; }
        public string LevelNameToImportTo { get; private set; }
        
        /// <summary>
        /// Flagged if information and parsing is good. 
        /// </summary>
        public bool CanImport { get; private set; }

        #endregion

        #region Public member methods

        private void SetLevelImportInfo(string[] levelNos, string levelName)
        {
            LevelToImportTo = levelNos;
            LevelNameToImportTo = levelName;

            string level = "";

            // Null number parts mean the level numbers will be generated, so the room can still be
            // imported when a level name was found.
            if (levelNos == null)
            {
                level = "(will be generated)";
            }
            else
            {
                for (int i = 0; i < levelNos.Length; i++)
                {
                    if (i > 0)
                    {
                        level += " -> ";
                    }
                    level += levelNos[i];
                }
            }

            // Only when neither numbers nor a name were parsed is the room marked as not
            // importable; an empty string array (all separators) still counts as having numbers.
            if (levelNos == null && string.IsNullOrEmpty(levelName))
            {
                LevelPreviewInfo = "No data - unable to import!";
                CanImport = false;
                return;
            }
            if (levelNos != null)
            {
                // Each number part is limited to 10 characters. For example "B1 -> 2" passes,
                // while a single part of 11 characters blocks the import and suggests using it as
                // a name instead.
                if (levelNos.Any(no => no.Length > 10))
                {
                    LevelPreviewInfo = "Number part too long (over 10 characters). Choose some shorter data or use this as a name";
                    CanImport = false;
                    return;
                }
            }

            LevelPreviewInfo = string.Format("Number: '{0}', Name '{1}'", level, LevelNameToImportTo);
            CanImport = true;
        }

        /// <summary>
        /// Will use analze some info from the room and store to the the Level... properties
        /// </summary>
        /// <param name="fromAttribute"></param>
        public void UpdateLevelPreviewInfo(IExternalAttributeDefinition fromAttribute, RoomLevelAttributeImportOptions nameOrNumberOption, string[] numberSeperators, string numberAndNameSeperator, Dictionary<string, string> uniqueNumbers)
        {
            // Get the info from the room
            var data = _fromRoom.GetElementValue(fromAttribute);
            // A missing or blank value is passed on as no numbers and no name, which
            // SetLevelImportInfo turns into "No data - unable to import!".
            if (data == null)
            {
                SetLevelImportInfo(null, null);
                return;
            }
            string datastr = data.ToString().Trim();
            if (datastr == "")
            {
                SetLevelImportInfo(null, null);
                return;
            }

            // Parse depending on settings stored
            string levelNoStr = "";
            string levelName = "";

            if (nameOrNumberOption == RoomLevelAttributeImportOptions.NAME_ONLY)
            {
                levelName = datastr;
            }
            else if (nameOrNumberOption == RoomLevelAttributeImportOptions.NUMBER_AND_NAME)
            {
                // Decide
                int sep = -1;
                if(!String.IsNullOrEmpty(numberAndNameSeperator))
                    sep = datastr.IndexOf(numberAndNameSeperator);
                // A separator at index 0 would leave an empty number, so only a separator found
                // after the first character splits the value; otherwise the whole text is taken as
                // the number and the name stays empty.
                if (sep > 0)
                {
                    levelNoStr = datastr.Substring(0, sep);
                    levelName = datastr.Substring(sep + numberAndNameSeperator.Length);
                }
                else
                {
                    levelNoStr = datastr;
                }

                // Try to reduce number of unique levels if needed. After this block we should have
                // a match if this number has been used before.
                if (uniqueNumbers.ContainsKey(levelNoStr))
                {
                    levelName = uniqueNumbers[levelNoStr];
                }
                else
                {
                    uniqueNumbers.Add(levelNoStr, levelName);
                }
            }
            else if (nameOrNumberOption == RoomLevelAttributeImportOptions.NUMBER_ONLY)
            {
                levelNoStr = datastr;
            }
            else
            {
                throw new ApplicationException(
                    "Unable to extract room function info - unknown name or number option");
            }

            // By now all we need is the info in the above
            string[] levels = null;

            // We must have a level no at this point. Split it up based on the delimiters
            if (nameOrNumberOption == RoomLevelAttributeImportOptions.NUMBER_ONLY ||
                nameOrNumberOption == RoomLevelAttributeImportOptions.NUMBER_AND_NAME)
            {
                // Empty parts are dropped, so with separator "." the value "2..1" gives the levels
                // "2" and "1", and a value made only of separators gives an empty array.
                if (numberSeperators != null)
                {
                    levels = levelNoStr.Split(numberSeperators, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    levels = new string[] { levelNoStr };
                }
            }
            
            // For NAME_ONLY the levels stay null, so the preview shows the number as "(will be
            // generated)".
            SetLevelImportInfo(levels, levelName);
        }


        #endregion
    }
}
