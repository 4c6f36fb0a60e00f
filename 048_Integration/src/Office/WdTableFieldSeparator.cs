namespace Integration.Office
{
    /// <summary>
    /// Named integer choosing tabs as Word's table field separator.
    /// </summary>
    internal static class WdTableFieldSeparator
    {
        public const int wdSeparateByTabs = 1;
    }
}
