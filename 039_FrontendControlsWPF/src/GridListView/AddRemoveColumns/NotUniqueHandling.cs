namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns {
    /// <summary>
    /// How should a already existing StringId be handled, when registered
    /// </summary>
    internal enum NotUniqueHandling {
        /// <summary>
        /// Internal to this assembly. Throw makes a repeated StringId an error; Ignore lets
        /// registration continue without one.
        /// </summary>
        Throw,
        Ignore
    }

    /// <summary>
    /// How should a Sort Column be handled, when a SortColumn is beeing added again with different values (except for the StringId)
    /// </summary>
    internal enum SortValueConflictBehavior {
        /// <summary>
        /// Throw a Exception, when the tag equals the static Tag in the AddRemoveColumnsConfiguration, otherwise just update the
        /// Values with the new ones
        /// </summary>
        ThrowIfDebugOrIgnoreIfRelease,
        /// <summary>
        /// Update the Values with the new ones
        /// </summary>
        Update
    }
}
