namespace Infrastructure
{
    /// <summary>
    /// Unknown is 0, so a field type left unset reads as Unknown.
    /// </summary>
    public enum FieldDataType
    {
        Unknown = 0,
        Button,
        ButtonSelect,
        ComboBox,
        DateTime,
        Gui,
        Logic,
        MultiLineText,
        Number,
        RichText,
        Text,
        Color,
        Note,
        // A button that opens the link last opened in the browser (no stored code).
        LatestOpenedBrowserLink,
        // Other names the callers use for the same types:
        None = Unknown,
        Bool = Logic,
        YesNo = Logic,
        Char = Text,
        Path = Text,
        Numeric = Number,
        Date = DateTime,
        Enum = ComboBox,
        DropDown = ComboBox,
        Html = RichText,
        HtmlText = RichText,
        FormattedString = MultiLineText,
        Memo = MultiLineText,
        OracleServerProperty = MultiLineText,
        Info = Note,
        Label = Note,
        Boolean = Logic,
        CheckBox = Logic,
        Float = Number,
        Double = Number,
        Decimal = Number,
        Integer = Number,
        String = Text,
        ButtonSingle = Button,
        ButtonMulti = ButtonSelect,
        File = Button,
        ItemColletion = ButtonSelect,
        GroupHeader = Gui,
        ImageLink = Gui,
        // Fields that hold no value of their own:
        Picture = Gui,
        PCBlock = Gui,
        BrickCalculator = Gui,
        Document = Button,
        BrickCalculatorOld = Button,
        Separator = ButtonSelect,
        // The names 007's DynGui element view model switches on (060's drawer: "d" fixed text,
        // "l", "N", "D", "X", "R" combo box or radio buttons, "P" date, "B" button):
        Scriptelement = Gui,
        Logicelement = Logic,
        Numericalelement = Number,
        ScrollableMultiline = Note,
        Multilineelement = MultiLineText,
        MultilineRichTextelement = RichText,
        Tableelement = ComboBox,
        DateSingleValue = DateTime,
        Buttonpush = Button,
        Colorelement = Color,
        // The kinds 007's PropertyField makes of a displayable property: a combo box with a
        // command button, radio buttons, a list box and a password box are kinds of their own;
        // the others are the types above ("TimeSpan" carries the "{digits,precision}" picture of
        // the numeric element).
        ComboBoxWithCommandButton = LatestOpenedBrowserLink + 1,
        RadioButtons,
        ListBox,
        Password,
        TextBox = Text,
        DatePicker = DateTime,
        MultilineTextbox = MultiLineText,
        TimeSpan = Number,
        RichTextBox = RichText,
        // 004's DynGui attribute handler and Excel update: HTML text, a button, a fixed label.
        HTML = RichText,
        BUTTON = Button,
        CdLabel = Gui,
        // 004's DynGui validator and occurrence Excel update name the stored types so: a combo box
        // ("R"), date ("P"), multi-line, text, rich text, number, yes/no; a graphic is a picture
        // (no value of its own); a group is a group header.
        COMBO_BOX = ComboBox,
        DATE = DateTime,
        GRAPHIC = Gui,
        MULTITEXT = MultiLineText,
        TEXT = Text,
        RICH_TEXT = RichText,
        NUMBER = Number,
        BOOLEAN = Logic,
        CdGroup = Gui,
        CdDropDown = ComboBox,
        CdNVarchar = Text,
        CdLongText = MultiLineText,
        CdHtmlText = RichText,
        CdFloat = Number,
        CdBool = Logic,
        // 014/021's rule field pickers take the three kinds their names say (bool, number and
        // radio: the "R" choice field); 014's report options read the VO codes of a yes/no and a
        // date field.
        Radio = ComboBox,
        RadioButton = ComboBox,
        _ftLogical = Logic,
        _ftDate = DateTime
    }
}
