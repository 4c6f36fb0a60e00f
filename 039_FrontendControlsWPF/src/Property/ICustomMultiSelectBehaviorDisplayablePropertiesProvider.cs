namespace Frontend.Controls.WPF.Property {

    /// <summary>
    /// Providers implementing this are switched into multi-select mode when several items are
    /// edited together.
    /// </summary>
    public interface ICustomMultiSelectBehaviorDisplayablePropertiesProvider {
        /// <summary>
        /// This should set the Provider to a "Multi-Select" State, e.g. Properties should be readonly by default
        /// You can use this to deactivate features like Setting premanent articles etc.
        /// </summary>
        void SetIsMultiSelectMode();
    }
}
