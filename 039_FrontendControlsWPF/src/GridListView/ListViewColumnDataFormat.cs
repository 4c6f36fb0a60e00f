namespace Frontend.Controls.WPF.GridListView
{
    /// <summary>
    /// Values may be stored as integers, so append new members; inserting one shifts every later
    /// ordinal.
    /// </summary>
    public enum ListViewColumnDataFormat { Text, Integer, Numeric, Currency, Boolean, Date, DateTime, Color, EditableText, EditableColor, ImageAsString, ImageSource,
        // The plain text format under the name the grid's templates read.
        Normal = Text,
        String = Text,
        // A point in time that the Excel export writes as a date (the log's time column).
        ExcelDate = DateTime }
}
