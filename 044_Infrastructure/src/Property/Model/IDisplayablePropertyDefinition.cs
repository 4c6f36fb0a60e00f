using System.Collections.Generic;
using System.Windows.Input;

namespace Infrastructure.Property.Model
{
    /// <summary>
    /// What a property pane needs to show one property: its label, texts, control and formatting.
    /// </summary>
    public interface IDisplayablePropertyDefinition
    {
        string Id { get; }

        string Label { get; }

        string Category { get; }

        string Description { get; }

        string HelpText { get; }

        AttributeType AttributeType { get; }

        ControlType ControlType { get; }

        int NumberOfDigits { get; }

        int Precision { get; }

        string StringFormat { get; }

        IList<object> ValueChoices { get; }

        bool IncludeEmptyValueChoice { get; }

        ICommand Command { get; }

        string DisplayMemberPath { get; }

        string EnabledDisabledById { get; }

        string ButtonLabel { get; }

        int Width { get; }

        int Height { get; }

        bool IsReadOnly { get; }

        ValueUpdateBehavior ValueUpdateBehavior { get; }
    }

    /// <summary>The control a property is shown in; Undefined lets the data type decide.</summary>
    public enum ControlType
    {
        Undefined,
        // No control given (007's filter value selector enters it as text).
        None = Undefined,
        Text,
        MultiLineText,
        RichText,
        Number,
        Logic,
        DateTime,
        Color,
        ComboBox,
        ComboBoxEditable,
        Button,
        ButtonLink,
        Label,
        // A file picked or opened from the field; a combo box whose choices load when opened.
        File,
        LazyComboBox,
        // Other names the callers use:
        Numeric = Number,
        TextArea = MultiLineText,
        LongString = MultiLineText,
        Html = RichText,
        WysiwygTextArea = RichText,
        DropDown = ComboBox,
        Choice = ComboBox,
        ListControl = ComboBox,
        Checkbox = Logic,
        BadCheckbox = Logic,
        // The controls 007's PropertyField draws: a combo box with a command button, radio
        // buttons (side by side or one below the other), a list box, a password box and a
        // property link are controls of their own; the others are the controls above
        // ("TimeSpan" is the numeric field with its digits and precision).
        ComboBoxWithButton = LazyComboBox + 1,
        RadioButtons,
        RadioButtonsVertical,
        Listbox,
        Password,
        PropertyLink,
        CheckBox = Logic,
        BrowseFileButton = File,
        Date = DateTime,
        DisplayOnly = Label,
        MultilineTextbox = MultiLineText,
        RichtextBox = RichText,
        TimeSpan = Number,
        // 006/010's providers: a plain text box, a memo (multi-line note), a rich text box/editor.
        TextBox = Text,
        Memo = MultiLineText,
        RichTextBox = RichText,
        RichTextEditor = RichText,
        // 015's panel hides attributes of this control; no definition in the tree sets it yet.
        Calculated = PropertyLink + 1
    }

    /// <summary>When an edited value is written back.</summary>
    public enum ValueUpdateBehavior
    {
        PropertyChanged,
        LostFocus,
        IgnoreValueUpdate,
        OnLostFocus = LostFocus,
        LoseFocus = LostFocus,
        // An unset proxy's value (0); a dropdown that writes when it loses focus.
        Default = PropertyChanged,
        DropdownLostFocus = LostFocus
    }
}
