/*
 * Matches levels referenced from another source to same-named levels in the current document,
 * asking the user what to do when a level is missing or its elevation differs by more than the
 * tolerance. BuildLevelInfo must run first, because it creates the name index and both choice sets
 * that GetCorrespondingLevel reads. The choices the user makes are remembered by level name for
 * the helper's lifetime, so later lookups of that name are answered without a dialog. Abort or
 * Cancel throws GaltenixException instead of returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Frontend.Infrastructure;
using Infrastructure.Extensions;
using Languages;
using Torvoza.Galtenix.Revit.Classes;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
	using Language = Languages.Language;
    public class DocumentLevelHelper
    {
        /// <summary>
        /// Keyed by level name; when names repeat, the first level collected wins.
        /// </summary>
        private Dictionary<string, Level> levelsInModel;

	    /// <summary>
	    /// Names the user chose to skip; lookups of these names return null at once.
	    /// </summary>
	    private HashSet<string> ignoreRoomsOnLevels;
	    /// <summary>
	    /// Names the user accepted despite a differing elevation; these are not prompted again.
	    /// </summary>
	    private HashSet<string> ignoreElevationWarningOnLevels;
	    /// <summary>
	    /// Compared directly with the difference between two Level.Elevation values, so it is in
	    /// the same units as those values.
	    /// </summary>
	    private readonly double tolerance;

	    public DocumentLevelHelper(double tolerance)
	    {
		    this.tolerance = tolerance;
	    }

	    public void BuildLevelInfo(IRevitCommandData data)
        {
			// Calling BuildLevelInfo again clears the user's earlier choices as well as rebuilding
			// the index.
			ignoreRoomsOnLevels = new HashSet<string>();
			ignoreElevationWarningOnLevels = new HashSet<string>();
			var levelsInCurrentDocument = new FilteredElementCollector(data.Document)
                .OfClass(typeof (Level))
                .ToElements()
                .Cast<Level>();
            
            levelsInModel = new Dictionary<string, Level>();
            foreach (var revitLevel in levelsInCurrentDocument)
            {
                // Each extra level with a repeated name shows its own warning dialog and is left
                // out of the index.
                if (levelsInModel.ContainsKey(revitLevel.Name))
                {
                    TaskDialog.Show(Language.GetLang("LANG_WARNING"), Language.GetLang("LANG_SKIPPING_DUPLICATE").FormatWith(revitLevel.Name));
                    continue;
                }
                levelsInModel.Add(revitLevel.Name, revitLevel);
            }
        }

        /// <summary>
        /// Returns the same-named level, or null when the source level is null or the user chose to
        /// skip rooms on it. Cancel or abort throws GaltenixException so the caller can stop the
        /// whole copy.
        /// </summary>
        public Level GetCorrespondingLevel(Level basedOnLevel, string levelUsageWarning)
        {
			if (basedOnLevel == null)
			{
				return null;
			}

			if (ignoreRoomsOnLevels.Contains(basedOnLevel.Name))
			{
				return null;
			}

	        if (levelsInModel.ContainsKey(basedOnLevel.Name))
	        {
		        var currentDocumentLevel = levelsInModel[basedOnLevel.Name];
				// Example: with a tolerance of 0.01, a source level at 10.0 and a current level at
				// 10.5 differ by 0.5 and prompt, unless the name was already accepted. A
				// difference equal to the tolerance does not prompt.
				if (Math.Abs(currentDocumentLevel.Elevation - basedOnLevel.Elevation) > tolerance && !ignoreElevationWarningOnLevels.Contains(basedOnLevel.Name))
				{
					var levelHasDifferentElevationDialog = new TaskDialog("Levels at different Elevation")
					{
						MainInstruction = string.Format(Language.GetLang("LANG_LEVEL_HAS_DIFFERENT_ELEVATION_TITLE"), basedOnLevel.Name),
						MainContent = string.Format(Language.GetLang("LANG_LEVEL_HAS_DIFFERENT_ELEVATION_INSTRUCTION"), levelUsageWarning, currentDocumentLevel.Name, currentDocumentLevel.Elevation, basedOnLevel.Name, basedOnLevel.Elevation)
					};
					levelHasDifferentElevationDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, String.Format(Language.GetLang("LANG_USE_LEVEL_ANYWAY"), currentDocumentLevel.Name));
					levelHasDifferentElevationDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, String.Format(Language.GetLang("LANG_SKIP_ALL_ROOMS_WITH_REFERENCE_TO_LEVEL"), basedOnLevel.Name));
					levelHasDifferentElevationDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink3, Language.GetLang("LANG_ABORT_COPY_ROOMS"));
					levelHasDifferentElevationDialog.CommonButtons = TaskDialogCommonButtons.Cancel;
					var dialogResult = levelHasDifferentElevationDialog.Show();
					// "Use anyway" remembers the name and falls through to return the current
					// level. "Skip" remembers the name and returns null. The abort link, Cancel or
					// closing the dialog all reach the default case and throw.
					switch (dialogResult)
					{
						case TaskDialogResult.CommandLink1:
							ignoreElevationWarningOnLevels.Add(basedOnLevel.Name);
							break;
						case TaskDialogResult.CommandLink2:
							ignoreRoomsOnLevels.Add(basedOnLevel.Name);
							return null;
						default:
							throw new GaltenixException($"Abort getting corresponding level for '{basedOnLevel.Name}'");
					}
				}
				return currentDocumentLevel;
			}

			// With no same-named level, the only choices are skip, which is remembered so later
			// lookups return null silently, or abort, which throws.
			var unknownLevelDialog = new TaskDialog("Unknown level")
			{
				MainInstruction = string.Format(Language.GetLang("LANG_UNABLE_TO_LOCATE_LEVEL_IN_CURRENT_MODEL"), basedOnLevel.Name),
				MainContent = string.Format(Language.GetLang("LANG_NO_LEVEL_WITH_THIS_NAME_EXISTS_IN_THE_CURRENT_MODEL"), levelUsageWarning)
			};
			unknownLevelDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink1, String.Format(Language.GetLang("LANG_SKIP_ALL_ROOMS_WITH_REFERENCE_TO_LEVEL"), basedOnLevel.Name));
			unknownLevelDialog.AddCommandLink(TaskDialogCommandLinkId.CommandLink2, Language.GetLang("LANG_ABORT_COPY_ROOMS"));
			unknownLevelDialog.CommonButtons = TaskDialogCommonButtons.Cancel;
			var result = unknownLevelDialog.Show();
			if (result != TaskDialogResult.CommandLink1)
			{
				throw new GaltenixException($"Abort getting corresponding level for '{basedOnLevel.Name}'");
			}

			ignoreRoomsOnLevels.Add(basedOnLevel.Name);

			return null;
        }
    }
}
