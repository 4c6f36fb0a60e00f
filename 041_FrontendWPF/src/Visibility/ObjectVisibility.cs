namespace Frontend.WPF.Visibility
{
    /// <summary>
    /// Type needed for binding visibility. Returns values Visibility.Visible and Visibility.Collapsed.
    /// </summary>
    public enum ObjectVisibility
    {
        /// <summary>
        /// Invisible corresponds to Visibility.Collapsed, so the element also gives up its layout
        /// space.
        /// </summary>
        Visible, Invisible, Hidden = Invisible, Collapsed = Invisible,

        /// <summary>A host's palette shown (015: = Visible) or unloaded (= Invisible).</summary>
        Shown = Visible, Unloaded = Invisible
    }
}
