using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Infrastructure;
using Torvoza.Galtenix.Language;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Addins.Syncing;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    /// <summary>
    /// Helper class to cache level information of the current document and include some UI for handling
    /// level differences.
    /// </summary>
    public class DocumentLevelHelper
    {
        /// <summary>
        /// Keyed by level name, so matching between models is by name only and elevation is checked
        /// separately.
        /// </summary>
        private Dictionary<string,Level> levelsInModel;
        private HashSet<string> ignoreRoomsOnLevels;
        private HashSet<string> ignoreElevationWarningOnLevels;
        private readonly double tolerance;

        /// <summary>
        /// Tolerance is the largest elevation difference, in the document's internal units,
        /// accepted without asking the user.
        /// </summary>
        public DocumentLevelHelper(double tolerance)
        {
            this.tolerance = tolerance;
        }

        /// <summary>
        /// Must run before GetCorrespondingLevel, which otherwise finds the sets and the dictionary
        /// null. Calling it again also clears every earlier skip and accept-anyway choice.
        /// </summary>
        public void BuildLevelInfo(IRevitCommandData data)
        {
            ignoreRoomsOnLevels = new HashSet<string>();
            ignoreElevationWarningOnLevels = new HashSet<string>();
            var levelsInThisDoc = new FilteredElementCollector(data.Document)
                .OfClass(typeof(Level))
                .ToElements()
                .Cast<Level>();
            levelsInModel = new Dictionary<string,Level>();
            foreach (var level in levelsInThisDoc)
            {
                // Add throws on a duplicate key, so two levels in this document with the same name
                // make this method fail.
                levelsInModel.Add(level.Name, level);
            }
        }

        /// <summary>
        /// Returns the level in this document with the same name as basedOnLevel, or null when
        /// basedOnLevel is null or the user chose to skip that level. Throws GaltenixException when
        /// the user aborts or cancels a dialog.
        /// </summary>
        public Level GetCorrespondingLevel(Level basedOnLevel, string levelUsageWarning)
        {
            TaskDialog taskDialog;

            if (basedOnLevel != null)
            {
                //Skip level if asked for that
                if (ignoreRoomsOnLevels.Contains(basedOnLevel.Name))
                {
                    // Skipped levels return null without another dialog, so the user is asked once
                    // per level name.
                    return null;
                }

                if (levelsInModel.ContainsKey(basedOnLevel.Name))
                {
                    var modelLevel = levelsInModel[basedOnLevel.Name];

                    //Sanity check elevation - show user a dialog if different elevation
                    if (System.Math.Abs(modelLevel.Elevation - basedOnLevel.Elevation) > tolerance && !ignoreElevationWarningOnLevels.Contains(basedOnLevel.Name))
                    {
                        taskDialog = new TaskDialog("Levels at different Elevation")
                        {
                            MainInstruction = string.Format(Language.Language.GetLang("LANG_LEVEL_HAS_DIFFERENT_ELEVATION_TITLE"), basedOnLevel.Name),
                            MainContent = string.Format(Language.Language.GetLang("LANG_LEVEL_HAS_DIFFERENT_ELEVATION_INSTRUCTION"), levelUsageWarning, modelLevel.Name, modelLevel.Elevation, basedOnLevel.Name, basedOnLevel.Elevation)
                        };
                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, string.Format(Language.Language.GetLang("LANG_USE_LEVEL_ANYWAY"), modelLevel.Name));
                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, string.Format(Language.Language.GetLang("LANG_SKIP_ALL_ROOMS_WITH_REFERENCE_TO_LEVEL"), basedOnLevel.Name));
                        taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, Language.Language.GetLang("LANG_ABORT_COPY_ROOMS"));
                        taskDialog.CommonButtons = TaskDialogCommonButtons.Cancel;
                        // Cancel and the abort link both fall to the default case below.
                        var result = taskDialog.Show();
                        switch (result)
                        {
                            case TaskDialogResult.CommandLink1:
                                //Ignore warning for this level for next time - just use this exact level
                                ignoreElevationWarningOnLevels.Add(basedOnLevel.Name);
                                // Only the elevation warning is suppressed; later calls still
                                // return this model level.
                                break;
                            case TaskDialogResult.CommandLink2:
                                //Add level to hashset to skip next time as well
                                ignoreRoomsOnLevels.Add(basedOnLevel.Name);
                                return null;
                            default:
                                // The exception is meant to stop the whole copy rather than just
                                // this level.
                                throw new GaltenixException(string.Format("Abort getting corresponding level for '{0}'", basedOnLevel.Name));
                        }
                    }

                    //Use the level from model found
                    return modelLevel;
                }

                //Use specific level not found - ask user for what to do
                taskDialog = new TaskDialog("Unknown level")
                {
                    MainInstruction = string.Format(Language.Language.GetLang("LANG_UNABLE_TO_LOCATE_LEVEL_IN_CURRENT_MODEL"), basedOnLevel.Name),
                    MainContent = string.Format(Language.Language.GetLang("LANG_NO_LEVEL_WITH_THIS_NAME_EXISTS_IN_THE_CURRENT_MODEL"), levelUsageWarning)
                };
                // When no level has this name the only choices are to skip or abort; using another
                // level is not offered.
                taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, string.Format(Language.Language.GetLang("LANG_SKIP_ALL_ROOMS_WITH_REFERENCE_TO_LEVEL"),basedOnLevel.Name));
                taskDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.Language.GetLang("LANG_ABORT_COPY_ROOMS"));
                taskDialog.CommonButtons = TaskDialogCommonButtons.Cancel;
                var taskDialogResult = taskDialog.Show();
                if (taskDialogResult != TaskDialogResult.CommandLink1)
                {
                    throw new GaltenixException(string.Format("Abort getting corresponding level for '{0}'", basedOnLevel.Name));
                }
                // Remembered so later rooms on the same missing level are skipped without asking
                // again.
                ignoreRoomsOnLevels.Add(basedOnLevel.Name);
            }
            return null;
        }
    }
}
