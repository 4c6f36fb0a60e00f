/*
 * Whether a rich text box is single-line or multi-line.
 */
namespace Frontend.Controls.WPF.RichTextControl
{
    public enum RichTextBoxMode { SingleLine, MultiLine }
}
