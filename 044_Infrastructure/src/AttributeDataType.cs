using System;

namespace Infrastructure
{
    /// <summary>
    /// Logical data type of an attribute, separate from how it is stored (see
    /// AttributeStorageType).
    /// </summary>
    public enum AttributeDataType
    {
        Text,
        Id,
        ForeignKeyId,
        Area,
        Length,
        Integer,
        Numeric,
        Currency,
        Logic,
        Date,
        DateTime,
        Color,
        Hidden,
        Password,
        ForeignKey,
        // Other names the callers use for the same types:
        String = Text,
        Int = Integer,
        Long = Integer,
        Boolean = Logic,
        Bool = Logic,
        Money = Currency,
        Price = Currency,
        Decimal = Numeric,
        Number = Numeric,
        Double = Numeric,
        Float = Numeric,
        Real = Numeric,
        Floating = Numeric,
        ExactNumber = Numeric,
        DecimalNumber = Numeric,
        FixedPointNumber = Numeric,
        DbNumeric = Numeric,
        Percent = Numeric,
        // 007's filter value selector: the two-decimal box for decimal and money numbers.
        DECIMAL = Numeric,
        MONEY = Currency,
        Duration = Numeric,
        WholeNumber = Integer,
        IntNumber = Integer,
        IntegerNumber = Integer,
        INT = Integer,
        INTEGER = Integer,
        Int32 = Integer,
        Counter = Integer,
        Size = Integer,
        Language = Integer,
        IntId = Id,
        ID = Id,
        Reference = ForeignKeyId,
        Relation = ForeignKey,
        Char = Text,
        STRING = Text,
        TEXT = Text,
        Varchar = Text,
        AnsiString = Text,
        SystemText = Text,
        DbText = Text,
        Shortstring = Text,
        Longstring = Text,
        LongString = Text,
        LongText = Text,
        StringAttribute = Text,
        None = Text,
        Logical = Logic,
        YesNo = Logic,
        BoolYesNo = Logic,
        BOOL = Logic,
        BOOLEAN = Logic,
        DATE = Date,
        DateAttribute = Date,
        DATETIME = DateTime,
        DATE_TIME = DateTime,
        Timestamp = DateTime,
        AutomaticTimestamp = DateTime,
        DateTimeMinOffsetEverywhere = DateTime,
        DateTimeAttribute = DateTime,
        Time = DateTime,
        // Values kept as a list (stored as an array) and as raw bytes.
        Array = 100,
        TextArray = Array,
        IntegerArray = Array,
        LIST_TEXT = Array,
        Binary,
        // A file reference.
        File,
        // An image reference (shown as a picture, not as text).
        Image,
        // A choice of one or of several values from a list (the plug-in writes them as text).
        SingleSelect,
        MultiSelect,
        // Kinds the Excel export tells apart (052): a unique id, marked-up text, a measured
        // value, an angle, a set of flags, an image chosen from a list.
        Guid,
        Markup,
        Measurement,
        Angle,
        FlagEnum,
        ListImage,
        // Other names for the kinds above:
        Choice = SingleSelect,
        MultiselectList = MultiSelect,
        Item = ForeignKey,
        Memo = Text,
        List = Array,
        BlobOrPicture = Binary,
        SingleFile = File,
        // 004's attribute validator: real and decimal numbers.
        REAL_NUMBER = Numeric,
        // 010's room group rows: a colour kept as an ARGB hex string ("#ffffffff").
        Argb = Color
    }
}
