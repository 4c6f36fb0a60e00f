namespace Desktop.Common
{
    /// <summary>
    /// Holds the string keys under which user viewing preferences are stored; each key must stay
    /// unique and unchanged so saved values are found again.
    /// </summary>
    public static class UserPreferenceKeys
    {
        /// <summary>
        /// Determines if the occurrences are highlighted in the geometry, if they 
        /// match an attribute search.
        /// </summary>
        public static string ViewerHighlightOccurrences
        {
            get { return "viewer-highlight-occurrences"; }
        }

        /// <summary>
        /// The maximum height of a room images within the batch import view.
        /// </summary>
        public static string BatchImportedRoomImagesMaxHeight
        {
            get { return "batch-imported-room-images-max-height"; }
        }
    }
}
