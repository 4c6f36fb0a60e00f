namespace Integration.Office
{
    internal static class XlSheetVisibility
    {
        /// <summary>
        /// The unchecked hex 0xffffffff is -1 as a signed int.
        /// </summary>
        public const int xlSheetVisible = unchecked((int)0xffffffff);
        // There are more that are not relevant for this purpose.
    }
}
