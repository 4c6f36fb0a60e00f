namespace Torvoza.Galtenix.SubClasses
{
    /// <summary>Which chooser ReportOptionWindow.ChooseItems opens (its callers: rooms or articles).</summary>
    public enum ItemChoose
    {
        Room = 1,
        Article = 2
    }
}
