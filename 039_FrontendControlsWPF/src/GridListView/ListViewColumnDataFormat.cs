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
        // The format a column takes when none is asked for (026 ArticleSyncViewModel's family name columns).
        Default = Text,
        // 010's room level list's space count columns: counts, as the room group list's twin columns (Int).
        None = Integer,
        // A point in time that the Excel export writes as a date (the log's time column).
        ExcelDate = DateTime,
        // Counts (rooms, spaces, occurrences in the database and the model, status codes) and
        // decimal values (areas and their sums) under the names other lists give them.
        Int = Integer,
        Number = Integer,
        AbsoluteNumber = Integer,
        Decimal = Numeric,
        Area = Numeric,
        // 021's room level area list: its areas and factors, numeric columns.
        UnitI = Numeric,
        // The zone type list's editable cells for users who may edit (014 ZoneTypeDetailViewModel):
        // the classification reference (a combo box there; the grid's editable cell is the text box)
        // and the colour (the grid's editable colour is the picker).
        ComboBox = EditableText,
        ColorPicker = EditableColor }
}
