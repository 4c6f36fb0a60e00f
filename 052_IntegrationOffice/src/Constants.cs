namespace Integration.Office
{
    public static class Constants
    {
        /// <summary>
        /// The columns scanned for formulas beyond the exported ones (the automatic numbering
        /// columns, three as in ExcelWrapperBase.FindColumnsWithFormulas).
        /// </summary>
        public const int RowsInTheTopInOutputExcelFile = 3;
    }
}
