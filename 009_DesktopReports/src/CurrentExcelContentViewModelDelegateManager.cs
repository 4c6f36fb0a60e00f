namespace Desktop.Reports
{
    /// <summary>
    /// Hands the Excel content page that is open to the commands and toolbar buttons that read its
    /// data source editor (advanced editor, Power Query). With no page open it gives null.
    /// </summary>
    public static class CurrentExcelContentViewModelDelegateManager
    {
        public static GetCurrentExcelContentViewModel CurrentInstance { get; set; } = () => null;
    }
}
