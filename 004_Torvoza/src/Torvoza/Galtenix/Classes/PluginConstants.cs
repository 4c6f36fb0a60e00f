/*
 * String constants for the Revit plugin. They hold the dialog title and the names of database
 * preferences, such as the article categories, forced change tracking and room tolerances.
 */
namespace Torvoza.Galtenix.Classes
{
    public class PluginConstants
    {
        public const string CommonDialogTitle = "galteNix Revit Plugin";

        //DB Preferences Keys
        public const string DbKeyArticleCategories = "revitplugin-family-categories";
        public const string ForceTrackChanges      = "revit-force-track-changes";
        public const string RevitRoomCeilingTolerance = "revit-ceiling-tolerance";
        public const string RevitRoomFloorTolerance   = "revit-floor-tolerance";
        public const string RevitRoomBoundryTolerance = "revit-boundary-tolerance";        
    }
}
