namespace Torvoza.Galtenix.Classes.Excel
{
    /// <summary>
    /// The include option code an ExportAttribute takes (1 mandatory, 2 mandatory internal, 3 optional shown,
    /// 4 optional hidden), under the names the offer exporter gives it; the tender and order exporters pass the
    /// same columns as plain numbers (tender number 1, level id 2, name 3, notes and tender groups 4).
    /// </summary>
    public enum DataGenerator
    {
        Custom = 1,
        Calc = 2,
        Default = 3,
        Field = 4
    }

    /// <summary>
    /// The column type code an ExportAttribute takes: 1 a plain column, 3 a column selected under its alias
    /// (ExportConfiguration.BuildSelectClause); the tender exporter passes the same numbers.
    /// </summary>
    public enum FieldVisibility
    {
        AlwaysVisible = 1,
        NeverVisible = 3
    }
}
