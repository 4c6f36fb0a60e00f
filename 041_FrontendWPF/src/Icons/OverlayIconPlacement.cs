namespace Frontend.WPF.Icons
{
    /// <summary>
    /// Where an overlay icon, the last child of the icon canvas, is drawn over the base icon.
    /// </summary>
    public enum OverlayIconPlacement
    {
        NotRelevant,
        BottomRight,
        Center
    }
}
