namespace Frontend.Infrastructure.Spellchecking {
    /// <summary>
    /// Represents an item in the steam returned by the ISpellcheck.GetErrors() methody
    /// </summary>
    public class SpellingError {

        /// <summary>
        /// Gets the index of the starting character of the spelling error.
        /// </summary>
        /// <value>The index of the starting character of the spelling error.</value>        
        public long StartIndex { get; internal set; }
        /// <summary>
        /// Gets a value that represents the length (in characters) of the spelling error. 
        /// </summary>
        /// <value>The length (in characters) of the spelling error. </value>
        public long Length { get; internal set; }

        /// <summary>
        /// Gets the recommended action to take for the spelling error.
        /// </summary>
        /// <value>The recommended action to take for the spelling error.</value>
        public RecommendedAction RecommendedAction { get; internal set; }
        /// <summary>
        /// Gets the suggested replacement word string for the error.
        /// </summary>
        /// <returns>The suggested replacement word string for the error. Returns null if no replacement is suggested.</returns>
        public string RecommendedReplacement { get; internal set; }
    }
}
